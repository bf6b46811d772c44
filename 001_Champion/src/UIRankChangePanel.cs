/*
 * Shows the rank change of both players after a match: it fills the two rank items from the
 * current GameResultMode and sends the PlayMaker FSM its play event.
 */
using Evdebex.StringTable;
using UnityEngine;

public class UIRankChangePanel : UIPanelActivity
{
    [SerializeField]
    UIRankChangeItem _me;

    [SerializeField]
    UIRankChangeItem _enemy;

    [SerializeField]
    GameObject closeBtn = null;

    [SerializeField]
	protected PlayMakerFSM _FSM;

    public override void OnEnter()
    {
        base.OnEnter();

        // Expects the current mode to be a GameResultMode; any other mode makes the cast null.
        GameResultMode mode = MonoSingleton<GameManager>.instance.curGameMode as GameResultMode;
        _me.OnCreate(mode.me);
        _enemy.OnCreate(mode.enemy);

        if(_FSM != null) _FSM.SendEvent("play");
    }

    void FinishAnimation()
    {
        if(closeBtn != null)
            closeBtn.SetActive(true);
    }

    // UI
    public void OnClosePanel()
    {
        MonoSingleton<GameManager>.instance.DismissMode();
    }
}
