/*
 * Plays the gain effect for a premium gear type. Show first hides everything, then finds the first
 * configured entry whose type matches the gear. It activates this object and that entry's effect
 * objects and selects a style. When the data is null or no entry matches, the object stays hidden.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIGearGainFx : MonoBehaviour
{
    [Serializable]
    class GearFxData
    {
        public Evdebex.GameItem.PremiumGearType gearType;
        public Champion.UI.UIWidgetStyleController styleController;
        public List<GameObject> fxObject;
    }
    [SerializeField]
    private List<GearFxData> fxData;

    public void Show(Evdebex.GameItem.GearItemData gearItemData)
    {
        Hide();

        if (gearItemData == null)
            return;

        GearFxData data = null;

        for (int i = 0; i < fxData.Count; i++)
        {
            if (fxData[i].gearType != gearItemData.premiumGear) continue;
            data = fxData[i];
            break;
        }

        if (data == null) return;

        gameObject.SetActive(true);

        for (int i = 0; i < data.fxObject.Count; i++)
            data.fxObject[i].SetActive(true);

        if (data.styleController != null)
            data.styleController.Select(GetStyleName(gearItemData));
    }

    /// <summary>
    /// Deactivates every configured effect object and this object, so Show never leaves effects of
    /// an earlier type switched on.
    /// </summary>
    public void Hide()
    {
        for (int i = 0; i < fxData.Count; i++)
        {
            foreach (GameObject go in fxData[i].fxObject)
            {
                go.SetActive(false);
            }
        }

        gameObject.SetActive(false);
    }

    /// <summary>
    /// Only BRAND gear has a style, named after its brand type; every other type gives an empty
    /// name.
    /// </summary>
    private string GetStyleName(Evdebex.GameItem.GearItemData gearItemData)
    {
        switch (gearItemData.premiumGear)
        {
            case Evdebex.GameItem.PremiumGearType.BRAND:
                return gearItemData.brandtype.ToString();
        }

        return string.Empty;
    }
}
