/*
 * Shows a scrollable odds popup whose detail toggle is switched on only in a domestic build that
 * has a chance-table URL in the custom data table. Clicking detail opens that URL in the browser.
 */
using UnityEngine;
using Champion.UI.Popup;
using Evdebex.GameCustomData;
using Evdebex.Xml;

namespace Champion.UI.Popup
{
	public class UIOddsPopup : UIScrollPopup
	{
		private const string DETAIL_URL_ID = "Item_ChanceTable_URL";

		[SerializeField]
		UIToggle toggleDetail;

		string detailURL;

		public override void OnCreate (Intent it)
		{
			detailURL = BaseTable<int, Evdebex.GameCustomData.GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetStringValue(DETAIL_URL_ID);

			base.OnCreate (it);
			if (toggleDetail != null)
			{
				toggleDetail.value = (MaldivesNative.IsDomestic() && !string.IsNullOrEmpty(detailURL));
			}
		}

		public void OnClickDetail()
		{
			// An empty or missing URL makes the click do nothing.
			if (string.IsNullOrEmpty(detailURL))
			{
				return;
			}
			Application.OpenURL(detailURL);
		}
	}
}
