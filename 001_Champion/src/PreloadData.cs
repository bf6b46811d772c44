using System.Collections.Generic;

/// <summary>The names of the animations, effect prefabs and sequences a fight will use, gathered to load them ahead.</summary>
public class PreloadData
{
    public readonly HashSet<string> animations = new HashSet<string>();
    public readonly HashSet<string> effects = new HashSet<string>();
    public readonly HashSet<string> sequences = new HashSet<string>();

    public void AddAnimation(string name) { Add(animations, name); }
    public void AddEffect(string name) { Add(effects, name); }
    public void AddSequence(string name) { Add(sequences, name); }

    private static void Add(HashSet<string> set, string name)
    {
        if (!string.IsNullOrEmpty(name)) set.Add(name);
    }
}
