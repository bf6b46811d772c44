/*
 * Handles buying and choosing profile pictures and showing them on textures. A purchase sends the
 * profile id and currency flag, and on success applies the returned user, wealth and reward data
 * before calling the caller's callback. Showing a picture first turns the "defaultprofile" marker
 * into no URL. A URL starting with "http" is handed to TextureDownloader, and any other non-empty
 * value is loaded as a local resource through ResourceManager.
 */
using System;
using UnityEngine;
using TelteRex.Core;
using TelteRex;
using TelteRex.LitJson;

using Evdebex.Rewards;
using Evdebex.UserData;

public class ProfilePictureService
{
    public static string defaultProfileURL;
    public static Action<string> actRefreshProfile;

    public static void RequestPurchaseProfile(int id, bool cash, Action cb)
    {
        var obj = new JsonData();
        obj["PROFILE_ID"] = id;
        obj["PRICE_IS_CASH"] = cash;

        TelteRexController.Instance.SendPacket("Shop/RequestPurchaseProfile", obj,
            delegate (MaldivesResult req_result, JsonData req, JsonData ack)
            {
                // On failure nothing is applied and cb is not called. On success each part of the
                // reply is applied only if present, in the order user data, wealth, item rewards.
                if (req_result.isSuccess == true)
                {
                    if (ack.ContainsKey("USER_DATA"))
                    {
                        PCDataManager.instance.RefreshProfile(ack["USER_DATA"], true);
                    }

                    if (ack.ContainsKey("WEALTH_DATA"))
                    {
                        PlayerWealth playerWealth = ack.ToObject<PlayerWealth>("WEALTH_DATA");

                        if (playerWealth != null)
                        {
                            PCDataManager.instance.InitPlayerWealth(playerWealth);
                        }
                    }

                    if (ack.ContainsKey("PURCHASE_ITEM_INFO"))
                    {
                        var itemInfo = JsonExtension.ParseArray<GameItemReward>(ack["PURCHASE_ITEM_INFO"]);
                        // Purchased items go through RewardService so they are granted the same
                        // way as other rewards.
                        RewardService.ApplyReward(itemInfo);
                    }

                    if (cb != null)
                        cb();
                }
            }
        );
    }

    public static void RequestUpdateProfile(string item, Action cb)
    {
        SocialService.UpdateProfileUrl(item,
            delegate (MaldivesResult result, JsonData json) {

                if (result.isSuccess == true)
                {
                    // The profile is refreshed from the reply only on success, and cb runs only
                    // after that refresh.
                    PCDataManager.instance.RefreshProfile(json, true);
                    if (cb != null)
                        cb();
                }

            }
        );
    }

    public static void SetProfilePicture(UITexture texture, string url, bool encrypt, MonoBehaviour runtime, TextureDownloader.OnActionResult result = null, bool bTween = true)
    {
        // The default texture is shown first, so it stays visible when the URL is empty, is
        // "defaultprofile", or the download is skipped.
        texture.mainTexture = TextureExtensions.defaultTexture;

        if (url == "defaultprofile")
            url = null;

        // With no runtime component the download always proceeds. With a disabled component
        // nothing is loaded and the default texture stays.
        if (runtime == null)
        {
            DownloadUITexture(texture, url, encrypt, result, bTween);
            return;
        }

        if (runtime.enabled)
        {
            DownloadUITexture(texture, url, encrypt, result, bTween);
        }
    }

    public static void SetProfilePicture(Texture2D texture, string url, bool encrypt, MonoBehaviour runtime, TextureDownloader.OnActionResult result = null, bool bTween = true)
    {
        // Unlike the UITexture overload, this one does not put the default texture in place first.
        if (url == "defaultprofile")
            url = null;

        if (runtime == null)
        {
            DownloadTexture2D(texture, url, encrypt, result);
            return;
        }

        if (runtime.enabled)
        {
            DownloadTexture2D(texture, url, encrypt, result);
        }
    }

    private static void DownloadTexture2D(Texture2D texture, string url, bool encrypt, TextureDownloader.OnActionResult result)
    {
        if (string.IsNullOrEmpty(url) == false)
        {
            if (url.StartsWith("http") == false)
            {
                // A local resource is loaded into the local variable only, so the caller's texture
                // is not changed. The loaded texture reaches the caller through the result
                // callback, with a success result.
                texture = ResourceManager.LoadTexture(url) as Texture2D;
                if (result != null)
                    result(MaldivesResult.CreateSuccess(), texture);
                return;
            }

            TextureDownloader.DownloadTexture2D(texture, url, encrypt, result);
        }
    }

    private static void DownloadUITexture(UITexture texture, string url, bool encrypt, TextureDownloader.OnActionResult result, bool bTween = true)
    {
        if (string.IsNullOrEmpty(url) == false)
        {
            if (url.StartsWith("http") == false)
            {
                // The local resource is set on the UITexture directly, and result is not invoked
                // on this path.
                texture.mainTexture = ResourceManager.LoadTexture(url);
                return;
            }
            
            TextureDownloader.DownloadUITexture(texture, url, encrypt, result, bTween);
        }
    }
}
