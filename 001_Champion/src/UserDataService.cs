/*
 * Wraps user-profile server requests. Each public method builds a JsonData payload and sends it
 * through TelteRexController. Most go through RequestProfileAction, which refreshes the cached
 * profile in PCDataManager on success before calling back. RequestOpenReview, RequestGamePlayData
 * and RequestUserProfileData instead handle their own replies and leave the profile cache
 * untouched.
 */
using TelteRex;
using TelteRex.Core.MaldivesWWW;
using TelteRex.LitJson;
using TelteRex.Util;
using Evdebex;
using Evdebex.UserData;
using UnityEngine;

public class UserDataService
{
    //=========================================================
    // Delegates
    //=========================================================

    public delegate void OnActionResult(MaldivesResult result);
    public delegate void OnUpdateFacebookImgUrlResult(MaldivesResult result);
    public delegate void GamePlayDataAction(MaldivesResult result, GamePlayData data);
    public delegate void UserProfileAction(MaldivesResult result, UserProfileData profile);
    public delegate void OnProfileAction(MaldivesResult result, ProfileData profile);

    //=========================================================
    // Static Variable
    //=========================================================
    private static void RequestProfileAction(string url, JsonData input, OnActionResult result)
    {
        TelteRexController.Instance.SendPacket(url, input, (action_result, req, ack) =>
        {
            if (action_result.isSuccess)
            {
                MonoSingleton<PCDataManager>.instance.RefreshProfile(ack, true);
            }
            if (result != null)
            {
                result(action_result);
            }
        });
    }
    public static void RequestDownloadUserData(OnActionResult result)
    {
        // Sends an empty payload, so the only local change comes from the profile refresh on the
        // reply.
        RequestProfileAction("UserData/DownloadUserData", new JsonData(), result);
    }
    public static void RequestChangeUserName(string userName, OnActionResult result)
    {
        JsonData input = new JsonData();
        // The name is sent as given; this method checks neither its length nor its content.
        input["USER_NAME"] = userName;
        RequestProfileAction("UserData/ChangeUserName", input, result);
    }

    public static void RequestChangeGameFriendGiftAllow(bool allow, OnActionResult result)
    {
        JsonData input = new JsonData();
        input["GAME_FRIEND_GIFT_ALLOW"] = allow;
        RequestProfileAction("UserData/ChangeGameFriendGiftAllow", input, result);
    } 

    public static void RequestOpenReview(OnActionResult result)
    {
        // Does not go through RequestProfileAction, so a successful reply does not refresh the
        // cached profile.
        TelteRexController.Instance.SendPacket("UserData/OpenReview", new JsonData(), (review_result, req, ack) =>
        {
            if (result != null)
            {
                result(review_result);
            }
        });    
    }
    public static void RequestChangeTimeZone(int timezone, OnActionResult result)
    {
        JsonData input = new JsonData();
        input["TIMEZONE"] = timezone;
        RequestProfileAction("UserData/ChangeTimezone", input, result);
    }
    public static void RequestChangeUserIntro(string introMessage, OnActionResult result)
    {
        JsonData input = new JsonData();
        input["USER_INTRO_MSG"] = introMessage;
        RequestProfileAction("UserData/ChangeUserIntro", input, result);
    }
    public static void RequestChangeUserProfileVisible(bool visible, OnActionResult result)
    {
        JsonData input = new JsonData();
        input["VISIBLE_YN"] = visible;
        RequestProfileAction("UserData/ChangeUserProfileVisible", input, result);
    }
    public static void RequestGamePlayData(long memberIdx, GamePlayDataAction callback)
    {
        JsonData input = new JsonData();
        input["TARGET_MEMBER_IDX"] = memberIdx;
        TelteRexController.Instance.SendPacket("UserData/PlayedUserData", input, (result, req, ack) =>
        {
            // Data stays null when the request fails, so callbacks must check the result before
            // using it.
            GamePlayData data = null;
            if (result.isSuccess)
            {
                data = ack.ToObject<GamePlayData>("GAME_PLAY_DATA");
            }
            if (callback != null)
            {
                callback(result, data);
            }
        });
    }
    public static void RequestUserProfileData(long memberIdx, UserProfileAction callback)
    {
        string url = "Profile/RequestProfile";
        JsonData input = new JsonData();
        input["TARGET_MEMBER_IDX"] = memberIdx;

		TelteRexController.Instance.SendPacket(url, input, (crm_result, req, ack) =>
		{
			UserProfileData data = null;

            if (crm_result.isSuccess)
            {
                // The profile is read from the PICKED_NPC_DATA key of the reply into a
                // UserProfileData; on failure the callback gets null.
                data = ack.ToObject<UserProfileData>("PICKED_NPC_DATA");
            }

			if (callback != null)
                callback(crm_result, data);
		});
    }
}
