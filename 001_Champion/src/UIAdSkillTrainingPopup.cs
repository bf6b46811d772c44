using System;

/// <summary>
/// Asks how to pay for a skill training when an ad is ready: with gold (OK) or by watching an ad.
/// </summary>
public class UIAdSkillTrainingPopup : UIPopupActivity
{
    private Action _onSoftCurrency;
    private Action _onAd;

    public static Intent CreateIntent(Action onSoftCurrency, Action onAd)
    {
        Intent intent = new Intent();
        intent.AddIntentData("ON_SOFT_CURRENCY", onSoftCurrency);
        intent.AddIntentData("ON_AD", onAd);
        return intent;
    }

    public override void OnCreate(Intent it)
    {
        _onSoftCurrency = it != null && it.Contains("ON_SOFT_CURRENCY") ? it["ON_SOFT_CURRENCY"] as Action : null;
        _onAd = it != null && it.Contains("ON_AD") ? it["ON_AD"] as Action : null;
    }

    public override void OnOK()
    {
        base.OnOK();
        if (_onSoftCurrency != null) _onSoftCurrency();
    }

    public void OnAdClick()
    {
        Close();
        if (_onAd != null) _onAd();
    }
}
