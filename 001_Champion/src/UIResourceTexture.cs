using UnityEngine;

/// <summary>
/// A UITexture whose picture may be named by a resource path: when no texture is set, the named one
/// is loaded from the resources on start.
/// </summary>
public class UIResourceTexture : UITexture
{
    [SerializeField] private string resourceName;

    private void Start()
    {
        if (mainTexture == null && !string.IsNullOrEmpty(resourceName))
            mainTexture = ResourceManager.LoadTexture(resourceName);
    }
}
