/*
 * Builds the friend invite popup. On creation it starts a countdown to the invite expiry held by
 * FirebaseInviteTool. It then fills a table with one row per reward in the invite reward package
 * and shows discount rates and images for two CRM packs. Sharing hands off to FirebaseInviteTool
 * to create a short link. The reward and pack ids come from the constants table, so changing which
 * rewards appear is a data change, not a code change.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Facebook.Unity;
using Evdebex.StringTable;
using Champion.UI;
using Evdebex;
using Evdebex.Xml;
using Evdebex.Constants;
using Evdebex.Shop;
using Evdebex.Rewards;
using TelteRex;


public class UIInvitePopup : UIPopupActivity
{
	[SerializeField] UIGrid grid;
	[SerializeField] List<GridOffsetData> gridOffsetDatas;
	[SerializeField] UILabelHelper labelTime;
	[SerializeField] UILabelHelper labelDescription;

	[SerializeField] UIRemainTime remainTime;
	[SerializeField] UITable table;
	[SerializeField] GameObject ToolTipObject;

	[SerializeField] UILabelHelper[] label_crm;
	[SerializeField] UITexture[] Texture_crm;
	string packageID;

	public List<RewardItem> Rewards
	{
		get;
		set;
	}


	public override void OnCreate(Intent it)
	{
		DateTime expireTime = FirebaseInviteTool.instance.m_expireTime;

		Rewards = new List<RewardItem>();

		remainTime.Set(expireTime);

		SetRewardItem();

		SetInviteCrmitem();
	}

	public override void OnClose()
	{

	}

	public override void OnOK()
	{
		base.OnOK();
	}

	#region UI 이벤트

	public void OnShareClick()
	{
		string userName = MonoSingleton<PCDataManager>.instance.userName;
		string memidx = MonoSingleton<PCDataManager>.instance.MEMBER_IDX.ToString();
		string url = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("FriendInvite_DeepLink_URL");
		string deepLinkURL = string.Format("{0}/?ID={1}&MemberIdx={2}", url, userName, memidx);

		FirebaseInviteTool.instance.CreateAndDisplayUnguessableShortLinkAsync();
	}

	public void OnClickTooltip()
	{
		ToolTipObject.SetActive(true);
	}
	#endregion

	void SetRewardItem()
	{
		// Each reward in the package gets its own instance of this prefab under table. An instance
		// without a UIInviteRewardItem component stays in place but is not filled.
		GameObject prefabItem = ResourceManager.Load<GameObject>("Prefabs/UI/UIItems/InviteRewardItem");
		int rewardPackageid = (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.Invite_Reward_Package_Id];
		List<RewardItem> rewardItem = BaseTable<int, List<RewardItem>, RewardContainer, RewardTable>.Instance.GetPackageItem(rewardPackageid);
		foreach (RewardItem item in rewardItem)
		{
			GameObject itemObj = GameObjectUtils.AttatchObject(table.transform, prefabItem);
			if (itemObj != null)
			{
				UIInviteRewardItem component = itemObj.GetComponent<UIInviteRewardItem>();
				if (component == null)
				{
					continue;
				}
				component.SetUI(item);
			}
		}
		// Reposition runs once, after all rows are added, so the table lays them out together.
		table.Reposition();
	}

	void SetInviteCrmitem()
	{
		List<int> list = new List<int>();
		list.Add((int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.Person_Pack6_Id]);
		list.Add((int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.Person_Pack7_Id]);
		// The loop is bounded by Texture_crm but uses the same i to index the two-entry id list
		// and label_crm. Texture_crm must therefore have at most two elements, and label_crm at
		// least as many as Texture_crm.
		for (int i = 0; i < Texture_crm.Length; i++)
		{
			List<RewardItem> packageItem = BaseTable<int, List<RewardItem>, RewardContainer, RewardTable>.Instance.GetPackageItem(list[i]);
			CRMProductData crmData = Evdebex.Xml.BaseTable<int, CRMProductData, CRMProductContainer, CRMProductTable>.Instance.GetCRMData(list[i]);
			// A pack with no CRM data keeps its label and texture unchanged.
			if (crmData != null)
			{
				label_crm[i].DoRefresh(crmData.DiscountRate);
				Texture_crm[i].SetTexture(crmData.Image);
			}
		}
	}




	void Refresh()
	{

	}



	[Serializable]
	public struct GridOffsetData
	{
		public Vector2 gridOffset;
		public int cellWidth;
		public int cellHeight;
		public int columnLimit;
	}



}
