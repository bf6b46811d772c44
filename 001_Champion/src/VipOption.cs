/*
 * Holds one VIP option. Set stores the VipInfo and looks up its Vip_ID in VipTable.Items. When
 * data is found, Set maps the option type and copies the option value into the matching field,
 * then takes randomValue from VipManager's total chance. A null info, or an ID missing from the
 * table, leaves data, randomValue and the option fields as they were. iconName_buff returns an
 * empty string while data is still null.
 */
using UnityEngine;
using Evdebex.Xml;
using Evdebex.Vip;


public class VipOption
{
    public float randomValue { get; private set; }
    public VIPOptionSystem.abilityType optionType;
    public float megapunch;
    public float hpRecovery;
    public float addAttack;


    public string iconName_buff
    {
        get
        {
            return data != null ? data.buffIcon : string.Empty;
        }
    }

    public Evdebex.Vip.VipInfo info { get; private set; }
    public Evdebex.Vip.VipData data { get; private set; }

    public void Set(Evdebex.Vip.VipInfo vip)
    {
        info = vip;
        if (vip == null)
            return;

        if (!Evdebex.Vip.VipTable.Items.ContainsKey(vip.Vip_ID))
            return;

        Evdebex.Vip.VipData vipData = null;
        Evdebex.Vip.VipTable.Items.TryGetValue(vip.Vip_ID, out vipData);

        if (vipData != null)
            SetData(vipData);

        randomValue = (float)MonoSingleton<VipManager>.instance.GetTotalChance(vip);
    }

    private void SetData(VipData newData)
    {
        data = newData;
        // Hit_Down sets only optionType, and a value outside the four cases leaves optionType
        // unchanged. Fields that belong to other options are not reset, so a reused instance keeps
        // earlier values.
        switch ((eVipOptionType)newData.VipOption)
        {
            case eVipOptionType.Hit_Down://넉다운 퍼센티지 증가
                optionType = VIPOptionSystem.abilityType.hitDown;
                break;
            case eVipOptionType.recover_hp://HP회복
                optionType = VIPOptionSystem.abilityType.hpRecovery;
                hpRecovery = newData.VipValue;
                break;
            case eVipOptionType.Mega_Punch:
                optionType = VIPOptionSystem.abilityType.megaPunch;
                megapunch = newData.VipValue;
                break;
            case eVipOptionType.Power_Up:
                optionType = VIPOptionSystem.abilityType.powerUp;
                addAttack = newData.VipValue;
                break;
        }
    }
}
