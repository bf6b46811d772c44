/*
 * Shows one shared costume tooltip for a hovered item. OnTooltipStart creates the tooltip from a
 * prefab when none is live, parents it under the item's thumbnail and fills the title and
 * achievement text, then UpdatePosition places it. The instance and the panels are held in static
 * fields, so only one tooltip exists at a time. OnTooltipEnd deactivates it, OnDisable then
 * destroys it, and OnDestroy clears the statics, so the next start builds a fresh one.
 */
using UnityEngine;
using Evdebex;
using Evdebex.GameItem;
using Evdebex.Xml;
using Evdebex.Achievement;

public class UICostumeItemTooltip : MonoBehaviour
{
	[SerializeField]
	private UILabel _Name;
	[SerializeField]
	private UILabel _Desc;
	[SerializeField]
	private UIWidget _tooltip;

	private CostumeItemData _curItem;

	private static UICostumeItemTooltip _instance = null;
	private static UIPanel _panelCache = null;
	private static UIPanel _parentPanel = null;
	public static void OnTooltipStart(GameObject Target, CostumeItemData curItem)
	{
		var texture = Target.transform.GetComponentInChildren<UITexture>();
		var thumbnail = texture != null ? texture.gameObject : null;
		if(thumbnail == null || curItem == null) return;

		// An inactive instance has already been sent to Destroy by OnDisable, so it is replaced
		// rather than reused.
		if(_instance == null || !_instance.gameObject.activeInHierarchy)
		{
            _parentPanel = NGUITools.FindInParents<UIPanel>(Target);
            _instance = GameObjectUtils.AttatchObject<UICostumeItemTooltip> (Target.transform, (GameObject)Resources.Load ("Prefabs/UI/UIItems/UICostumeTooltip"));
			_panelCache = _instance.GetComponent<UIPanel>();
		}

		if(_instance == null) return;
		
		if(_parentPanel != null)
		{
			_instance.transform.parent = thumbnail.transform; 
			// Draws the tooltip 10 depth levels above the panel holding the target: a parent depth
			// of 5 gives 15.
			_panelCache.depth = _parentPanel.depth + 10; 
		}

		_instance._Name.text = Evdebex.StringTable.StringTable.Instance.Format("Popup_CostumePurchaseInfo_Title", Evdebex.StringTable.StringTable.Instance.GetItem(curItem.nameID));

		string descText = null;
		if(AchievementManager.Exists(curItem.achievementID))
		{
            var achieveData = BaseTable<int, AchievementData, AchievementContainer, AchievementTable>.Instance.Get(curItem.achievementID);
            if(achieveData != null)
                descText = Achievement.GetDescText(achieveData);
		}
		_instance._Desc.text = descText;

		UpdatePosition(Target);
	}
	
	public static void UpdatePosition(GameObject target)
	{
		var box = target.GetComponent<BoxCollider>();
		if(box != null)
		{
			// Lifts the tooltip by half the collider height, so a box 80 tall puts it at local (0,
			// 40, 0).
			_instance.transform.localPosition = new Vector3(0, box.size.y * 0.5f);
		}
		else
		{
			_instance.transform.localPosition = Vector3.zero;
		}

        _instance._tooltip.transform.position = NGUIMath.GetTooltipPosition(_instance._tooltip);
	}


	public static void OnTooltipEnd()
	{
		if(_instance != null)
		{
			_instance.gameObject.SetActive(false);
		}
	}

	public void OnDestroy()
	{
		// Only the tracked instance clears the statics; any other destroyed copy leaves them
		// alone.
		if (_instance != null && _instance != this)
			return;

		_instance = null;
		_panelCache = null;
		_curItem = null;
	}

    void OnDisable()
    {
        Destroy(this.gameObject);
    }
}
