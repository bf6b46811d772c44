using System.Collections.Generic;
using Evdebex.Xml;

namespace Evdebex.ProfileItem
{
	/// <summary>Profile pictures by item id.</summary>
	public class ProfileItemTable : BaseTable<int, ProfileItemData, ProfileItemContainer, ProfileItemTable>
	{
		protected override bool Build(ref string message, ProfileItemContainer container, bool checkValidity)
		{
			foreach (ProfileItemData data in container.items ?? new List<ProfileItemData>())
			{
				if (items.ContainsKey(data.itemID))
				{
					message += string.Format("Build Failed : {0}\n  [Cause: id:{1} is Duplicate!]\n", XmlFileName, data.itemID);
					return false;
				}
				items.Add(data.itemID, data);
			}
			message += string.Format("Build Success : {0}, {1} items\n", XmlFileName, items.Count);
			return true;
		}

		public override void Release() { items.Clear(); }

		public ProfileItemData GetProfileImageData(int itemId) { return Get(itemId); }

		/// <summary>
		/// The path the profile keeps for a picture address: the table's Img for a known ImgUrl,
		/// else the address without its scheme and host; a path or null comes back as it is.
		/// </summary>
		public string ParsingUrl2Path(string url)
		{
			if (string.IsNullOrEmpty(url)) return url;
			foreach (ProfileItemData data in items.Values)
				if (data.ImgUrl == url) return data.Img;
			int scheme = url.IndexOf("://");
			if (scheme < 0) return url;
			int slash = url.IndexOf('/', scheme + 3);
			return slash < 0 ? "" : url.Substring(slash + 1);
		}
	}
}
