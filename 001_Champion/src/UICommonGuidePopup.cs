/*
 * Guide popup opened with a LoseGuideType and a message from the Intent. OnCreate picks the
 * inspector entry of the matching type and fills the title, message, button and image from it; the
 * message is a random localized entry when randomMsg is set and the list is non-empty, and the
 * passed message otherwise. Four guide types also get a coach 2D animation under the image. The
 * button closes the popup and, for two types, switches the game mode when the matching content is
 * unlocked.
 */
using Evdebex.Xml;
using System;
using System.Collections.Generic;
using UnityEngine;
using Evdebex.StringTable;

public class UICommonGuidePopup : UIPopupActivity
{
    [Serializable]
    public struct GuidePopupData
    {
        public LoseGuideType type;
        public GameObject image;

        public string messageTitle;
        public string buttonLabel;

        public bool randomMsg;
        public string[] messages;
    }

    [SerializeField]
    private UILabel _messageLabel;

    [SerializeField]
    private UILabel _messageTitle;

    [SerializeField]
    private UILabel _buttonLabel;

    [SerializeField]
    private List<GuidePopupData> _guideDatas;

    private GuidePopupData _curPopupData;
    private LoseGuideType _curGuideType;
    private string _curGuideMsg;

    public override void OnCreate(Intent it)
    {
        // The Intent must hold GUIDE_TYPE and GUIDE_MSG; either cast throws when its key holds a
        // value of the wrong type.
        _curGuideType = (LoseGuideType)it["GUIDE_TYPE"];
        _curGuideMsg = (string)it["GUIDE_MSG"];

        InitPopupData();
    }

    public override void OnClose()
    {
    }

    private void InitPopupData()
    {
        // List.Find returns a default struct when no entry matches: null strings, no image and
        // randomMsg false, so the message falls back to the passed text and InitImage returns
        // early.
        _curPopupData = _guideDatas.Find(o => o.type == _curGuideType);

        InitMessageTitle();
        InitMessage();
        InitButton();
        InitImage();
    }

    private void InitMessageTitle()
    {
        if (_messageTitle == null)
        {
            return;
        }

        _messageTitle.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(_curPopupData.messageTitle);
    }

    private void InitMessage()
    {
        if (_messageLabel == null)
        {
            return;
        }

        // Random.Range with ints excludes the upper bound, so three messages give an index of 0, 1
        // or 2.
        if (_curPopupData.randomMsg && _curPopupData.messages.Length > 0)
        {
            int rand = UnityEngine.Random.Range(0, _curPopupData.messages.Length);
            _messageLabel.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(_curPopupData.messages[rand]);
        }
        else
        {
            _messageLabel.text = _curGuideMsg;
        }
    }

    private void InitButton()
    {
        if (_buttonLabel == null)
        {
            return;
        }

        _buttonLabel.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(_curPopupData.buttonLabel);
    }

    private void InitImage()
    {
        // The image is activated for any type that has one, but only the four types below add a
        // coach mesh to it.
        if (_curPopupData.image == null)
        {
            return;
        }
        _curPopupData.image.SetActive(true);

        //set coach mesh2d animation
        switch (_curGuideType)
        {
            case LoseGuideType.Common:
                CreateCoachMesh2D("CoachMesh_illust_Coach007", _curPopupData.image);
                break;

            case LoseGuideType.Champion:
                CreateCoachMesh2D("CoachMesh_illust_Coach099", _curPopupData.image);
                break;

            case LoseGuideType.Skill:
                CreateCoachMesh2D("CoachMesh_illust_Coach000", _curPopupData.image);
                break;

            case LoseGuideType.MegaPunch:
                CreateCoachMesh2D("CoachMesh_illust_Coach011", _curPopupData.image);
                break;
        }
    }

    private void CreateCoachMesh2D(string prefabName, GameObject parentObj)
    {
        // The mesh is created under the image, scaled 9x and turned 180 degrees about Y, with its
        // mouth turned off.
        GameObject meshObj = Mesh2DAnimation.CreateMesh2DAnimation(prefabName, parentObj);
        if (meshObj != null)
        {
            meshObj.transform.localScale = new Vector3(9, 9, 1);
            meshObj.transform.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
            Mesh2DAnimation match2DAnim = meshObj.GetComponent<Mesh2DAnimation>();
            if (match2DAnim != null)
            {
                match2DAnim.SetActiveMouth(false);
            }
        }
    }

    public void OnButtonClick()
    {
        // The popup closes first; every type except Champion and MegaPunch does nothing more.
        UIPopupManager.instance.ClosePopup();
        switch (_curGuideType)
        {
            case LoseGuideType.Champion:
                if (Champion.Game.ContentsUnlock.IsUnlock("LeaguePlayerSearch"))
                {
                    MonoSingleton<GameManager>.instance.ChangeGameMode(GameType.LeaguePlayerSearch);
                }
                break;

            case LoseGuideType.MegaPunch:
                if (Champion.Game.ContentsUnlock.IsUnlock("ShowGloveShop"))
                {
                    MonoSingleton<GameManager>.instance.ChangeGameMode(GameType.GloveDictionary);
                }
                break;
        }
    }
}
