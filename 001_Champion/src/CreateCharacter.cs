/*
 * Runs the character creation screen. On Awake it records a static instance and asks the server
 * for a suggested nickname. Once the game service is logged in, either at once or after a batch
 * login, it sets up popups, the country and the preview character, then sends "continue" to the
 * PlayMaker FSM. Name, country and face choices are held here and pushed to the customize panel.
 * Submitting sends a create request, and its callback either moves to the next tutorial step or
 * shows an error popup.
 */
using System.Collections;
using Champion.UI;
using TelteRex;
using Evdebex;
using Evdebex.Constants;
using Evdebex.Country;
using Evdebex.StringTable;
using UnityEngine;
using UnityEngine.SceneManagement;
using Evdebex.GameItem;

[System.Obsolete("#16993 제거 예정")]
public class CreateCharacter : MonoBehaviour
{
	[SerializeField]
	private string backgroundName;
	[SerializeField]
	private GameObject background;
	[SerializeField]
	private UICharacterCustomize _customizePanel;
	[SerializeField]
	private UICountrySelect _countryPanel;
	[SerializeField]
	private Character _character;
	[SerializeField]
	private PlayMakerFSM _fsm;
	[SerializeField]
	private UILoadingPanel loadingPanel;
	[SerializeField] private GameObject _tutorial2;
	[SerializeField] private GameObject _tutorial3;
	[SerializeField] private GameObject _tutorial4;

	/// <summary>
	/// Set only by LoadLevel, so it stays null until the main scene load begins.
	/// </summary>
	protected AsyncOperation loadingScene;

	protected bool _cutSceneEnd;

	private bool cameraResized;

	private static readonly string DefaultCountry = "XX";
	/// <summary>
	/// Keeps the last nickname the server suggested.
	/// </summary>
	private string _recommentNickname = string.Empty;

	private static CreateCharacter _instance;
	/// <summary>
	/// Assigned in Awake, so it is null before any Awake and points to the last instance that ran
	/// Awake.
	/// </summary>
	public static CreateCharacter instance
	{
		get { return CreateCharacter._instance; }
	}

	/// <summary>
	/// True only after LoadLevel has started the load and before it finishes; false while no load
	/// has begun.
	/// </summary>
	protected bool isLoadingScene
	{
		get
		{
			return this.loadingScene != null && this.loadingScene.isDone == false;
		}
	}
	public string SelectedName { get; set;}
	public string SelectedCountry { get; set; }
	public Character Character
	{
		get
		{
			return this._character;
		}
	}

	/// <summary>
	/// Null means no face was picked, and OnCharacterSubmit then uses the default face costume ID.
	/// </summary>
	private int? selectedFaceItemId;

	public bool isCreated { get; protected set; }

	private void Awake()
	{
		_instance = this;

		var uiManager = UIManager.instance;
		// The component stays disabled until LoadLevel sets enabled back to true.
		enabled = false;

		InitGameService();
		// The nickname request goes out without waiting for the login callback in InitGameService.
		OnGenerateNickname();
		
	}

	public void OnGenerateNickname() {
		CharacterService.RequestRecommentNickname(OnRecommentNickname);
	}

	/// <summary>
	/// Writes the suggestion to the input box and to SelectedName, so a submit without edits uses
	/// it.
	/// </summary>
	private void OnRecommentNickname(MaldivesResult result, string nickname) {
		_recommentNickname = nickname;
		_customizePanel.inputCharacterName.value = nickname;
		SelectedName = nickname;
	}

	private void InitGameService()
	{
		// When already logged in, setup runs inside Awake. Otherwise it runs when the batch login
		// callback fires, and the lambda ignores its result.
		if (GameService.isLogin)
		{
			OnGameServiceAvailable();
			return;
		}

		GameService.LoginBatchProcessor((result) =>
		{
			OnGameServiceAvailable();
		});
	}

	/// <summary>
	/// InitScene comes first so the country and character are ready before the FSM continues.
	/// </summary>
	private void OnGameServiceAvailable()
	{
		InitScene();
		OnLoadingComplete();
	}

	private IEnumerator WaitLoading()
	{
		var loading = SceneManager.LoadSceneAsync(backgroundName, LoadSceneMode.Additive);
		yield return new WaitUntil(() => loading.isDone);

		var background = SceneManager.GetSceneByName(backgroundName);
		SceneManager.SetActiveScene(background);
		InitScene();
		OnLoadingComplete();
	}

	private void Start()
	{

	}

	private void InitScene()
	{
		var popupManager = UIPopupManager.instance;
		popupManager.Init();

		SelectDefaultCountry();
		CharacterSetting();

		if(_countryPanel != null )
		{
			_countryPanel.SetSelectDelegate(OnSelectCountry);
		}
	}

	private void OnLoadingComplete()
	{
		SendFsmEvent("continue");
	}

	private void SelectDefaultCountry()
	{
		// The device country is kept only if CountryTable knows it; any other code becomes the
		// unknown country code.
		var countryCode = MaldivesNative.GetCountryCode();
		if(Evdebex.Country.CountryTable.Instance.Exists(countryCode) == true)
		{
			SelectedCountry = countryCode;
		}
		else
		{
			SelectedCountry = MaldivesNative.UnknownCountryCode;
		}
		if (_countryPanel != null)
		{
			_countryPanel.SetCountry(SelectedCountry);
		}
	}

	public void OnFadeIn()
	{
		if (isCreated == true)
		{
		}
	}

	/// <summary>
	/// The preview character's own FSM is turned off so that only this screen drives it. It is
	/// dressed in default costumes and left playing Idle.
	/// </summary>
	private void CharacterSetting()
	{
		_character.gameObject.SetActive(true);
		_character.Init();
		_character.fsm.enabled = false;

		GameItemManager.ApplyDefaultCostumes(_character);
		_character.GetComponent<Animation>().Play("Idle");
	}

	private InventoryItem GetDefaultItem(ConstantsType defaultType)
	{
		var id = ConstantTable.Instance[defaultType];
		var item = new InventoryItem();
		item.id = (int)id;
		item.ItemValue = 0;
		return item;
	}

	/// <summary>
	/// Returns the shape animation of the default face, or null when the face has no dependency
	/// info.
	/// </summary>
	private string GetDefaultBodyShapeName()
	{
		int defaultFaceID = GameItemManager.GetDefaultCostumeID(CostumeType.FACE);
		FaceDependencyData faceDependencyInfo = CostumeItemTable.Instance.GetFaceDependencyInfo(defaultFaceID);
		if (faceDependencyInfo != null)
		{
			return faceDependencyInfo.shapeAnimName;
		}
		return null;
	}

	private void OnShowCountryList()
	{
		ShowBoxer();
		_countryPanel.Show();
	}

	public void OnClickNameInput()
	{
		ShowBoxer();
	}

	private void OnShowCustomizePanel()
	{
		background.SetActive(true);
		_customizePanel.gameObject.SetActive(true);
		_countryPanel.Hide();
	}

	private void OnSelectCountry(string countryCode)
	{
		SelectedCountry = countryCode;
		if(_customizePanel != null)
		{
			_customizePanel.countryName = SelectedCountry;
		}
		// SendMessage calls OnRefreshSumbit by name on the panel's components. The same call
		// follows a name submit.
		_customizePanel.SendMessage("OnRefreshSumbit");
	}

	public void OnSelectFace(int itemId)
	{
		selectedFaceItemId = itemId;
	}

	public void OnNameSubmit(string name)
	{
		SelectedName = name;
		_customizePanel.SendMessage("OnRefreshSumbit");
	}

	public void OnCharacterSubmit()
	{
		var _msgTitle = StringTable.Instance.GetItem("Register_Processing_Title");
		var _msgDesc = StringTable.Instance.GetItem("Register_Processing_Desc");

		// One greeting is picked at random; Random.Range with int bounds excludes the upper bound,
		// so the index is 0 to 4.
		string[] profileGreeting =
			{
				StringTable.Instance.GetItem("Scene_Profile_StatsTap_Greeting_OthersBase_001"),
				StringTable.Instance.GetItem("Scene_Profile_StatsTap_Greeting_OthersBase_002"),
				StringTable.Instance.GetItem("Scene_Profile_StatsTap_Greeting_OthersBase_003"),
				StringTable.Instance.GetItem("Scene_Profile_StatsTap_Greeting_OthersBase_004"),
				StringTable.Instance.GetItem("Scene_Profile_StatsTap_Greeting_OthersBase_005")
			};
		UIPopupUtil.ShowProgressPopup(_msgTitle, _msgDesc);
		// For example, after OnSelectFace(42) the request carries 42 instead of the default face
		// ID.
		int defaultCostumeId = GameItemManager.GetDefaultCostumeID(CostumeType.FACE);
		if (selectedFaceItemId != null)
		{
			defaultCostumeId = selectedFaceItemId.Value;
		}
        CharacterService.RequestCreateCharacter(SelectedName, profileGreeting[Random.Range(0, profileGreeting.Length)], SelectedCountry, defaultCostumeId, OnCreateCharacterResult);
	}

	public void OnSignal(int index)
	{
	}

	private void OnCreateCharacterResult(MaldivesResult result, int itemID)
	{
		// The progress popup opened by OnCharacterSubmit is closed in both outcomes.
		UIPopupManager.instance.ClosePopup();

		// On success the tutorial moves from steps 2 and 3 to step 4, and the character and panel
		// are hidden. The chosen nickname and the returned item ID are then reported.
		if (result.isSuccess)
		{
			isCreated = true;
			_tutorial2.SetActive(false);
			_tutorial3.SetActive(false);
            _tutorial4.SetActive(true);
            _character.gameObject.SetActive(false);
			_customizePanel.gameObject.SetActive(false);

			GameService.InvalidateLastLoginUserName();

            MarketingToolManager.instance.UserAction(MarketingBase.ActionName.Nickname, SelectedName);
			LogManager.instance.UserAction (LogBase.ActionName.CHARACTER_CREATE, new string[] { itemID.ToString() });
        }
		else
		{
			isCreated = false;
			string _msgTitle = StringTable.Instance.GetItem("Register_BadName_Title");
			string _msgDesc = string.Empty;

			// Code 15002 gives the spam text and 15003 its own text. Code 6092 returns early with
			// the network popup instead of the name popup. Every other code gives the invalid-name
			// text.
			switch (result.errorCode)
			{
			case 15002:
				_msgDesc = StringTable.Instance.GetItem("Register_BadName_Spam");

				break;
			case 15003:
				_msgDesc = StringTable.Instance.GetItem("Server_ErrorCode_15003");
				break;
			case 6092:
				onServerError();
				return;
			default:
				_msgDesc = StringTable.Instance.GetItem("Register_BadName_Invalid");
				break;
			}

			UIPopupUtil.ShowCommonPopup(_msgTitle, _msgDesc);
		}
	}

	private void OnCreatedOk()
	{
		SendFsmEvent("CHARACTER CREATED");
	}

	void onServerError()
	{
		// Builds an OK-only popup whose button calls TelteRexController.Instance.Restart.
		var intent = new Intent();
		intent.AddIntentData<string>("TITLE", StringTable.Instance.GetItem("Popup_NetworkOut_Title"));
		intent.AddIntentData<string>("CONTENTS", StringTable.Instance.GetItem("Popup_NetworkOut_Desc"));
		intent.AddIntentData<CommonPopupType>("POPUP_TYPE", CommonPopupType.OK);
		intent.AddIntentData<UIPopupActivity.OnClickAction>("ON_OK", TelteRexController.Instance.Restart);
		intent.AddIntentData<string>("ON_OK_NAME", StringTable.Instance.GetItem("Popup_NetworkOut_Button_Cancel"));
		intent.AddIntentData<string>("OK_COLORID", "Common_Popup_Button_Yes_Color");

		UIPopupUtil.ShowCommonPopup(intent, true, false);
	}

	public void LoadLevel()
	{
		// Re-enables the component and starts an async load of "main" in the default single mode,
		// which replaces the loaded scenes.
		enabled = true;
		loadingScene = SceneManager.LoadSceneAsync("main");
	}


	private bool showBoxer
	{
		// Mirrors the character's active state and reads false when there is no character.
		get { return Character == null ? false : Character.gameObject.activeSelf; }
		set { if (Character != null) Character.gameObject.SetActive(value); }
	}

	public void ShowBoxer()
	{
		SendFsmEvent("showBoxer");
	}

	private void SendFsmEvent(string eventName)
	{
		// Events are dropped when no FSM is assigned.
		if(_fsm != null)
		{
			_fsm.SendEvent(eventName);
		}
	}
}
