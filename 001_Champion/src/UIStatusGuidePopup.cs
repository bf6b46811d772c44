/*
 * Shows a guide popup with a ring girl animation. The text is chosen from the intent's "STAT_TYPE"
 * and "IS_DEFAULT" values. Health and recovery set the training panel's forced tab to 1, and the
 * three BST stats set it to 2. Confirming or cancelling resets it to 0 after the base handling.
 * When IS_DEFAULT is true, the type is ignored and the forced tab is left unchanged.
 */
using UnityEngine;
using Evdebex.Stat;
using Evdebex.StringTable;
using Evdebex.Xml;

public class UIStatusGuidePopup : UIPopupActivity 
{
    #region Inspector Property

    [SerializeField]
    private UILabelHelper _descLabel;
    [SerializeField]
	private GameObject parentObj;

    #endregion

    #region UIActivity Implements

    public override void OnCreate(Intent it)
    {
        StatType type = (StatType)it["STAT_TYPE"];
        bool isDefault = (bool)it["IS_DEFAULT"];
        // Both intent entries are unboxed directly, so both must be present with matching types.
        InitUIData(isDefault, type);
    }

    public override void OnClose()
    {
    }
    #endregion

    #region UI Event

    public override void OnOK()
    {
        base.OnOK();
        // Runs after the base handling and puts the forced tab back to 0, which undoes the value
        // set in InitUIData.
        UITrainingPanel.force_selected_tab_index = 0;
    }

    public override void OnCancel()
    {
        base.OnCancel();
        UITrainingPanel.force_selected_tab_index = 0;
    }
    #endregion

    #region Internal method

    private void InitUIData(bool isDefault, StatType type)
    {
		if (parentObj != null) {
			GameObject animObj = Mesh2DAnimation.CreateMesh2DAnimation ("Ch_Npc_Ringgirl_01", parentObj);
			if (animObj != null) {
				// Scaled ninefold in X and Y and turned 180° around Y, with the mouth switched off
				// below.
				animObj.transform.localScale = new Vector3 (9f, 9f, 1f);
				animObj.transform.localRotation = Quaternion.Euler (new Vector3 (0f, 180f, 0f));

				Mesh2DAnimation frankieMono = animObj.GetComponent<Mesh2DAnimation> ();
				if (frankieMono != null) {
					frankieMono.SetActiveMouth (false);
				}
			}
		}

        if (isDefault)
        {
            _descLabel.Text = StringTable.Instance.Format("Popup_LoseCheckGuide_Status_Desc_UnMatch");
        }
        else
        {
            switch(type)
            {
                case StatType.NVS_HEALTH:
                    {
                        UITrainingPanel.force_selected_tab_index = 1;

                        string strHealth = StringTable.Instance.Format("Common_StatsName_HEALTH");
                        // The health case passes the health name as both arguments to the label
                        // helper.
                        _descLabel.DoRefresh(strHealth, StringTable.Instance.Format("Common_StatsName_HEALTH"));
                        break;
                    }

                case StatType.NVS_RECOVERY:
                    {
                        UITrainingPanel.force_selected_tab_index = 1;

                        string strRecovery = StringTable.Instance.Format("Common_StatsName_RECOVERY");
                        // Recovery is described together with health, so the label gets the
                        // recovery name and then the health name.
                        string strHealth = StringTable.Instance.Format("Common_StatsName_HEALTH");

                        _descLabel.DoRefresh(strRecovery, strHealth);
                        break;
                    }

                case StatType.BST_SPEED:
                case StatType.BST_TOUGHNESS:
                case StatType.BST_SKILLDAMAGEVARIANCE:
                    {
                        UITrainingPanel.force_selected_tab_index = 2;

                        // The key is built from the enum name, so BST_SPEED gives
                        // "Common_SkillAbilityTitle_BST_SPEED_STAT_VARIATION".
                        string key = string.Format("Common_SkillAbilityTitle_{0}_STAT_VARIATION", type.ToString());
                        string strStat = StringTable.Instance.Format(key);
                        string strResist = StringTable.Instance.Format("Common_StatsCategory_RESIST");

                        _descLabel.DoRefresh(strStat, strResist);
                        break;
                    }

                default:
                    {
                        // Any other stat type falls back to the unmatched description and leaves
                        // the forced tab unchanged.
                        _descLabel.SetTextWithId("Popup_LoseCheckGuide_Status_Desc_UnMatch");
                        break;
                    }
            }
        }
    }
    #endregion
}
