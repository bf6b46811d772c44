/*
 * Base record for an owned item row: sn and id come from database columns, a changed id raises the
 * dirty flag, and the item definition is looked up in GameItemTable on every read rather than
 * cached here.
 */
using Evdebex.Database;
using Evdebex.Xml;
using Evdebex.Security;
using TelteRex.LitJson;

namespace Evdebex.GameItem
{
	[DatabaseResult]
	public class GameItem
	{
		#region Database Load

		[DatabaseColumn(1)]
		[JsonAttrib(Name = "sn")]
		public long sn { get; set; }

		private int _id;
		[DatabaseColumn(2)]
		[JsonAttrib(Name = "id")]
		public int id
		{
			get { return _id; }
			set
			{
				dirty |= (_id != value);
				_id = value;
			}
		}

		#endregion

		#region Items

		protected bool dirty;

		protected virtual void Invalidate()
		{
			dirty = false;
		}

		public GameItemData itemData
		{
			get
			{
				return GameItemTable.Instance.GetItemData(id);
			}
		}

		public T GetItemData<T>() where T : GameItemData
		{
			return GameItemTable.Instance.GetItemData(id) as T;
		}

		#endregion
	}
}
