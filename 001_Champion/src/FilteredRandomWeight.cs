using System.Collections.Generic;

/// <summary>
/// A weighted pick among items: Next draws an item with chance weight / total weight. Items with no
/// positive weight are never drawn; Next fails while the total is 0.
/// </summary>
public class FilteredRandomWeight<T>
{
    private readonly List<T> items = new List<T>();
    private readonly List<int> weights = new List<int>();

    private int total
    {
        get
        {
            int sum = 0;
            foreach (int w in weights) if (w > 0) sum += w;
            return sum;
        }
    }

    public bool isEmpty { get { return total <= 0; } }

    public void Clear()
    {
        items.Clear();
        weights.Clear();
    }

    /// <summary>Adds the item, or replaces its weight when it is already there.</summary>
    public void Add(T item, int weight)
    {
        int i = items.IndexOf(item);
        if (i >= 0) weights[i] = weight;
        else
        {
            items.Add(item);
            weights.Add(weight);
        }
    }

    public bool Remove(T item)
    {
        int i = items.IndexOf(item);
        if (i < 0) return false;
        items.RemoveAt(i);
        weights.RemoveAt(i);
        return true;
    }

    /// <summary>Raises a listed item's weight; false when the item is not listed.</summary>
    public bool AddWeight(T item, int weight)
    {
        int i = items.IndexOf(item);
        if (i < 0) return false;
        weights[i] += weight;
        return true;
    }

    public bool SubtractWeight(T item, int weight)
    {
        int i = items.IndexOf(item);
        if (i < 0) return false;
        weights[i] = System.Math.Max(0, weights[i] - weight);
        return true;
    }

    public bool Next(out T item)
    {
        item = default(T);
        int sum = total;
        if (sum <= 0) return false;
        int pick = UnityEngine.Random.Range(0, sum);
        for (int i = 0; i < items.Count; i++)
        {
            if (weights[i] <= 0) continue;
            if (pick < weights[i])
            {
                item = items[i];
                return true;
            }
            pick -= weights[i];
        }
        return false;
    }
}
