/*
 * Decides whether the review popup may appear, using a persisted flag that defaults to true and is
 * cleared by OnReviewDone. CheckShow also requires time box data to exist with no empty slot.
 */
using TelteRex.Util;
public class ReviewController
{
    private const string KEY_NAME = "ReviewPopupEnable";

    private static bool ReviewPopupEnable
    {
        get { return CommonUtil.GetBool(KEY_NAME, true); }
        set { CommonUtil.SetBool(KEY_NAME, false); }
    }

    public static void OnReviewDone()
    {
        ReviewPopupEnable = false;
    }

    public static bool CheckShow()
    {
        if (ReviewPopupEnable == false)
            return false;

        if (TimeBoxService.TimeBoxData == null || TimeBoxService.IsExistEmptySlot())
            return false;

        return true;
    }
}
