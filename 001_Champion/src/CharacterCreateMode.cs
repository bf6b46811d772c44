/*
 * Plays the character-creation intro sequence with player and enemy once per mode instance, and
 * when it ends idles the player and broadcasts OnIntroSequenceFinished to the UI. Each scene
 * change end sets sequence playback back to rate 1, and Back opens an exit popup unless one is
 * already showing.
 */
using Champion;
using Champion.SceneManagement;
using Champion.UI;

using UnityEngine;
using JaltaVan;

/// <summary>
/// Character create mode.
/// 캐릭터 커스텀 대기실에서 돌아가는 3d 관련 매니저
/// </summary>
public class CharacterCreateMode : GameMode
{
    /// <summary>
    /// Guards PlayIntro so re-entering the mode on the same instance does not replay the intro.
    /// </summary>
    bool introStarted;

	string IntroSequenceName = "Character_Create_Intro";

	public CharacterCreateMode() : base(GameType.CharacterCreateMode) {}

    public override void OnEnterMode()
    {
        base.OnEnterMode();

		MonoSingleton<GameManager>.instance.onSceneChanged += OnSceneChanged;
		MonoSingleton<GameManager>.instance.onSceneChangeEnd += OnSceneChangeEnd;
		PlayIntro();
    }

	void PlayIntro()
	{
		if(!introStarted)
        {
			MonoSingleton<SequenceManager>.instance.Play(IntroSequenceName, GameManager.player, GameManager.enemy, 0f, 0f, UnityEngine.PlayMode.StopAll, OnSequenceFinished);
            introStarted = true;
        }
    }

	public override void OnLeaveMode()
	{       
		base.OnLeaveMode();

		MonoSingleton<GameManager>.instance.onSceneChanged -= OnSceneChanged;
		MonoSingleton<GameManager>.instance.onSceneChangeEnd -= OnSceneChangeEnd;
	}

	void OnSceneChanged(GameSceneData scene)
    {

	}

	void OnSceneChangeEnd(GameSceneData scene)
	{
		MonoSingleton<SequenceManager>.instance.SetPlaybackRate(1);
	}

	void OnSequenceFinished(USSequencer seq)
	{
		//##log
		LogManager.instance.UserAction(LogBase.ActionName.INTRO_CUTSCENE03);

		GameManager.player.Idle();
		// DontRequireReceiver lets UI objects without an OnIntroSequenceFinished method ignore the
		// message.
		UIManager.instance.BroadcastMessage("OnIntroSequenceFinished", SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Returns false when the exit popup is already open, otherwise opens it and returns true.
	/// </summary>
	public override bool Back()
	{
		string panelName = "ExitPopup";

		if (UIPopupManager.instance.IsShowPopup(panelName))
			return false;
		else
		{
			UIPopupUtil.ShowPopup(panelName);
			return true;
		}
	}
}
