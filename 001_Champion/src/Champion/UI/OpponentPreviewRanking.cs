/*
 * Shows a rank with a style picked from it; the subclass adds the change from a previous rank.
 */
using UnityEngine;
using Evdebex;

/*
*	UpDown이 없는 Ranking UI
*/
namespace Champion.UI
{
	public class OpponentPreviewRanking : MonoBehaviour
	{
		[SerializeField] UIWidgetStyleController styleRanking = null;
		[SerializeField] UILabelHelper labelRanking = null;

		public void Set(int ranking)
		{

			if(labelRanking != null) labelRanking.DoRefresh(ranking);
			if(styleRanking != null)
			{
				// Rank 1 selects style 0; ranks below 1 clamp to 0 and ranks past the last style
				// clamp to it, e.g. rank 5 with 3 styles selects 2.
				int reverseIndex = Mathf.Clamp(ranking - 1, 0, styleRanking.Count - 1);
				styleRanking.Select(reverseIndex);
			}
		}
	}

	/*
	*	Ranking UI
	*		-	현재 순위와 상승/하강을 표시해준다.
	*/
	public class OpponentPreviewRankingChange : OpponentPreviewRanking
	{
		[SerializeField] UIWidgetStyleController styleUpDown = null;
		[SerializeField] UILabelHelper labelRankingDelta = null;

		public void Set(int prev, int cur)
		{
			Set(cur);			

			if (labelRankingDelta != null)
			{
				// e.g. prev 4, cur 2 shows -2 and selects "down"; equal ranks keep the default
				// style.
				int delta = cur - prev;
				labelRankingDelta.DoRefresh(delta);
			}

			if (styleUpDown != null)
			{
				string style = styleUpDown.DefaultStyleName;
				if (cur > prev) style = "up";
				else if (cur < prev) style = "down";

				styleUpDown.Select(style);
			}
		}

	}
}
