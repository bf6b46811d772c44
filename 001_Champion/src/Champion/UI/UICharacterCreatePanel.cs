/*
 * Drives the character-creation screen. On Awake it fills in a server-recommended nickname, a
 * country code, a default face and a random greeting, and it keeps the contents hidden until
 * OnIntroSequenceFinished shows them. The face picker writes the chosen face back into FaceId
 * through its change callback. The nickname lives in the input field itself, so OnClickSubmit
 * sends whatever the player last left there. A successful create reloads game data, plays the
 * outro sequence and then moves to the Menu scene, while a failed create shows a popup chosen by
 * error code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TelteRex;
using TelteRex.Util;

using Evdebex.Xml;
using Evdebex.Country;
using Evdebex.StringTable;
using Evdebex.MatchRound;
using Evdebex.GameItem;
using Evdebex.Customize;

namespace Champion.UI
{
    public class UICharacterCreatePanel : UIPanelActivity, IResponse
    {
        [SerializeField]
        private GameObject contents;

        [SerializeField]
        private UICostumePicker _facePicker;

        [SerializeField]
        private UIInput inputNickname; 

        [SerializeField]
        private UIDialog dialog;

        [SerializeField]
        private UILabelHelper label_Recommeded;

        /// <summary>
        /// Write-only switch for the whole input area; when contents is not assigned, setting it
        /// does nothing.
        /// </summary>
        private bool showContents { set { if (contents != null) contents.SetActive(value); } }

        /// <summary>
        /// Backed directly by the input field, so a server recommendation and player typing end up
        /// in the same place; reads null when no input is wired.
        /// </summary>
        private string Nickname { 
            get { return inputNickname != null ? inputNickname.value : null; } 
            set { if (inputNickname != null) inputNickname.value = value; } 
        }
        private string Country { get; set; }
        private int FaceId { get; set; }
        /// <summary>
        /// Greeting text picked once in Init and sent unchanged with the create request.
        /// </summary>
        private string Reply { get; set; }

        private void Awake()
        {
            // Init runs before contents are hidden, so the data is already filled in by the time
            // the intro finishes and reveals the panel.
            Init();
            showContents = false;            
        }

        private void Init()
        {
            Reply = GetRandomReply();
            RefreshNickname(true);
            InitCountry();
            InitFacePicker();
            RefreshRecommeded();
        }

        /// <summary>
        /// With background true the UIWaitResponse registration is skipped, so the first lookup
        /// during Awake does not block the screen; the random-name button passes false. On a failed
        /// request the current nickname is kept.
        /// </summary>
        private void RefreshNickname(bool background)
        {
            if (background == false)
            {
                UIWaitResponse.instance.Add(this, false);
            }
            CharacterService.RequestRecommentNickname((MaldivesResult result, string recommentNickname) =>
            {
                if (background == false)
                {
                    UIWaitResponse.instance.Remove(this);
                }

                if (result.isSuccess)
                {
                    Nickname = recommentNickname;
                }
            });
        }
        private void RefreshRecommeded()
        {
            // Asks the invite tool for the inviter stored under its key; when there is no inviter,
            // the recommender label is hidden altogether.
            var inviterName = FirebaseInviteTool.instance.GetInviter(FirebaseInviteTool.instance.m_inviterKey);
            if (string.IsNullOrEmpty(inviterName))
            {
                label_Recommeded.gameObject.SetActive(false);
                return;
            }
            label_Recommeded.DoRefresh(inviterName);
        }
        private void InitCountry()
        {
            // When the device country code is not in CountryTable, the unknown country code is
            // used instead, so Country is set on both branches.
            string countryID = MaldivesNative.GetCountryCode();
            if (CountryTable.Instance.Exists(countryID))
            {
                Country = countryID;
            }
            else
            {
                Country = MaldivesNative.UnknownCountryCode;
            }
        }

        private void InitFacePicker()
        {
            // The default face is preselected and stays as FaceId unless the player picks another
            // one.
            FaceId = GameItemManager.GetDefaultCostumeID(CostumeType.FACE);
            var items = CharacterCustomizeTable.Instance.GetItem(CostumeType.FACE);
            // Picker entries are the item ids of every FACE row in CharacterCustomizeTable, in
            // table order.
            var idPool = items.Select((CustomizeItemData p) => { return p.itemId; });

            _facePicker.SetTarget(GameManager.player);
            _facePicker.MakePickerItem(idPool.ToArray());
            _facePicker.SelectItem(FaceId);
            // A null change is ignored, so the previous FaceId is kept.
            _facePicker.OnChangeCostume = (changedItem) =>
            {
                if(changedItem != null)
                    FaceId = changedItem.itemID;
            };
        }

        private string GetRandomReply()
        {
            int replyMax = 5;
            // Range with int arguments excludes its upper bound, so result is 1 to 5 and the id
            // ends in 001 through 005; for example, a roll of 2 gives result 3 and the suffix
            // _003.
            int result = 1 + UnityEngine.Random.Range(0, replyMax);
            string stringId = string.Format("Scene_Profile_StatsTap_Greeting_OthersBase_{0:D3}", result);
            // A missing string gives an empty reply rather than an error.
            if (!StringTable.Instance.IsExist(stringId))
            {
                return string.Empty;
            }
            return StringTable.Instance.GetItem(stringId);
        }

        public void OnClickRandomNickname()
        {
            RefreshNickname(false);
        }

        public void OnClickSubmit()
        {
            // Removed again in OnRequestCreateCharacter, which runs on both success and failure.
            UIWaitResponse.instance.Add(this, false);
            CharacterService.RequestCreateCharacter(Nickname, Reply, Country, FaceId,
                OnRequestCreateCharacter);
        }

        private void OnCreateCharacterSuccess()
        {
            // Game data must load before the outro plays; the marketing and log calls run only
            // when loading succeeds.
            MonoSingleton<GameManager>.instance.LoadGameData
                (
                    (MaldivesResult result) =>
                    {
                        if (result.isSuccess)
                        {
                            MarketingToolManager.instance.UserAction(MarketingBase.ActionName.Nickname, Nickname);
                            LogManager.instance.UserAction(LogBase.ActionName.CHARACTER_CREATE, FaceId.ToString());

                            // OnOutroSequenceFinished is the next step; hiding contents and
                            // resetting the position happen right after the sequence is started.
                            MonoSingleton<SequenceManager>.instance.Play("Character_Create_Outro", GameManager.player, null, 0f, 1f,
                                PlayMode.StopAll, OnOutroSequenceFinished);
                            showContents = false;
                            MonoSingleton<GameManager>.instance.ResetPosition();
                        }
                        else
                        {
                            // Builds a "tag: code" label for the Crashlytics record.
                            string errorTag = string.Format("{0}: {1}", result.errorTag, result.errorCode);
                            Fabric.Crashlytics.Crashlytics.RecordCustomException("Load Game Data", errorTag, result.detailMessage);

                            // Dismissing the failure popup restarts the game through
                            // TelteRexController.
                            UIPopupShortcut.CreateServerRequestFailed(result, () =>
                            {
                                TelteRexController.Instance.Restart();
                            });
                        }
                    }
                );
        }

        private void OnRequestCreateCharacter(MaldivesResult result, int faceItemId)
        {
            UIWaitResponse.instance.Remove(this);

            if (result.isSuccess)
            {
                OnCreateCharacterSuccess();
            }
            else
            {
                string stringContent;
                string stringTitle = StringTable.Instance.GetItem("Register_BadName_Title");

                bool isServerError = false;
                // Each case picks the body text shown under the shared bad-name title. For 6092
                // the generic server-failure popup is shown instead, and isServerError is set so
                // the common popup is skipped. Any other code falls through to the invalid-name
                // text.
                switch(result.errorCode)
                {
                case 15002:
                    stringContent = StringTable.Instance.GetItem("Register_BadName_Spam");
                    break;
                case 15003:
                    stringContent = StringTable.Instance.GetItem("Server_ErrorCode_15003");
                    break;
                case 6092:
                    UIPopupShortcut.CreateServerRequestFailed(result);

                    isServerError = true;
                    stringContent = string.Empty;
                    break;
                default:
                    stringContent = StringTable.Instance.GetItem("Register_BadName_Invalid");
                    break;
                }

                if (isServerError == false)
                {
                    UIPopupUtil.ShowCommonPopup(stringTitle, stringContent);
                }
            }
        }

        /// <summary>
        /// Reveals the input area; contents stay hidden from Awake until this is called.
        /// </summary>
        public void OnIntroSequenceFinished()
        {
            showContents = true;
        }

        /// <summary>
        /// Last step of a successful create: logs the cutscene action and moves to the Menu scene.
        /// </summary>
        private void OnOutroSequenceFinished(JaltaVan.USSequencer seq)
        {
            LogManager.instance.UserAction(LogBase.ActionName.INTRO_CUTSCENE04);
            MonoSingleton<GameManager>.instance.Goto("Menu");
        }

        /// <summary>
        /// Shows the localized text for stringId in the dialog; nothing happens when no dialog is
        /// assigned.
        /// </summary>
        public void ShowCaption(string stringId)
        {
            if (dialog != null)
            {
                string text = StringTable.Instance.GetItem(stringId);
                dialog.Show(text);
            }
        }

        public void HideCaption()
        {
            if(dialog != null)
                dialog.Hide();
        }
    }
} // namespace Champion.UI
