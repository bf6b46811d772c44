/*
 * Uses the house scene of the current purchase data as the background, and falls back to the base
 * background when there is none.
 */
using UnityEngine;
using Champion.SceneManagement;
using Evdebex.SuperRich;

/// <summary>
/// super rich purchase mode.
/// 슈퍼리치 선택하러 가기 전 배경을 가져오는 기능만 있음.
/// </summary>
public class SuperrichPurchaseMode : GameMode
{
    public SuperrichPurchaseMode() : base(GameType.SuperrichPurchaseMode){}
    
	public override void Initialization()
    {
        base.Initialization();       
    }

    public override void OnEnterMode()
    {
        base.OnEnterMode();
        this.Initialization();
    }

    public override void OnLeaveMode()
    {
        base.OnLeaveMode();        
    }

    public override string GetBackgroundName(GameSceneData scene)
    {
        SuperRichSlot data = MonoSingleton<PCDataManager>.instance.GetPurchaseData();
        string bgName = MonoSingleton<PCDataManager>.instance.GetHouseScene(data);
        // Only null falls back to the base background; any other value, including an empty string,
        // is returned as is.
        if (bgName != null)
        {
            return bgName;
        }
        return base.GetBackgroundName(scene);
    }
}
