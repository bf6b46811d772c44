using Evdebex.StringTable;
using UnityEngine;

namespace Champion.UI
{
	/// <summary>
	/// A button with a named colour style (Key, see ButtonStyleController) that can be shown
	/// disabled yet still answer a click with a toast saying why (SetDisable /
	/// SetDisableStringID). Setting isEnabled clears that message.
	/// </summary>
	public class UICustomButton : UIButton
	{
		[SerializeField]
		string _styleKey = string.Empty;

		string disableMessage;

		public string Key { get { return _styleKey; } }

		public override bool isEnabled
		{
			get { return disableMessage == null && base.isEnabled; }
			set
			{
				disableMessage = null;
				base.isEnabled = value;
			}
		}

		public void SetDisable(string message)
		{
			disableMessage = message ?? string.Empty;
			SetState(State.Disabled, true);
		}

		public void SetDisableStringID(string stringId)
		{
			SetDisable(StringTable.Instance.GetItem(stringId));
		}

		protected override void OnClick()
		{
			if (disableMessage == null)
			{
				base.OnClick();
				return;
			}
			if (disableMessage.Length > 0)
				Toast.Create(disableMessage).Show();
		}
	}
}
