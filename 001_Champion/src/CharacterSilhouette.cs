using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows a boxer as a silhouette (an opponent not yet revealed): SetMaterialChange puts the silhouette material
/// on every renderer of the boxer, RestoreMaterial puts the boxer's own materials back.
/// </summary>
public class CharacterSilhouette
{
    private readonly Character target;
    private readonly Material silhouette;
    private readonly Dictionary<Renderer, Material[]> saved = new Dictionary<Renderer, Material[]>();

    public bool isSilhouetteMaterial { get; private set; }

    public CharacterSilhouette(Character target, Material silhouette)
    {
        this.target = target;
        this.silhouette = silhouette;
    }

    public void SetMaterialChange()
    {
        if (isSilhouetteMaterial || target == null || silhouette == null)
            return;
        foreach (Renderer r in target.GetComponentsInChildren<Renderer>(true))
        {
            saved[r] = r.sharedMaterials;
            Material[] mats = new Material[Mathf.Max(1, r.sharedMaterials.Length)];
            for (int i = 0; i < mats.Length; i++) mats[i] = silhouette;
            r.sharedMaterials = mats;
        }
        isSilhouetteMaterial = true;
    }

    public void RestoreMaterial()
    {
        foreach (KeyValuePair<Renderer, Material[]> kv in saved)
            if (kv.Key != null) kv.Key.sharedMaterials = kv.Value;
        saved.Clear();
        isSilhouetteMaterial = false;
    }
}
