using UnityEngine;

/// <summary>A texture whose picture is loaded in the current language's version when there is one.</summary>
public class UILocalizeTexture : MonoBehaviour
{
    public void Set(string textureName)
    {
        UITexture texture = GetComponent<UITexture>();
        if (texture != null && !string.IsNullOrEmpty(textureName))
            texture.mainTexture = ResourceManager.LoadLocalizeTexture(textureName);
    }
}
