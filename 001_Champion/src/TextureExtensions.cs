using Evdebex.GameItem;
using Evdebex.SuperRich;
using TelteRex;
using UnityEngine;

/// <summary>
/// Texture helpers: item and event images loaded from the resources by name, and pictures downloaded
/// from a URL into a UITexture (profile pictures show the default picture until theirs arrives).
/// </summary>
public static class TextureExtensions
{
    /// <summary>The picture shown when a profile has none; set once from Constants.</summary>
    public static Texture defaultTexture { get; private set; }

    public static void SetDefaultTexture(Texture texture)
    {
        defaultTexture = texture;
    }

    public static Texture GetResourceIcon(this GameItemData item)
    {
        return item != null ? ResourceManager.LoadTexture(item.iconName) : null;
    }

    public static Texture GetResourceIcon(this int itemId)
    {
        return GetResourceIcon(GameItemTable.Instance.GetItemData(itemId));
    }

    public static Texture GetResourceIcon(SuperRichData item)
    {
        return item != null ? ResourceManager.LoadTexture(item.Resource) : null;
    }

    public static Texture GetResourceImage(SuperRichData item)
    {
        return item != null ? ResourceManager.LoadTexture(item.Image) : null;
    }

    public static Texture LoadRewardTexture(this string name)
    {
        return ResourceManager.LoadTexture(name);
    }

    public static Texture LoadGachaBoxTexture(string name)
    {
        return ResourceManager.LoadTexture(name);
    }

    public static Texture LoadEventLeagueIcon(string name)
    {
        return ResourceManager.LoadTexture(name);
    }

    /// <summary>The sprite that marks a rank's rise or fall: the ratio's name after "ranking_".</summary>
    public static string GetAdvanceRatioImage(this eAdvanceRatio ratio)
    {
        return "ranking_" + ratio.ToString().ToLowerInvariant();
    }

    /// <summary>Keeps the widget's height and sets its width from the texture's aspect ratio.</summary>
    public static void ResetAspectRatio(this UITexture texture)
    {
        Texture tex = texture != null ? texture.mainTexture : null;
        if (tex == null || tex.height == 0) return;
        texture.ResetAspectRatio((float)tex.width / tex.height);
    }

    public static void SetProfilePicture(this UITexture texture, MonoBehaviour runtime, string url, TextureDownloader.OnActionResult result = null)
    {
        texture.mainTexture = defaultTexture;
        if (url == "defaultprofile") url = null;
        if (runtime != null && !runtime.enabled) return;
        DownloadTexture(texture, runtime, url, result, true, false);
    }

    public static void SetProfilePicture(this Texture2D texture, MonoBehaviour runtime, string url)
    {
        ProfilePictureService.SetProfilePicture(texture, url, false, runtime);
    }

    public static void DownloadTexture(this UITexture texture, MonoBehaviour runtime, string url, TextureDownloader.OnActionResult result = null, bool tween = false)
    {
        DownloadTexture(texture, runtime, url, result, tween, false);
    }

    public static void DownloadTextureEncrypt(this UITexture texture, MonoBehaviour runtime, string url, TextureDownloader.OnActionResult result = null, bool tween = false)
    {
        DownloadTexture(texture, runtime, url, result, tween, true);
    }

    /// <summary>
    /// A URL not starting with "http" names a resource and is loaded at once; an empty one loads nothing.
    /// </summary>
    private static void DownloadTexture(UITexture texture, MonoBehaviour runtime, string url, TextureDownloader.OnActionResult result, bool tween, bool encrypt)
    {
        if (texture == null || string.IsNullOrEmpty(url)) return;
        if (!url.StartsWith("http"))
        {
            texture.mainTexture = ResourceManager.LoadTexture(url);
            return;
        }
        TextureDownloader.DownloadUITexture(texture, url, encrypt, result, tween);
    }
}
