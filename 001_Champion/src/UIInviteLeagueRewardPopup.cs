/*
 * Invitation popup whose description fades in after a delay. OnCreate reads optional string-key
 * and mode entries from the intent, resets the paper background and hides the text. It then fills
 * the text, registers OK handling and schedules OnText to play the alpha tween.
 */
using Evdebex;
using Evdebex.StringTable;
using Evdebex.Xml;
using System.Collections.Generic;
using UnityEngine;

public class UIInviteLeagueRewardPopup : UIPopupActivity
{
    [SerializeField] UILabel _desc;
    [SerializeField] float _onTextDelay;
    [SerializeField] TweenAlpha _tweenAlpha;
    [SerializeField] Transform _paperBG;

    GameType _changeMode;
    public override void OnCreate(Intent it)
    {
        string descStringKey = string.Empty;
        if (it.Contains("DESC_STRING_KEY")) descStringKey = (string)it["DESC_STRING_KEY"];
        if (it.Contains("CHANGE_MODE")) _changeMode = (GameType)it["CHANGE_MODE"];
        else OnClose();
        _paperBG.localPosition = new Vector3(0, 60f, 0);
        _tweenAlpha.enabled = false;
        _desc.alpha = 0;
        // Without a string key, a fixed literal is used. With one, the key's format receives the
        // player's user name.
        if (string.IsNullOrEmpty(descStringKey))
            _desc.text = "초대합니다";
        else
            _desc.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format(descStringKey, MonoSingleton<PCDataManager>.instance.userName);
        SetOnOK(it);
        // Invoke finds OnText by name, so that method must keep its name.
        Invoke("OnText", _onTextDelay);
    }

    public override void OnClose() { }

    public override void OnCancel() { }

    public void OnText()
    {
        _tweenAlpha.enabled = true;
        _tweenAlpha.PlayForward();
    }

    public override void OnOK()
    {
        base.OnOK();
    }
}
