/*
 * Shows one reward entry on a spinning reel and makes it react to its position. OnCreate reads the
 * reward name, type, id and value from the Intent, fills the title, icon and amount, and finds the
 * enclosing UIPanel. FixedUpdate needs that panel, so it only works after OnCreate has run. Each
 * physics step it shrinks the two labels as the item moves away from the panel centre, and it
 * plays a snap sound once when the item reaches full size.
 */
using Champion.UI;
using Evdebex.Rewards;
using Evdebex.StringTable;
using Evdebex.Xml;
using TelteRex;
using UnityEngine;

public class UIExtraIncomeItem : MonoBehaviour
{
    [SerializeField] private UITexture _rewardType = null;
    [SerializeField] private UILabel _rewardValue = null;
    [SerializeField] private UILabel _workTitle = null;
    [SerializeField] private UITable _table = null;

    [SerializeField] private string _snapSoundID = "ArcadeSnapSound";

    /// <summary>
    /// Keeps the snap sound from repeating while the item stays centred. It is cleared only once
    /// the item is more than 0.1 from the centre.
    /// </summary>
    private bool isPlayedSound = false;




    public string itemName { get; private set; }
    public string itemType { get; private set; }
    public int itemID { get; private set; }
    public int itemValue { get; private set; }

    


    public void OnCreate(Intent it)
    {
        itemName  = (string)it["REWARD_NAME"];
        itemType  = (string)it["REWARD_TYPE"];
        itemID    = (int)it["REWARD_ID"];
        itemValue = (int)it["REWARD_VALUE"];

        _workTitle.text = StringTable.Instance.Format("ExtraIncome_PopUp_Roulette_Color", StringTable.Instance.GetItem(itemName));

        RewardItem rewardItem = new RewardItem(itemType, itemID, itemValue);
        _rewardType.Set(rewardItem);

        _rewardValue.text = string.Format(StringTable.Instance.GetItem("ExtraIncome_PopUp_RewardValue"), itemValue.ToString("n0"));

        // The label texts have just changed, so the table is asked to lay out again.
        _table.repositionNow = true;

        _parentPanel = NGUITools.FindInParents<UIPanel>(gameObject);
    }

    private UIPanel _parentPanel;
    private void FixedUpdate()
    {
        Vector3[] corners = _parentPanel.worldCorners;
        Vector3 center = (corners[2] + corners[0]) * 0.5f;
        float dist = Vector3.Distance(transform.position, center);

        // Scale falls by 0.1 per world unit of distance and is held between 0.6 and 1. For
        // example, dist 0 gives 1, dist 2 gives 0.8, and dist 4 or more gives 0.6.
        float scale = Mathf.Clamp(1f - (dist * 0.1f), 0.6f, 1f);
        _rewardValue.transform.localScale = new Vector3(scale, scale, 1f);
        _workTitle.transform.localScale = new Vector3(scale, scale, 1f);

        // Rounding to two places treats scale 0.995 or more (dist up to 0.05) as full size.
        // Between 0.05 and 0.1 the flag is left as it is, so small jitter near the centre does not
        // replay the sound.
        if (isPlayedSound == false && System.Math.Round(scale, 2) == 1)
        {
            isPlayedSound = true;
            AudioController.Play(_snapSoundID);
        }
        else if (dist > 0.1f)
        {
            isPlayedSound = false;
        }
    }
}
