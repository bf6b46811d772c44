/*
 * Drives the character-creation customize screen: it shows the country chosen in
 * CreateCharacter.instance, fills the face picker from the customize table, and forwards face
 * changes and name submissions back to CreateCharacter.instance. Name checking runs in two steps:
 * OnCheckName rejects an empty input locally and otherwise asks CharacterService to check for a
 * duplicate, then OnCheckNameResult updates the guide label and shows a toast from the outcome.
 * Most work depends on CreateCharacter.instance existing; the country refresh returns early
 * without it, while the face callback, the submit handlers and OnRefreshSumbit read it directly.
 */
using UnityEngine;
using System.Collections.Generic;
using Evdebex.Customize;
using Evdebex.GameItem;
using Evdebex.StringTable;
using Evdebex.Xml;
using Champion.UI;

/// <summary>
/// 캐릭터 커스터마이즈 컨트롤러 
/// v2 
/// </summary>
public class UICharacterCustomize : MonoBehaviour
{
    #region Variables

    [SerializeField]
    private UISprite _flag;

    [SerializeField]
    private UILabel _countryName;

    [SerializeField]
    private UILabel _guideLabel;

    [SerializeField]
    private UIItemColorPicker _hairColor;

    [SerializeField]
    private UIItemColorPicker _skinColor;

    [SerializeField]
    private UICostumePicker _facePicker;  // 얼굴 피커

    [SerializeField]
    private UIInput _characterName;

    [SerializeField]
    private UILabel _labelCharacterName;

    [SerializeField]
    private GameObject _simpleMessage;
    
    [SerializeField]
    private GameObject _ringGirl;

    /// <summary>
    /// Holds the name last sent for a duplicate check; it is set in OnCheckName just before the
    /// request goes out.
    /// </summary>
    string _changeName;

    public UILabel labelCharacterName
    {
        get
        {
            return _labelCharacterName;
        }
    }

    public UIInput inputCharacterName
    {
        get
        {
            return _characterName;
        }
    }

    public UIItemColorPicker HairColorPicker
    {
        get
        {
            return _hairColor;
        }
    }

    public UIItemColorPicker SkinColorPicker
    {
        get
        {
            return _skinColor;
        }
    }

    public UICostumePicker FacePicker
    {
        get
        {
            return _facePicker;
        }
    }


    /// <summary>
    /// The getter returns an empty string when no label is bound. The setter ignores null or empty
    /// codes, so an unset country leaves the previous name and flag on screen; the code is
    /// upper-cased only for the display-name lookup and passed to the flag helper as given.
    /// </summary>
    public string countryName
    {
        get
        {
            return _countryName != null ? _countryName.text : string.Empty;
        }
        set
        {
            if (string.IsNullOrEmpty(value))
            {
                return;
            }

            if (_countryName != null)
            {
                _countryName.text = MarlboroExtension.GetCountryDisplayName(value.ToUpper());
            }

            MarlboroExtension.SetFlagImage(_flag, value);
        }
    }

    #endregion

    #region Controller

    public UICharacterCustomize()
    {
    }

    /// <summary>
    /// Runs once after Awake, on the first enable; the face picker is built and preselected with
    /// the default face here and nowhere else.
    /// </summary>
    private void Start()
    {
        OnRefreshCountryFlag();
        OnRefreshSumbit();           // 버튼 초기화 

        OnRefreshHairPicker();
        OnRefreshSkinPicker();
        OnRefreshFacePicker();
    }

    /// <summary>
    /// Hides the ring girl and the message object before the first frame; the message object is
    /// shown again only by PutSimpleMessage.
    /// </summary>
    void Awake()
    {
        if( _ringGirl != null )
        {
            _ringGirl.SetActive(false);
        }

        if( _simpleMessage != null )
        {
            _simpleMessage.SetActive(false);
        }
    }

    /// <summary>
    /// Re-reads the country each time the screen is enabled after login, so a country chosen while
    /// this screen was hidden appears when it returns.
    /// </summary>
    void OnEnable()
    {
        if (GameService.isLogin)
        {
            if( CreateCharacter.instance != null )
            {
                OnRefreshCountryFlag();                  // 국기 표시 
            }
        }
    }


    #endregion

    #region View

    private void OnRefreshHairPicker()
    {
    }

    private void OnRefreshSkinPicker()
    {
    }

    /// <summary>
    /// Shows the message object, writes the text into its first child label, and restarts every
    /// UITweener under this whole controller from the beginning, not only those under the message.
    /// If no label is found the object stays visible but no tween is restarted.
    /// </summary>
    private void PutSimpleMessage( string str )
    {
        if (_simpleMessage != null)
        {
            _simpleMessage.SetActive(true);
            UILabel simpleMessageLabel = _simpleMessage.GetComponentInChildren<UILabel>();
            if (simpleMessageLabel != null)
            {
                simpleMessageLabel.text = str;
                UITweener[] tweenres = this.GetComponentsInChildren<UITweener>();
                foreach (UITweener fadeTween in tweenres)
                {
                    fadeTween.ResetToBeginning();
                    fadeTween.PlayForward();
                }
            }
        }
    }

    // 메시지 종료 
    public void FinishSimpleMessage()
    {
        _simpleMessage.SetActive(false);
    }

    /// <summary>
    /// Collects the IDs of every FACE customize item in table order, hands them to the picker,
    /// selects the default face ID, and sets the change callback to forward the chosen item's ID to
    /// CreateCharacter.instance. Assigning OnChangeCostume replaces any handler set earlier.
    /// </summary>
    private void OnRefreshFacePicker()
    {
        // 아이템 리스트 
        List<CustomizeItemData> faceItems = BaseTable<int, CustomizeItemData, CharacterCustomizeContainer, CharacterCustomizeTable>.Instance.GetItem(CostumeType.FACE);

        List<int> faceItemIds = new List<int>();
        foreach (CustomizeItemData item in faceItems)
        {
            faceItemIds.Add(item.itemId);
        }

        _facePicker.MakePickerItem(faceItemIds.ToArray());
        _facePicker.SelectItem(GameItemManager.GetDefaultCostumeID(CostumeType.FACE));
        _facePicker.OnChangeCostume = (CostumeItemData changedItem) =>
        {
            CreateCharacter.instance.OnSelectFace(changedItem.itemID);
        };
    }

    /// <summary>
    /// Routes the selected country through the countryName setter, so an empty selection changes
    /// nothing on screen.
    /// </summary>
    private void OnRefreshCountryFlag()
    {
        if (CreateCharacter.instance == null)
        {
            return;
        }

        countryName = CreateCharacter.instance.SelectedCountry;
    }

    #endregion

    #region Event Handler

    /// <summary>
    /// Resets the guide label to the default notice, then passes the raw input value on; any
    /// validation of the name is left to CreateCharacter.instance.
    /// </summary>
    public void OnNameSubmit()
    {
        // check validate name 
        _guideLabel.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_CharacterCreate_CharacterNickName_Notice_Default");
        CreateCharacter.instance.OnNameSubmit(_characterName.value);
    }

    /// <summary>
    /// An empty input shows the description on the guide label and the create-nickname message, and
    /// sends no request. Otherwise the name is stored and the duplicate check is sent, with the
    /// result arriving in OnCheckNameResult.
    /// </summary>
    public void OnCheckName()
    {
        _changeName = _characterName.value;
        if (string.IsNullOrEmpty(_changeName))
        {
            _guideLabel.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_CharacterCreate_CharacterNickName_Desc");
            PutSimpleMessage(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("ToastPopup_CharacterCreate_CreateNickname_Des"));
            return;
        }

        CharacterService.RequestCheckDuplicatedName(_changeName, OnCheckNameResult);
    }

    /// <summary>
    /// On success only the guide label changes and no toast is shown. On failure, codes 15003 and
    /// 15005 share the duplicate-nickname toast, while 15002 and every other code get the
    /// invalid-nickname toast; both branches set the same invalid notice on the guide label.
    /// </summary>
    private void OnCheckNameResult(TelteRex.MaldivesResult result)
    {
        // 결과에 따라서 처리 
        if (result.isSuccess)
        {
            _guideLabel.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_CharacterCreate_CharacterNickName_Notice_available");
            return;
        }

        // 결과를 보고 메시지 처리 
        string toastMessage = null;
        switch (result.errorCode)
        {
            case 15003:
            case 15005:
                // 닉네임 중복
                toastMessage = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("ToastPopup_CharacterCreate_SameNickname_Des");
                _guideLabel.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_CharacterCreate_CharacterNickName_Notice_Invalid");
                break;

            case 15002:
            default:
                // 닉네임 체크 실패
                toastMessage = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("ToastPopup_CharacterCreate_InvalidNickname_Des");
                _guideLabel.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_CharacterCreate_CharacterNickName_Notice_Invalid");
                break;
        }

        // A toast is created only when the string table returned non-empty text for the chosen
        // key.
        if (string.IsNullOrEmpty(toastMessage) == false)
        {
            Toast t = Toast.Create(toastMessage);
            t.Show();
        }
    }

    /// <summary>
    /// agreementTerm is true once any country is selected. validName needs at least two characters:
    /// "Al" passes, "A" fails. The on and off colors for the submit button come from the string
    /// table.
    /// </summary>
    private void OnRefreshSumbit()
    {
        // 동의 여부 
        bool agreementTerm = !string.IsNullOrEmpty(CreateCharacter.instance.SelectedCountry);
        bool validName = !string.IsNullOrEmpty(CreateCharacter.instance.SelectedName) && CreateCharacter.instance.SelectedName.Length >= 2;
        string submitOnColor = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_CharacterCreate_Button_OK_OnColor");
        string submitOffColor = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_CharacterCreate_Button_OK_OffColor");

    }

    #endregion
}
