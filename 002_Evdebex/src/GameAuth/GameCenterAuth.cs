/*
 * JSON payload of five Game Center strings, with a ToString that lists them all on one line.
 */
using TelteRex.LitJson;
using System.Security.Cryptography;

namespace Evdebex.GameAuth
{
	public class GameCenterAuth {
		[JsonAttrib(Name = "PublicKeyUrl")]
		public string PublicKeyUrl { get; set; }

		[JsonAttrib(Name = "BundleId")]
		public string BundleId { get; set; }

		[JsonAttrib(Name = "Signature")]
		public string Signature { get; set; }

		[JsonAttrib(Name = "Salt")]
		public string Salt { get; set; }

		[JsonAttrib(Name = "Timestamp")]
		public string Timestamp { get; set; }

		/// <summary>
		/// All five values appear in the output, Signature and Salt included. string.Format prints
		/// a null property as an empty slot, for example "BundleId:, Signature:".
		/// </summary>
		public override string ToString() {
			return string.Format ("PublicKeyUrl:{0}, BundleId:{1}, Signature:{2}, Salt:{3}, Timestamp:{4}", PublicKeyUrl, BundleId, Signature, Salt, Timestamp);
		}
	}
}
