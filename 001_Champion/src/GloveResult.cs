/*
 * Result view for a glove outcome. Init sets the title and hides the title object and buttons, and
 * OnAnimationComplete later reveals both.
 */
using UnityEngine;
using Evdebex.Xml;
using Evdebex.GameItem;
using Evdebex.StringTable;

using Evdebex.Constants;

public class GloveResult : MonoBehaviour
{
	[SerializeField] private UILabel titleLabel;
	[SerializeField] private GameObject buttons;
	[SerializeField] private GameObject titleObject;

	[SerializeField] private string defaultAnimationName;
	[SerializeField] private string skipAnimationName;

	private bool skip;

	public void Init(string title, string spriteName, bool isSkip, int id)
	{
		skip = isSkip;
		InitItemList(id, spriteName);
		InitUIData(title);
	}

	/// <summary>
	/// Undoes the hiding done in InitUIData, and skips each target that is unassigned.
	/// </summary>
	void OnAnimationComplete()
	{

		if (titleObject != null)
			titleObject.SetActive(true);

		if (buttons != null)
			buttons.SetActive(true);
	}

	void InitItemList(int id, string spriteName)
	{
		GearItemData itemData = null;
		itemData = GameItemTable.Instance.GetItemData(id) as GearItemData;
	}

	void InitUIData(string title)
	{
		if (titleLabel != null)
			titleLabel.text = title;

		if (titleObject != null)
			titleObject.SetActive(false);

		if (buttons != null)
			buttons.SetActive(false);

	}

}
