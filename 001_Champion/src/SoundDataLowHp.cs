/*
 * Picks a low-HP sound from dp thresholds. The first call copies data into a cache sorted by
 * descending dp. Each call then walks that cache and keeps the last sound whose dp is at or above
 * the input. For example, with thresholds 0.5 and 0.2, an input of 0.3 gives the 0.5 sound, 0.1
 * gives the 0.2 sound, and 0.6 gives an empty string.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 低HP時の音源の再生用
/// </summary>
[Serializable]
public class SoundDataLowHp
{
    #region Public

    public SoundData[] data;

    public string GetSoundName(float dp)
    {
        if (data == null || data.Length == 0)
            return string.Empty;

        // The sorted copy is made once, so edits to data after the first call are not seen.
        if (sorted == null)
        {
            sorted = new SoundData[data.Length];
            data.CopyTo(sorted, 0);
            Array.Sort(sorted, _OrderComparer);
        }

        var soundName = string.Empty;
        foreach (var pair in sorted)
        {
            if (dp > pair.dp)
                break;

            soundName = pair.soundName;
        }
        return soundName;
    }

    private static SoundDataComparer _OrderComparer = new SoundDataComparer();

    private class SoundDataComparer : IComparer<SoundData>
    {
        public int Compare(SoundData a, SoundData b)
        {
            // Compares b to a, so higher dp values sort first.
            return b.dp.CompareTo(a.dp);
        }
    }

    [Serializable]
    public class SoundData
    {
        public float dp;

        public string soundName;
    }

    #endregion

    #region Others

    protected SoundData[] sorted;

    #endregion
}
