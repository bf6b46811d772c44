/*
 * Base behaviour for every game mode that GameModeManager switches between. The manager calls
 * OnEnterMode and OnLeaveMode around each switch, and calls OnUpdate every frame while the mode is
 * current. Virtual flags let subclasses choose which boxers are shown, and whether the mode is
 * pausable, vibrates or shows a toast. Round-state queries are read from the GameManager
 * singleton. Waiting modes can start a per-boxer coroutine that alternates default idles and
 * random gestures; its handles are kept in the two coroutine fields so leaving the mode can stop
 * it.
 */
using Champion.SceneManagement;
using System.Collections;
using UnityEngine;

/// <summary>
/// Game Mode 클래스 ( NOT USE MonoSingleton<T> )
/// </summary>
public class GameMode : MonoBehaviour, Champion.IBackable, Champion.IBackupable
{
	/// <summary>
	/// Camera preset name set in the inspector; GameModeManager.ApplyCameraMode uses it whenever it
	/// is given no explicit name.
	/// </summary>
	[SerializeField]
	protected string cameraMode;

	/// <summary>
	/// Running wait-motion coroutine for the player, null when none; ResetWaitMotion needs the
	/// handle to stop it.
	/// </summary>
	protected Coroutine playerCoroutine;
	protected Coroutine enemyCoroutine;

	protected GameType _modeId;
	public GameMode(GameType _id)
	{
		_modeId = _id;
	}

	protected static string[] random_gestures = new string[]
{
		"Gesture_Performance01", "Gesture_Performance02", "Gesture_performance04", "Gesture_Performance06", "Gesture_Provoke01", "Gesture_Relax_01",
};

	/// <summary>
	/// Draws uniformly from random_gestures and redraws while the pick equals the boxer's current
	/// animation, so one gesture does not play twice in a row. Returns an empty string when the
	/// table is null or empty.
	/// </summary>
	protected string GetRandomGesture(Character target)
	{
		if (random_gestures == null || random_gestures.Length <= 0)
			return string.Empty;

		string name = random_gestures[Random.Range(0, random_gestures.Length)];
		while (name.Equals(target.curAnimName))
			name = random_gestures[Random.Range(0, random_gestures.Length)];

		return name;
	}

	/// <summary>
	///  npc player 가 기본적으로 활성화 되어잇어야 하는지
	/// </summary>
	public virtual bool isShowPlayer { get { return true; } }
	/// <summary>
	/// 플레이어 npc 가 활성화 되어잇어야 하는지 default facefight ( not showing player )
	/// </summary>
	public virtual bool isShowEnemy { get { return false; } }

	public virtual bool  isCheckTutorial { get { return true; } }

	public virtual bool useVibrateInGame
	{
		get
		{
			return true;
		}
	}

	public virtual bool showToastOnEnterMode
	{
		get
		{
			return true;
		}
	}

	/// <summary>
	/// 라운딩 여부
	/// </summary>
	public virtual bool rounding { get { return MonoSingleton<GameManager>.available && MonoSingleton<GameManager>.instance.CheckRoundState(RoundState.Rounding); } }
	/// <summary>
	/// 라운딩 포즈 여부
	/// </summary>
	public virtual bool roundPaused { get { return MonoSingleton<GameManager>.available && MonoSingleton<GameManager>.instance.CheckRoundState(RoundState.RoundPaused); } }
	/// <summary>
	/// 매치가 끝났는지 여부
	/// </summary>
	public virtual bool roundEnd { get { return MonoSingleton<GameManager>.available && MonoSingleton<GameManager>.instance.CheckRoundState(RoundState.RoundEnd); } }
	/// <summary>
	/// 연습중인지? ( 설정에서 테스트 모드 )
	/// </summary>
	public virtual bool practicing { get { return false; } }
	/// <summary>
	/// camera 설정
	/// </summary>
	public string cameraModeName { get { return cameraMode; } }

	public GameType ModeId { get { return _modeId; } }

	public virtual bool pausable
	{
		get
		{
			return false;
		}
	}

	/// <summary>
	/// PlayerCharacter, Enemy를 보여줄지 여부 설정
	/// </summary>
	public virtual void ShowBoxers()
	{
		if (GameManager.player != null)
			GameManager.player.cachedGameObject.SetActive(isShowPlayer);
		if (GameManager.enemy != null)
			GameManager.enemy.cachedGameObject.SetActive(isShowEnemy);
	}

	/// <summary>
	/// Passing null to ApplyCameraMode makes the manager use the current mode's cameraModeName.
	/// When a subclass calls this from OnEnterMode, the manager has already made this mode current,
	/// so its own preset is applied.
	/// </summary>
	public virtual void Initialization()
	{
		ShowBoxers();

		if (MonoSingleton<GameModeManager>.available)
		{
			MonoSingleton<GameModeManager>.instance.ApplyCameraMode(null);
		}
	}

	public virtual void PreProcessor() { }

	public virtual void OnEnterMode()
	{
		ShowBoxers();

		if (showToastOnEnterMode)
		{
			// The toast goes through SerialTaskManager's queue, ordered by its priority, and an
			// ImmediateTrigger rather than a delay starts it.
			MonoSingleton<SerialTaskManager>.instance.AddSerialTask(new ToastTask(
				new ImmediateTrigger(),
				SerialTaskPriority.ShowToast));
		}
	}

	public virtual void OnLeaveMode()
	{
		// Stops both wait-motion coroutines so no idle loop keeps driving a boxer after the mode
		// changes.
		ResetWaitMotion();
	}

	public virtual void OnPause() { }

	public virtual void OnResume() { }

	public virtual void OnUpdate() { }

	public virtual bool DismissMode()
	{
		return true;
    }

	protected void ApplyDefaultIdle()
	{
		if (!MonoSingleton<GameManager>.available)
			return;

		if (GameManager.player != null)
			GameManager.player.ResetIdleAnimation();
		if (GameManager.enemy != null)
			GameManager.enemy.ResetIdleAnimation();
	}

	protected virtual void ResetWaitMotion()
	{
		ResetWaitMotion(BoxerTargetType.All);
	}

	protected virtual void ApplyWaitMotion()
	{
		ApplyWaitMotion(BoxerTargetType.All);
	}

	/// <summary>
	/// target is tested as bit flags. Each selected boxer's coroutine is stopped if it is running,
	/// and its handle is cleared so the next ApplyWaitMotion starts fresh.
	/// </summary>
	protected virtual void ResetWaitMotion(BoxerTargetType target)
	{
		if ((target & BoxerTargetType.PC) != 0 && playerCoroutine != null)
		{
			StopCoroutine(playerCoroutine);
			playerCoroutine = null;
		}

		if ((target & BoxerTargetType.NPC) != 0 && enemyCoroutine != null)
		{
			StopCoroutine(enemyCoroutine);
			enemyCoroutine = null;
		}
	}

	protected virtual void ApplyWaitMotion(BoxerTargetType target)
	{
		// Resetting first makes a repeated call replace the loop instead of running two loops on
		// one boxer.
		ResetWaitMotion(target);

		var wait_time = MonoSingleton<Constants>.instance._ExhibitionIdleDuration;
		if (GameManager.player != null && (target & BoxerTargetType.PC) != 0)
			playerCoroutine = StartCoroutine(OnExhibitionMotion(GameManager.player, wait_time));

		if (GameManager.enemy != null && (target & BoxerTargetType.NPC) != 0)
			enemyCoroutine = StartCoroutine(OnExhibitionMotion(GameManager.enemy, wait_time));
	}

	/// <summary>
	/// Alternates two phases for one boxer. The player starts on a random gesture held for that
	/// clip's length; the enemy starts on its default idle held for idle_duration. Example with
	/// idle_duration 5 and a 2.5 s gesture: the player gestures 2.5 s, idles 5 s, gestures again,
	/// and so on. The enemy idles 5 s first, then gestures.
	/// </summary>
	private IEnumerator OnExhibitionMotion(Character target, float idle_duration)
	{
		bool isRandomGesture = false;

		// Only these wait modes animate; for any other mode the coroutine ends at once and leaves
		// the boxer as it was.
		switch (ModeId)
		{
			case GameType.RevengeWaitMode:
			case GameType.RankerMatchWaitMode:
			case GameType.ReplayWaitMode:
			case GameType.SocialMatchWaitMode:
			case GameType.ArcadeExhibitionMode:
			case GameType.ClanWaitMode:
			case GameType.EventWaitMode: break;
			default: yield break;
		}


		if (GameManager.IsPlayer(target))
		{
			target.Idle(GetRandomGesture(target));
			isRandomGesture = true;
		}
		else
		{
			target.Idle(target.defaultIdleAnimName);
			isRandomGesture = false;
		}

		yield return YieldInstructionCache.WaitForSeconds(isRandomGesture ? GetCurrentAnimLength(target) : idle_duration);
		// Flipped after every wait so gesture and idle phases strictly alternate.
		isRandomGesture = !isRandomGesture;
		while (true)
		{
			target.Idle(isRandomGesture ? GetRandomGesture(target) : target.defaultIdleAnimName);
			yield return YieldInstructionCache.WaitForSeconds(isRandomGesture ? GetCurrentAnimLength(target) : idle_duration);
			isRandomGesture = !isRandomGesture;
		}
	}

	/// <summary>
	/// Reads the length of the legacy Animation state named by curAnimName. It is called right
	/// after Idle, so it measures the clip just started.
	/// </summary>
	protected float GetCurrentAnimLength(Character target)
	{
		return target.GetComponent<Animation>()[target.curAnimName].length;
	}

	public virtual void SetGameSpeedBoost(bool enable) { }

	public virtual string GetBackgroundName(GameSceneData scene)
	{
		if (scene != null)
			return scene.backgroundName;

		return string.Empty;
	}

	#region Back Implementations
	public virtual bool Back() { return false; }
	public virtual void Next() { }
    #endregion

    #region IBackupable Implementations
    /// <summary>
    /// By default a mode has nothing to save and returns null; subclasses override Backup and
    /// Restore as a pair.
    /// </summary>
    public virtual Champion.IBackup Backup()
    {
		Champion.IBackup result = null;
		return result;
    }

	public virtual void Restore(Champion.IBackup backup) { }
	#endregion
}
