/*
 * Shop selection panel. On entry it turns the "new" badges for three shop kinds on or off,
 * depending on whether GameItemManager reports event in-app items for each. It then downloads a
 * banner texture for each of five shops from URLs read from GameCustomTable. A failed download
 * spawns a pooled network notice on that texture and records it in etcObjects, so OnDisable can
 * return each one to the "Etc" pool. The click handlers set the static goods type on UIInAppPanel
 * before opening the matching in-app purchase panel.
 */
using System.Collections.Generic;

using UnityEngine;
using Evdebex;
using Evdebex.Xml;
using Evdebex.GameItem;
using Evdebex.GameCustomData;

public class UIShopSelected : UIPanelActivity
{
	[SerializeField]
	private GameObject[] NewIcons;
	[SerializeField]
	private UITexture[] textures;
	private List<GameObject> etcObjects = new List<GameObject>();

	public override void OnEnter()
	{
		base.OnEnter();

		// The badge slots map in order to Gold, Diamond and Consume, so NewIcons needs at least
		// three entries and textures at least five.
		NewIcons[0].SetActive(MonoSingleton<GameItemManager>.instance.IsExistEventInAppItems((int)eShopUrl.Gold));
		NewIcons[1].SetActive(MonoSingleton<GameItemManager>.instance.IsExistEventInAppItems((int)eShopUrl.Diamond));
		NewIcons[2].SetActive(MonoSingleton<GameItemManager>.instance.IsExistEventInAppItems((int)eShopUrl.Consume));

		string url = GameCustomTable.Instance.GetGoldShopInfoUrl();
		OnTextureSetting(textures[0], url);

		url = GameCustomTable.Instance.GetDiamondShopInfoUrl();
		OnTextureSetting(textures[1], url);

		url = GameCustomTable.Instance.GetConsumeShopInfoUrl();
		OnTextureSetting(textures[2], url);

		url = GameCustomTable.Instance.GetGloveShopInfoUrl();
		OnTextureSetting(textures[3], url);

		url = GameCustomTable.Instance.GetCostumeShopInfoUrl();
		OnTextureSetting(textures[4], url);
	}

	private void OnTextureSetting(UITexture texture, string url)
	{
		// The download finishes asynchronously, and the callback acts only on failure; a
		// successful download needs nothing more here.
		texture.DownloadTexture(this, url, (result, targetTex) =>
		{
			if (!result.isSuccess)
			{
				//텍스쳐 로드 실패
				GameObject networkItem = PoolExtension.Spawn("Etc", "NetworkNotice", texture.gameObject);
				if (networkItem != null)
				{
					networkItem.GetComponent<UINetworkNotice>().SetNoticeInfo(texture, texture, url);

					etcObjects.Add(networkItem);
					// Setting the object inactive and then active makes OnEnable run on the notice
					// whether the pool returned it active or inactive.
					networkItem.SetActive(false);
					networkItem.SetActive(true);
				}
			}
		}, true);
	}

	private void OnDisable()
	{
		foreach (GameObject object_ in etcObjects)
		{
			MonoSingleton<PoolExtension>.instance.DespawnEffect("Etc", object_);
		}
		// Clearing the list after despawning keeps a later disable from despawning the same
		// objects again.
		etcObjects.Clear();
	}

	public void OnDiamondShopClick()
	{
		UIInAppPanel.selectIAPGoodsType = eIAPGoodsType.CRYSTAL;
		UIPanelManager.ShowInAppPurchase((int)IAP_PANEL_TYPE.DIAMOND);
	}

	public void OnGoldShopClick()
	{
		UIInAppPanel.selectIAPGoodsType = eIAPGoodsType.GOLD;
		UIPanelManager.ShowInAppPurchase((int)IAP_PANEL_TYPE.GOLD);
	}

	public void OnFunctionalShopClick()
	{
		UIInAppPanel.selectIAPGoodsType = eIAPGoodsType.CASH;
		UIPanelManager.ShowInAppPurchase((int)IAP_PANEL_TYPE.CONSUME);
	}

	/// <summary>
	/// Unlike the other three handlers, this one leaves UIInAppPanel.selectIAPGoodsType at whatever
	/// value was last assigned.
	/// </summary>
	public void OnGloveShopClick()
	{
		UIPanelManager.ShowInAppPurchase((int)IAP_PANEL_TYPE.GLOVE);
	}

	public override void OnExit()
	{
		base.OnExit();
	}

	public override void Refresh()
	{

	}
}
