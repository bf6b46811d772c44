/*
 * Runs the opening tutorial cutscene and hands off to the tutorial fight. On first entry it
 * dresses the player as an NPC chosen by a constant and hooks scene events. The scene change plays
 * the intro sequence and the change end sets playback rate 1, each handler running once. When the
 * sequence finishes it goes to TutorialFightLoading, and when that scene change ends it goes to
 * TutorialFightMode.
 */
using Champion;
using Champion.SceneManagement;

using UnityEngine;
using JaltaVan;

public class IntroTutorialMode : GameMode
{
    bool introStarted;

	string IntroSequenceName = "Tutorial_scene_01";

	public IntroTutorialMode() : base(GameType.IntroTutorialMode) {}

    public override void OnEnterMode()
    {
        base.OnEnterMode();

        if (!introStarted)
        {
			InitBoxers();

			MonoSingleton<GameManager>.instance.onSceneChanged += OnIntroSceneChanged;
			MonoSingleton<GameManager>.instance.onSceneChangeEnd += OnIntroSceneChangeEnd;
			introStarted = true;
		}
    }

    void InitBoxers()
    {
        // The constants table stores values as double, so the id is cast to int before the NPC
        // lookup.
        int introCharId = (int)Evdebex.Xml.BaseTable<Evdebex.Constants.ConstantsType, double, Evdebex.Constants.ConstantContainer, Evdebex.Constants.ConstantTable>.Instance.Get(Evdebex.Constants.ConstantsType.INTRO_CHECT_FOR_SEQUENCE);
        NpcCharacterData introNpcData = Npc.instance.GetNpcData(introCharId);
        // With no NPC data the player keeps its current gear and the tutorial manager's name and
        // country stay unset.
        if (introNpcData != null)
        {
            Character player = GameManager.player;

            GameItemManager.instance.ApplyGlove(player, introNpcData.outfitGear);
            GameItemManager.ApplyCostumes(player, introNpcData.costumeItems);

			IntroTutorialManager.instance.playerName = introNpcData.name;
			IntroTutorialManager.instance.countryCode = introNpcData.Country;
        }
    }

    void OnIntroSceneChanged(GameSceneData scene)
	{
		MonoSingleton<GameManager>.instance.onSceneChanged -= OnIntroSceneChanged;
		MonoSingleton<SequenceManager>.instance.Play(IntroSequenceName, GameManager.player, GameManager.enemy, 0f, 0f, UnityEngine.PlayMode.StopAll, OnIntroSequenceFinished);
    }

	void OnIntroSceneChangeEnd(GameSceneData scene)
	{
		MonoSingleton<GameManager>.instance.onSceneChangeEnd -= OnIntroSceneChangeEnd;
		MonoSingleton<SequenceManager>.instance.SetPlaybackRate(1);
	}

	public void Skip()
	{
		//##log
		LogManager.instance.UserAction(LogBase.ActionName.INTRO_CUTSCENE01_SKIP);
		USSequencer seq = MonoSingleton<SequenceManager>.instance.GetSequence(IntroSequenceName);
		// Pushes the sequencer forward by float.MaxValue to move it to its end.
		seq.UpdateSequencer(float.MaxValue);
	}

    void OnIntroSequenceFinished(USSequencer seq)
	{
		//##log
		LogManager.instance.UserAction(LogBase.ActionName.INTRO_CUTSCENE01);

		// Subscribed before Goto so the loading scene's change end is not missed; the handler
		// removes itself, so it moves on to the fight only once.
		MonoSingleton<GameManager>.instance.onSceneChangeEnd += OnLoadingSceneChangeEnd;
		MonoSingleton<GameManager>.instance.Goto("TutorialFightLoading");
    }

    void OnLoadingSceneChangeEnd(GameSceneData scene)
	{
		MonoSingleton<GameManager>.instance.onSceneChangeEnd -= OnLoadingSceneChangeEnd;
		MonoSingleton<GameManager>.instance.Goto("TutorialFightMode");
	}
}
