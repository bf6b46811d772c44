/*
 * Manages one training slot and its equipped goods item. OnVisibleChangeBtn shows the stat-change
 * button at the item's first stat and plays the equip sound. OnChangeStat steps through the item's
 * stats and asks the main panel to redo its simulation. OnDisableChangeBtn and ResetUI hide the
 * button and clear the item.
 */
using UnityEngine;
using System;
using Evdebex;

public class UITrainingSlot : MonoBehaviour
{
	public int slotIdx = 0;

	// 굿즈 나타날 좌표
	public Transform spwan = null;
	public UIHealthClubPanel mainPanel;
	public GameObject navigation;
    public GameObject objChangeBtn;
    public UILabel labelChangeBtnText;

    public GameObject objLock;
	public UILabelHelper labelUnLockPriceText;
    [SerializeField] string sndEnquip;
    [SerializeField] string sndUnEnquip;

	public UIHealthClubItem goodsItem = null;

	/// <summary>
	/// Indexes both GoodsStats and GoodsStatsShortName, so GetCurStatType and the button text need
	/// goodsItem to be set.
	/// </summary>
	int _statChangeIdx = 0;
	public int statChangeIdx
	{
		get
		{
			return _statChangeIdx;
		}
	}

	public Evdebex.Stat.StatType GetCurStatType()
	{
		return goodsItem.curTrainingGoodsData.GoodsStats[_statChangeIdx];
	}

	public void OnUnLock()
	{
		int curPrice = HealthClubManager.instance.GetCurSlotPrice();
		// The purchase popup opens only for a positive price, and the panel's OnSlotPurchese
		// handles the result.
		if (curPrice > 0)
		{
			UIPopupUtil.ShowGoodsSlotPurchasePopup(curPrice, mainPanel.OnSlotPurchese);
		}
	}

	public void OnVisibleChangeBtn()
	{
        objChangeBtn.SetActive(true);                       //능력치 변경버튼이 있는 오브젝트

        _statChangeIdx = 0;                                 //능력치 idx리셋
        string strText = Evdebex.StringTable.StringTable.Instance.GetItem(goodsItem.curTrainingGoodsData.GoodsStatsShortName[statChangeIdx]);  //첫번째능력치 어르어 가져온다.
        labelChangeBtnText.text = strText;

        AudioController.Play(sndEnquip);
    }

	public void OnDisableChangeBtn()
	{
		ResetUI();

        AudioController.Play(sndUnEnquip);
    }

	public void ResetUI()
	{
        objChangeBtn.SetActive(false);                      //능력치 변경버튼이 있는 오브젝트 끔
        goodsItem = null;
		_statChangeIdx = 0;
	}
	

	public void OnChangeStat()
	{
		_statChangeIdx++;
		// Wraps around after the last short name; with three names the index goes 0, 1, 2, 0.
		if (statChangeIdx == goodsItem.curTrainingGoodsData.GoodsStatsShortName.Count)
		{
			_statChangeIdx = 0;
		}

        string strText = Evdebex.StringTable.StringTable.Instance.GetItem(goodsItem.curTrainingGoodsData.GoodsStatsShortName[statChangeIdx]);
        labelChangeBtnText.text = strText;

        // The panel recomputes the experience preview for the newly chosen stat and then hides its
        // stat list.
        mainPanel.SetSimulationExp();

        mainPanel.OffStatList();
	}
}
