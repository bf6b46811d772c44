/*
 * Keeps three integer weights for the break-time choices (recovery, rage, next round) and draws
 * one of them at random in proportion to those weights. The properties read and write the weights
 * by fixed index, and setters raise the dirty flag only when a value actually changes. Random
 * refills the weighted pool from the enums and weights arrays while the flag is set, then draws
 * from it, and returns None when the draw reports failure.
 */
using Evdebex.AI;

public class BreakTimeSelection
{
    /// <summary>
    /// The position of each choice must match the weight index used by its property (0 recovery, 1
    /// rage, 2 next round), because Random pairs enums[i] with weights[i].
    /// </summary>
    private BreakTimeSelectionEnum[] enums = new BreakTimeSelectionEnum[3]
    {
        BreakTimeSelectionEnum.KoHealthRecovery,
        BreakTimeSelectionEnum.RageGauseRise,
        BreakTimeSelectionEnum.None
    };

    private int[] weights = new int[3];

    private FilteredRandomWeight<int> random = new FilteredRandomWeight<int>();

    /// <summary>
    /// Starts true so that the first Random call fills the pool before drawing.
    /// </summary>
    private bool dirty = true;

    public int recoveryWeight
    {
        get
        {
            return GetWeight(0);
        }
        set
        {
            SetWeight(0, value);
        }
    }

    public int rageWeight
    {
        get
        {
            return GetWeight(1);
        }
        set
        {
            SetWeight(1, value);
        }
    }

    public int nextRoundWeight
    {
        get
        {
            return GetWeight(2);
        }
        set
        {
            SetWeight(2, value);
        }
    }

    private int GetWeight(int index)
    {
        if (weights != null && index < weights.Length)
        {
            return weights[index];
        }

        return 0;
    }

    private void SetWeight(int index, int weight)
    {
        // Writing the same value again leaves the dirty flag alone, so the pool is not marked for
        // a refill.
        if (weights != null && index < weights.Length && weights[index] != weight)
        {
            weights[index] = weight;
            dirty = true;
        }
    }

    /// <summary>
    /// 与えられたVIPデータの中のweightを代入する
    /// </summary>
    public void Set(BreakTimeData data)
    {
        if (data != null)
        {
            recoveryWeight = data.weightHP;
            rageWeight = data.weightRage;
            nextRoundWeight = data.weightNextRound;
        }
        else
        {
            // A null data object zeroes every weight instead of keeping the old ones.
            Reset();
        }
    }

    public void Reset()
    {
        for (int i = 0; i < weights.Length; i++)
        {
            weights[i] = 0;
            dirty = true;
        }
    }

    public BreakTimeSelectionEnum Random()
    {
        if (dirty)
        {
            random.Clear();
            for (int i = 0; i < enums.Length; i++)
            {
                // The pool holds the enum as a plain int, and the result is cast back to the enum
                // on return.
                int internalItem = (int)enums[i];
                int weight = GetWeight(i);
                random.Add(internalItem, weight);
            }
        }

        int value = 0;
        if (!random.Next(out value))
        {
            return BreakTimeSelectionEnum.None; // weightがdataの中にない、formatに合っていないXMLなどがある場合
        }

        return (BreakTimeSelectionEnum)value;
    }
}
