/*
 * Shows the photo match preview with both fighters' costumes, names and flag, and starts the
 * fight. OnEnter backs up the user profile before RefreshPreview dresses GameManager.player and
 * GameManager.enemy from PhotoMatchManager's state. A side with no edit gets default costumes
 * under a silhouette material. OnExit restores those materials and, unless a fight was started,
 * the backed-up profile and glove. The edit buttons set isEditingPlayer before opening the edit
 * scene.
 */
using UnityEngine;

public class UIPhotomatchPanel: UIPanelActivity
{
	[SerializeField]
	private UITexture playerPicture;

	[SerializeField]
	private UISprite playerFlag;

	[SerializeField]
	private UILabel playerName;

	[SerializeField]
	private UILabel enemyName;
	
	[SerializeField]
	private UILabelHelper damageLabel;
	
	[SerializeField]
	private GameObject startButton;

	[SerializeField]
	private UIButton startButton_disable;

	private CharacterSilhouette playerSilhouette = null;
	private CharacterSilhouette enemySilhouette = null;

	/// <summary>
	/// Set only once a fight is launched, so OnExit keeps the altered profile for the fight scene.
	/// </summary>
	private bool startGame = false;

	public override void OnEnter()
	{
		base.OnEnter();

		// Initialises the manager on first use before any of its flags are read.
		if(MonoSingleton<PhotoMatchManager>.available == false)
			MonoSingleton<PhotoMatchManager>.instance.Init();

		startGame = false;

		damageLabel.DoRefresh(Mathf.RoundToInt(MonoSingleton<Constants>.instance.PhotoMatchDmgBuff));

		// Costume changes below alter the user profile, so it is saved first; OnExit or
		// LoadMyCharacter restores it.
		ReplayService.BackUpUserProfile();

		//set current data into preview.
		RefreshPreview();
	}
	
	public override void OnExit()
	{
		RestoreSilhouette(playerSilhouette);
		RestoreSilhouette(enemySilhouette);

		if(startGame == false)
		{
			ReplayService.RestoreUserProfile();
			MonoSingleton<GameItemManager>.instance.ApplyMyEquipGlove();
		}

		base.OnExit();
	}

	private void RefreshPreview()
	{
		InitPlayerModel();
		InitEnemyModel();

		// Runs after both models are dressed, so the face textures land on the current costumes.
		MonoSingleton<PhotoMatchManager>.instance.SetFaceTexture();

		RefreshUI();
	}

	private void InitPlayerModel()
	{
		// Any earlier silhouette material is restored first, so re-dressing does not start from
		// the silhouette.
		RestoreSilhouette(playerSilhouette);

		// Precedence: own character, then edited face, then silhouetted default. LoadMyCharacter
		// and OnClickSubmit keep the first two exclusive.
		if(MonoSingleton<PhotoMatchManager>.instance.isPlayerUseMyCharacter)
		{
			ReplayService.RestoreUserProfile();
			MonoSingleton<GameItemManager>.instance.ApplyMyEquipGlove();
		}
		else if(MonoSingleton<PhotoMatchManager>.instance.isPlayerEdited)
		{
			GameItemManager.ApplyCostumes(
				GameManager.player,
				MonoSingleton<PhotoMatchManager>.instance.BuildPlayerCostumeList(true)
				);
			
			GameItemManager.ApplyConanGlove(GameManager.player);
		}
		else
		{
			GameItemManager.ApplyConanCostumes(GameManager.player);
			playerSilhouette = new CharacterSilhouette(GameManager.player, GameItemManager.SilhouetteMaterial);
			playerSilhouette.SetMaterialChange();
		}
	}

	private void InitEnemyModel()
	{
		RestoreSilhouette(enemySilhouette);
		
		if(MonoSingleton<PhotoMatchManager>.instance.isEnemyEdited)
		{
			GameItemManager.ApplyCostumes(
				GameManager.enemy,
				MonoSingleton<PhotoMatchManager>.instance.BuildEnemyCostumeList(true)
				);
			
			GameItemManager.ApplyConanGlove(GameManager.enemy);
		}
		else
		{
			GameItemManager.ApplyConanCostumes(GameManager.enemy);
			enemySilhouette = new CharacterSilhouette(GameManager.enemy, GameItemManager.SilhouetteMaterial);
			enemySilhouette.SetMaterialChange();
		}
	}

	private void RefreshUI()
	{
		// startButton
		if(startButton != null)
		{
			// Fighting is allowed once either side has been edited or the user's own character is
			// loaded; otherwise a disabled button shows a hint toast.
			if(MonoSingleton<PhotoMatchManager>.instance.isPlayerEdited ||
			   MonoSingleton<PhotoMatchManager>.instance.isEnemyEdited ||
			   MonoSingleton<PhotoMatchManager>.instance.isPlayerUseMyCharacter)
			{
				startButton.SetActive(true);
				startButton_disable.gameObject.SetActive(false);
			}
			else
			{
				startButton.SetActive(false);
				startButton_disable.gameObject.SetActive(true);
				startButton_disable.isEnabled = false;
			}
		}

		// 프로필 사진
		if(playerPicture != null)
		{
			// The profile picture, flag and user name come from the account only in own-character
			// mode; otherwise they are blanked or replaced by the edited or default name.
			if(MonoSingleton<PhotoMatchManager>.instance.isPlayerUseMyCharacter)
			{
				playerPicture.SetProfilePicture(playerPicture, MonoSingleton<PCDataManager>.instance.ThumbnailUrl);
			}
			else
			{
				playerPicture.mainTexture = null;
			}
		}

		// 국기
		if(playerFlag != null)
		{
			if(MonoSingleton<PhotoMatchManager>.instance.isPlayerUseMyCharacter)
			{
				playerFlag.SetFlagImage(MonoSingleton<PCDataManager>.instance.Country);
			}
			else
			{
				playerFlag.SetFlagImage( string.Empty );
			}
		}

		// 유저이름
		if(playerName != null)
		{
			if(MonoSingleton<PhotoMatchManager>.instance.isPlayerUseMyCharacter)
			{
				playerName.text = MonoSingleton<PCDataManager>.instance.userName;
			}
			else if(MonoSingleton<PhotoMatchManager>.instance.isPlayerEdited)
			{
				playerName.text = MonoSingleton<PhotoMatchManager>.instance.playerData.characterName;
			}
			else
			{
				playerName.text = Evdebex.StringTable.StringTable.Instance.GetItem("Scene_PhotoMatch_DummyPlayerNameA");
			}
		}

		if(enemyName != null)
		{
			if(MonoSingleton<PhotoMatchManager>.instance.isEnemyEdited)
			{
				enemyName.text = MonoSingleton<PhotoMatchManager>.instance.enemyData.characterName;
			}
			else
			{
				enemyName.text = Evdebex.StringTable.StringTable.Instance.GetItem("Scene_PhotoMatch_DummyPlayerNameB");
			}
		}
	}

	/// <summary>
	/// Only acts when the silhouette material is still applied, so calling it twice or with null is
	/// harmless.
	/// </summary>
	private void RestoreSilhouette(CharacterSilhouette silhouette)
	{
		if(silhouette != null)
		{
			if(silhouette.isSilhouetteMaterial)
			{
				silhouette.RestoreMaterial();
			}
		}
	}


	public void OnClickEditPlayer()
	{
		MonoSingleton<PhotoMatchManager>.instance.isEditingPlayer = true;
		MonoSingleton<GameManager>.instance.Goto(Champion.SceneManagement.GameSceneType.PhotoEditMode.ToString());
	}

	public void OnClickEditEnemy()
	{
		MonoSingleton<PhotoMatchManager>.instance.isEditingPlayer = false;
		MonoSingleton<GameManager>.instance.Goto(Champion.SceneManagement.GameSceneType.PhotoEditMode.ToString());
	}

	public void OnClickFight()
	{
		//get data from Database first.
		MonoSingleton<PhotoMatchManager>.instance.RefreshSearchData(() => {

			RestoreSilhouette(playerSilhouette);
			RestoreSilhouette(enemySilhouette);

			MonoSingleton<PhotoMatchManager>.instance.InitCharacters();

			// get npc stats from photoMatchManager.
			MonoSingleton<GameManager>.instance.searchedData = MatchService.MakeNpcData(MonoSingleton<PhotoMatchManager>.instance.enemySearchData);

			startGame = true;

			AudioController.Stop("BGM_Main");
			AudioController.Play("Referee_Fight");
			MonoSingleton<GameManager>.instance.Goto(Champion.SceneManagement.GameSceneType.PhotoMatchFightMode.ToString());
		});
	}

	public void OnClickDisabledFight()
	{
		var toast = Champion.UI.Toast.Create(Evdebex.StringTable.StringTable.Instance.GetItem("Toast_PhotoMatch_EditToFight"));

		toast.Show();
	}

	public void OnClickMyCharacter()
	{
		string title = Evdebex.StringTable.StringTable.Instance.GetItem ("Popup_Common_LoadMyCharacter_Title");
		string desc = Evdebex.StringTable.StringTable.Instance.GetItem ("Popup_Common_LoadMyCharacter_Desc");

		// LoadMyCharacter runs only when the popup is confirmed.
		UIPopupUtil.ShowCommonPopup(title, desc, false, LoadMyCharacter, null, null, null);
	}

	private void LoadMyCharacter()
	{
		MonoSingleton<PhotoMatchManager>.instance.isPlayerUseMyCharacter = true;
		// Clears the edited flag, so the player's preview and name fall back to the account's
		// character.
		MonoSingleton<PhotoMatchManager>.instance.isPlayerEdited = false;

		RefreshPreview();
	}
}
