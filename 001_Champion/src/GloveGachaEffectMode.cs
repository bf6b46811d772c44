/*
 * Mode for the glove gacha effect scene that hides both boxers; entering only initializes, and
 * leaving cancels any pending "PlayAnimation" Invoke and despawns all effect objects before the
 * base leave logic runs.
 */
using System.Collections.Generic;
using Evdebex.Gacha;
using Evdebex.GameItem;
using Evdebex.Rewards;
using UnityEngine;

public class GloveGachaEffectMode : GameMode
{
    /// <summary>
    /// These four statics are shared by every instance and are not cleared on enter or leave, so
    /// they keep the last purchase, discount, rewards and bonus item.
    /// </summary>
    public static GachaPriceItem PurchaseItem;
    public static GachaPriceItem DiscountItem;
    public static List<GameItemReward> RewardItemList;
    public static GachaItemSaleInfo RewardBonusItem;

    public GloveGachaEffectMode() : base(GameType.GloveGachaEffectMode)
    {

    }

    public override bool isShowEnemy
    {
        get
        {
            return false;
        }
    }

    public override bool isShowPlayer
    {
        get
        {
            return false;
        }
    }

    public override void OnEnterMode()
    {
        base.OnEnterMode();
        this.Initialization();
    }

    public override void OnLeaveMode()
    {
        base.CancelInvoke("PlayAnimation");
        EffectObject.DespawnAll();
        base.OnLeaveMode();
    }
}
