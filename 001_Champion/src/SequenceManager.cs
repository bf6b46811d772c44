using System.Collections.Generic;
using UnityEngine;
using JaltaVan;
using Champion.NewReplay;

/// <summary>
/// The fight's cut-in sequences (hit, miss, down, skill, intro, award, ...): each is a USSequencer loaded by
/// name from "Sequences/&lt;name&gt;" in Resources and kept for reuse. Play binds the timeline containers named
/// "Hitter" and "Target" to the two boxers, starts the sequence at a time and rate, and calls back when it
/// finishes; the sequence then runs its events in time order. A sequence's layer is its GameObject's tag:
/// PlayMode.StopSameLayer stops only the playing ones of that layer, StopAll stops all.
/// </summary>
public class SequenceManager : MonoSingleton<SequenceManager>
{
    public const string ResourcePath = "Sequences/";
    public const float DefaultPlaybackRate = 1f;
    public const string DownRecoverySample_PC = "DownRecovery_Sample_PC";
    public const string DownRecoverySample_NPC = "DownRecovery_Sample_NPC";
    public const string LayerNameGroggyWarning = "GroggyWarning";

    private readonly Dictionary<string, USSequencer> loaded = new Dictionary<string, USSequencer>();
    private readonly HashSet<string> missing = new HashSet<string>();
    private readonly List<USSequencer> playing = new List<USSequencer>();
    private readonly Dictionary<USSequencer, USSequencer.PlaybackDelegate> finished = new Dictionary<USSequencer, USSequencer.PlaybackDelegate>();
    private USSequencer current;

    public static bool isPlaying { get { return available && instance.playing.Count > 0; } }

    /// <summary>Loading is immediate here, so a preload is always done.</summary>
    public bool isDone { get { return true; } }

    /// <summary>
    /// The names a sequence may have for a boxer, most particular first: with "_PC"/"_NPC" and the side
    /// ("_L"/"_R"), then with either, then the bare name.
    /// </summary>
    public static string[] GetSequenceName(string name, Character target, SideType side)
    {
        if (string.IsNullOrEmpty(name))
            return null;
        var names = new List<string>();
        string who = target == null ? null : GameManager.IsPlayer(target) ? "_PC" : "_NPC";
        string hand = GameManager.GetSideName(side);
        hand = string.IsNullOrEmpty(hand) ? null : "_" + hand;
        if (who != null && hand != null) names.Add(name + who + hand);
        if (who != null) names.Add(name + who);
        if (hand != null) names.Add(name + hand);
        names.Add(name);
        return names.ToArray();
    }

    public static void Reset()
    {
        if (available)
            instance.Stop();
        TimeEx.sequenceTimeScale = TimeEx.DefaultTimeScale;
    }

    /// <summary>The stage is not dimmed by sequences on this engine, so there is nothing to bring back.</summary>
    public static void RestoreBackground() { }

    public static void OnGroggyStart() { }

    public static void OnGroggyEnd()
    {
        if (available)
            instance.Stop(LayerNameGroggyWarning);
    }

    public USSequencer GetSequence(string name)
    {
        if (string.IsNullOrEmpty(name) || missing.Contains(name))
            return null;
        USSequencer seq;
        if (loaded.TryGetValue(name, out seq) && seq != null)
            return seq;
        GameObject prefab = Resources.Load<GameObject>(ResourcePath + name);
        seq = prefab != null ? prefab.GetComponent<USSequencer>() : null;
        if (seq == null)
        {
            missing.Add(name);
            return null;
        }
        GameObject go = Instantiate(prefab);
        go.name = name;
        go.transform.parent = transform;
        seq = go.GetComponent<USSequencer>();
        seq.PlaybackFinished += OnFinished;
        loaded[name] = seq;
        return seq;
    }

    public bool IsExist(string name) { return GetSequence(name) != null; }

    public USSequencer FindSequence(string name, Character target, string suffix)
    {
        string[] names = GetSequenceName(name + suffix, target, SideType.Invalid);
        if (names != null)
            foreach (string n in names)
                if (IsExist(n)) return GetSequence(n);
        return null;
    }

    public float GetDuration(string name)
    {
        USSequencer seq = GetSequence(name);
        return seq != null ? seq.Duration : 0f;
    }

    public void Preload(string name) { GetSequence(name); }

    public void Preload(string name, Character target, SideType side)
    {
        string[] names = GetSequenceName(name, target, side);
        if (names != null)
            foreach (string n in names) GetSequence(n);
    }

    public void Preload(PreloadData data)
    {
        foreach (string name in data.sequences) GetSequence(name);
    }

    /// <summary>Adds the effect prefabs the boxer's variants of a sequence spawn.</summary>
    public void CompilePreloads(string name, HashSet<string> prefabNames, Character target, SideType side)
    {
        string[] names = GetSequenceName(name, target, side);
        if (names == null)
            return;
        foreach (string n in names)
        {
            USSequencer seq = GetSequence(n);
            if (seq == null) continue;
            foreach (USSpawnEffectEvent e in seq.GetComponentsInChildren<USSpawnEffectEvent>(true))
                if (!string.IsNullOrEmpty(e.prefabPath)) prefabNames.Add(e.prefabName);
            foreach (USSpawnSkillEffectEvent e in seq.GetComponentsInChildren<USSpawnSkillEffectEvent>(true))
                foreach (USSpawnSkillEffectEvent.SpawnSkillEffectInfo info in e.SpawnSkillEffectInfos)
                {
                    if (!string.IsNullOrEmpty(info.spawnPrefabName)) prefabNames.Add(info.spawnPrefabName);
                    if (!string.IsNullOrEmpty(info.maxLvSpawnPrefabName)) prefabNames.Add(info.maxLvSpawnPrefabName);
                }
        }
    }

    public string Play(string name, Character hitter, Character target)
    {
        return Play(name, hitter, target, 0f, DefaultPlaybackRate, PlayMode.StopSameLayer, null);
    }

    public string Play(string name, Character hitter, Character target, USSequencer.PlaybackDelegate onFinished)
    {
        return Play(name, hitter, target, 0f, DefaultPlaybackRate, PlayMode.StopSameLayer, onFinished);
    }

    /// <summary>Plays the sequence from startTime at rate (0 holds it still); returns its name, or null when there is none.</summary>
    public string Play(string name, Character hitter, Character target, float startTime, float rate, PlayMode mode, USSequencer.PlaybackDelegate onFinished)
    {
        USSequencer seq = GetSequence(name);
        if (seq == null)
            return null;
        if (mode == PlayMode.StopAll) Stop();
        else Stop(seq.gameObject.tag);
        Stop(seq);
        foreach (USTimelineContainer c in seq.TimelineContainers)
        {
            if (c.name == "Hitter" && hitter != null) c.AffectedObject = hitter.transform;
            else if (c.name == "Target" && target != null) c.AffectedObject = target.transform;
        }
        if (onFinished != null) finished[seq] = onFinished;
        seq.PlaybackRate = rate;
        playing.Add(seq);
        current = seq;
        seq.Play();
        if (startTime > 0f) seq.SetPlaybackTime(startTime);
        return name;
    }

    public string PlayToSkillPreview(string name, Character hitter, Character target, float startTime, float rate, PlayMode mode, USSequencer.PlaybackDelegate onFinished)
    {
        return Play(name, hitter, target, startTime, rate, mode, onFinished);
    }

    /// <summary>The whiffed clinch's sequence, "Miss_Clinch" in the boxer's variants.</summary>
    public void PlayToClinchMiss(AttackResult result)
    {
        USSequencer seq = FindSequence("Miss_Clinch", result.hitter, string.Empty);
        if (seq != null) Play(seq.name, result.hitter, result.target);
    }

    /// <summary>The down-recovery gauge: the player's sample sequence, held still; the recovery drives its time.</summary>
    public void OnPlayerDownRecovery(string recoveryAnimName)
    {
        Play(DownRecoverySample_PC, GameManager.player, GameManager.enemy, 0f, 0f, PlayMode.StopSameLayer, null);
    }

    public void AwardIdleSequence(string name)
    {
        USSequencer seq = GetSequence(name);
        if (seq == null) return;
        seq.IsLopping = true;
        Play(name, GameManager.player, GameManager.enemy);
    }

    /// <summary>Plays an award move; a negative rate plays it at the same speed (this engine runs sequences forward only).</summary>
    public void AwardMoveSequence(string name, float rate, USSequencer.PlaybackDelegate onFinished)
    {
        USSequencer seq = GetSequence(name);
        if (seq != null) seq.IsLopping = false;
        Play(name, GameManager.player, GameManager.enemy, 0f, Mathf.Abs(rate), PlayMode.StopAll, onFinished);
    }

    public bool IsPlaying(string name)
    {
        foreach (USSequencer seq in playing)
            if (seq != null && seq.name == name) return true;
        return false;
    }

    public void SetPlaybackTime(float time)
    {
        if (current != null) current.SetPlaybackTime(time);
    }

    public void SetPlaybackRate(float rate)
    {
        if (current != null) current.PlaybackRate = rate;
    }

    public void Pause()
    {
        foreach (USSequencer seq in playing) seq.Pause();
    }

    public void Resume()
    {
        foreach (USSequencer seq in playing) seq.Play();
    }

    /// <summary>Stops every playing sequence without calling its finish callback.</summary>
    public void Stop()
    {
        foreach (USSequencer seq in playing.ToArray()) Stop(seq);
    }

    /// <summary>Stops the playing sequences of one layer (their tag).</summary>
    public void Stop(string layer)
    {
        foreach (USSequencer seq in playing.ToArray())
            if (seq == null || seq.gameObject.tag == layer) Stop(seq);
    }

    private void Stop(USSequencer seq)
    {
        playing.Remove(seq);
        if (seq == null) return;
        finished.Remove(seq);
        if (current == seq) current = null;
        seq.Stop();
    }

    private void OnFinished(USSequencer seq)
    {
        playing.Remove(seq);
        if (current == seq) current = null;
        USSequencer.PlaybackDelegate callback;
        if (finished.TryGetValue(seq, out callback))
        {
            finished.Remove(seq);
            callback(seq);
        }
    }

    /// <summary>Drops the loaded sequences (a new fight loads its own).</summary>
    public void RemoveRuntimeSequence()
    {
        Stop();
        foreach (USSequencer seq in loaded.Values)
            if (seq != null) Destroy(seq.gameObject);
        loaded.Clear();
        missing.Clear();
    }

    public void OnGameStart() { Reset(); }
    public void OnRoundIntroNpcEnd() { }
    public void OnEvadeEnd() { }

    public void OnGameResult(bool playerWin, bool ko)
    {
        Stop();
        TimeEx.sequenceTimeScale = TimeEx.DefaultTimeScale;
    }

    public void DeactiveGameCamera()
    {
        if (MonoSingleton<GameCamera>.available) MonoSingleton<GameCamera>.instance.enabled = false;
    }

    public void ResetGameCamera()
    {
        if (MonoSingleton<GameCamera>.available) MonoSingleton<GameCamera>.instance.enabled = true;
    }
}
