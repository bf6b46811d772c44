using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Champion.SceneManagement;
using UnityEngine;
using UnityEngine.SceneManagement;
using JaltaVan;

/// <summary>
/// cutMode에서는 SequenceManager.cs를 통해 시퀀싱된 .sq파일을 실행시키고 changeMode시 재생됨
/// </summary>
public class CutsceneMode : GameMode
{
    /// <summary>
    /// Sequence names and the end callback come from the mode context and are replaced on every
    /// entry.
    /// </summary>
    List<string> sequences;
    Action onCutsceneEnd;

    bool isSceneChanged;
    bool isSceneChangeEnd;
    int sequenceIndex;
    bool skip;

    public CutsceneMode() : base(GameType.CutsceneMode)
    {
    }

    public override void OnEnterMode()
    {
        base.OnEnterMode();
        // All playback state is reset on entry because the same mode instance is reused.
        this.sequenceIndex = 0;
        this.skip = false;
        this.isSceneChanged = false;
        this.isSceneChangeEnd = false;

        var intent = MonoSingleton<GameManager>.instance.GetContext();

        if (intent != null && intent.Contains("SEQUENCE_NAME")) { this.sequences = (List<string>)intent["SEQUENCE_NAME"]; }
        else { this.sequences = null; }

        if (intent != null && intent.Contains("ON_CUTSCENE_END")) { this.onCutsceneEnd = (Action)intent["ON_CUTSCENE_END"]; }
        else { this.onCutsceneEnd = null; }

        MonoSingleton<GameManager>.instance.onSceneChanged += this.OnCutsceneSceneChanged;
        MonoSingleton<GameManager>.instance.onSceneChangeEnd += this.OnCutsceneSceneChangeEnd;

		StartCoroutine(Preload());
    }

	private IEnumerator Preload()
    {
        if (this.sequences == null) { yield break; }

        var data = new PreloadData();

        foreach (var seqName in this.sequences)
        {
            data.AddSequence(seqName);
        }

        MonoSingleton<SequenceManager>.instance.Preload(data);
        
		// Playback waits for the scene change, its end, and preloading, in that order, before the
		// first sequence.
		yield return new WaitUntil(() => { return this.isSceneChanged; });
		yield return new WaitUntil(() => { return this.isSceneChangeEnd; });
        yield return new WaitUntil(() => { return MonoSingleton<SequenceManager>.instance.isDone; });

        // An empty list ends the cutscene straight away; sequences[0] would throw otherwise.
        if (this.sequences == null || this.sequences.Count == 0)
        {
            EndCutScene();
            yield break;
        }

        PlayNextSequence();
    }

    private void OnCutsceneSceneChanged(GameSceneData scene)
    {
        MonoSingleton<GameManager>.instance.onSceneChanged -= this.OnCutsceneSceneChanged;

        this.isSceneChanged = true;
    }

    private void OnCutsceneSceneChangeEnd(GameSceneData scene)
    {
        MonoSingleton<GameManager>.instance.onSceneChangeEnd -= this.OnCutsceneSceneChangeEnd;

        this.isSceneChangeEnd = true;
    }

    /// <summary>
    /// Skipping jumps the current sequence to its end, which fires the end callback; the skip flag
    /// then carries into every later sequence.
    /// </summary>
    public void Skip()
    {
        this.skip = true;

        var seq = MonoSingleton<SequenceManager>.instance.GetSequence(this.sequences[this.sequenceIndex]);
        if (seq == null)
        {
            EndCutScene();
            return;
        }

        // float.MaxValue pushes the sequencer past any length so it finishes at once.
        seq.UpdateSequencer(float.MaxValue);
    }

    private void PlayNextSequence()
    {
        MonoSingleton<SequenceManager>.instance.Play(this.sequences[this.sequenceIndex], GameManager.player, GameManager.enemy, 0f, 1f, UnityEngine.PlayMode.StopAll, delegate(USSequencer seq)
        {
            OnSequenceEnd(seq);
        });

        if (skip)
        {
            Skip();
        }
    }

    private void OnSequenceEnd(USSequencer seq)
    {
        this.sequenceIndex++;
        // When the index passes the last sequence the cutscene ends; for example, with 2 names the
        // end comes after index reaches 2.
        if (this.sequences == null || this.sequences.Count <= this.sequenceIndex)
        {
            EndCutScene();
            return;
        }

        PlayNextSequence();
    }

    private void EndCutScene()
    {
        // Without a callback the mode navigates back.
        if(this.onCutsceneEnd != null)
        {
            this.onCutsceneEnd();
        }
        else
        {
            MonoSingleton<GameManager>.instance.Back();
        }
    }
}
