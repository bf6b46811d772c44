/*
 * Keeps the stamina display current. About once a second it rewrites the stamina value and the
 * recharge countdown, and switches the countdown to the max text when stamina is full. Once the
 * countdown has run out, it asks the server for fresh user data. Cached values keep the labels
 * from being rewritten when nothing changed.
 */
using Evdebex.StringTable;
using UnityEngine;

public class UIHpCondition : MonoBehaviour
{
    public UISlider _sliders;
    public UILabel _valueLabels;
    public UILabel _timerLabels;

    /// <summary>
    /// These start at -1 so the first reading writes the labels.
    /// </summary>
    private long cachedStamina = -1;
    private int cachedMinutes = -1;
    private int cachedSeconds = -1;

    private bool cachedFullStamina = false;
    private bool cachedSendPakcet = false;

    private float updateDeltaTime = 0f;

    void FixedUpdate()
    {
        if (GameManager.rounding)
        {
            //라운딩 중에 스테미너가 변경 되지 않음
            return;
        }

        updateDeltaTime += UnityEngine.Time.fixedDeltaTime;
        // The counter resets to 0 instead of subtracting one second, so any time past the second
        // is dropped. Nothing accumulates while GameManager.rounding is true.
        if(updateDeltaTime >= 1.0f)
        {
            UpdateConditions();
            UpdateUserData();

            updateDeltaTime = 0;
        }
    }

    void UpdateConditions()
    {
        if (_valueLabels == null || _timerLabels == null)
        {
            return;
        }

        if (MonoSingleton<PCDataManager>.available == false)
            return;

        long stamina = MonoSingleton<PCDataManager>.instance.CurrentStamina;

        if (cachedStamina != stamina)
        {
            cachedStamina = stamina;
            _valueLabels.text = StringTable.Instance.Format("TopMenu_StaminaValue_Color", stamina);
        }

        var chargeRemain = MonoSingleton<PCDataManager>.instance.ChargeRemain;

        if(MonoSingleton<PCDataManager>.instance.isFullStamina == false)
        {
            if (cachedMinutes != chargeRemain.Minutes || cachedSeconds != chargeRemain.Seconds)
            {
                cachedMinutes = chargeRemain.Minutes;
                cachedSeconds = chargeRemain.Seconds;

                cachedFullStamina = false;


                _timerLabels.text = StringTable.Instance.Format("TopMenu_StaminaChargeTime_Color", cachedMinutes, cachedSeconds);
            }
        }

        // cachedFullStamina makes the max text be written once per change to full; the countdown
        // branch clears it when stamina drops below full.
        if(cachedFullStamina == false && MonoSingleton<PCDataManager>.instance.isFullStamina)
        {
            cachedMinutes = chargeRemain.Minutes;
            cachedSeconds = chargeRemain.Seconds;
            cachedFullStamina = true;

            _timerLabels.text = StringTable.Instance.GetItem("TopMenu_StaminaMax_Color");
        }
    }

    private void UpdateUserData()
    {
        if (MonoSingleton<PCDataManager>.instance.isFullStamina)
            return;

        // cachedSendPakcet holds back repeat requests while one is pending; it is cleared only on
        // a successful reply.
        if(MonoSingleton<PCDataManager>.instance.ChargeRemain.TotalSeconds <= 0.0f && cachedSendPakcet == false)
        {
            cachedSendPakcet = true;
            UserDataService.RequestDownloadUserData((result) =>
            {
                if (result.isSuccess)
                {
                    cachedSendPakcet = false;
                }
            });
        }
    }

    void OnConditionRecoveryClick()
    {
        UIInAppPanel.selectIAPGoodsType = Evdebex.GameItem.eIAPGoodsType.Stamina;

        UIPanelManager.ShowInAppPurchase(2);
    }

    void OnPurchaseSuccess()
    {
        UpdateConditions();
    }
}
