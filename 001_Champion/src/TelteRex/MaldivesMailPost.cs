/*
 * Keeps the mail list and two unread counters for the menus, filled from server acks. LoadMail
 * replaces the whole list and sets MailCount to its length. Invalidate asks for both counters
 * separately and leaves the list alone, and Remove drops a mail locally. ReadMail only picks the
 * ad unit and hands the rest to MailService.
 */
using System.Collections.Generic;
using Champion.Advertisement;
using Evdebex.Advertisement;
using Evdebex.Mail;
using TelteRex.Core;
using TelteRex.LitJson;

namespace TelteRex
{
	/// <summary>
	/// The mailbox: the mail list (Mail/DownloadMailList) and the unread counts the menus show
	/// (Mail/GetUnreadMailCount, Mail/GetUnreadFriendPointMailCount).
	/// </summary>
	public class MaldivesMailPost : MaldivesBase<MaldivesMailPost>
	{
		public List<MailData> MailList { get; private set; }
		public int MailCount { get; private set; }
		public int FriendPointMailCount { get; private set; }

		public MaldivesMailPost()
		{
			MailList = new List<MailData>();
		}

		public void LoadMail(OnActionResult callback)
		{
			TelteRexController.Instance.SendPacket("Mail/DownloadMailList", new JsonData(), (MaldivesResult result, JsonData req, JsonData ack) =>
			{
				if (result.isSuccess)
				{
					// On success the list is replaced outright, and an ack without MAIL_LIST
					// leaves an empty list rather than the old one. On failure the list, count and
					// isLoaded keep their values, but callback still runs.
					MailList = ack.ContainsKey("MAIL_LIST") ? JsonMapper.ToObject<List<MailData>>(ack["MAIL_LIST"].ToJson()) : new List<MailData>();
					MailCount = MailList.Count;
					isLoaded = true;
				}
				if (callback != null)
					callback(result);
			});
		}

		/// <summary>Reads a mail from the list; ad doubles the reward with the mail ad.</summary>
		public void ReadMail(MailData mail, bool ad, MailService.OnReadMail callback)
		{
			AdUnitData adUnit = ad ? AdTable.Instance.Get(AdManager.Name.Mail) : null;
			MailService.ReadMail(mail, adUnit, callback);
		}

		/// <summary>Asks the server for the unread counts again.</summary>
		public void Invalidate()
		{
			// The two requests run independently. Each counter changes only when its own call
			// succeeds and carries UNREAD_MAIL_COUNT.
			TelteRexController.Instance.SendPacket("Mail/GetUnreadMailCount", new JsonData(), (MaldivesResult result, JsonData req, JsonData ack) =>
			{
				if (result.isSuccess && ack.ContainsKey("UNREAD_MAIL_COUNT"))
					MailCount = (int)ack["UNREAD_MAIL_COUNT"];
			});
			TelteRexController.Instance.SendPacket("Mail/GetUnreadFriendPointMailCount", new JsonData(), (MaldivesResult result, JsonData req, JsonData ack) =>
			{
				if (result.isSuccess && ack.ContainsKey("UNREAD_MAIL_COUNT"))
					FriendPointMailCount = (int)ack["UNREAD_MAIL_COUNT"];
			});
		}

		internal void Remove(long mailIdx)
		{
			// MailCount changes only when some mail matched, and then it becomes the remaining
			// list length.
			if (MailList.RemoveAll(m => m.MailIdx == mailIdx) > 0)
				MailCount = MailList.Count;
		}
	}
}
