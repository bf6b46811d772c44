/*
 * One top ranker card that shows the profile picture, country flag, name, score and like count,
 * and a like button whose state follows the manager's like flags. SetInfo stores the card's own
 * flag, the refresh callback and the member index, which the like and profile buttons use later.
 * So SetInfo must run before those clicks or Refresh.
 */
using Champion;
using Champion.UI;
using Evdebex;
using Evdebex.KnockOutGame;
using Evdebex.MatchBot;
using UnityEngine;

public class UIKnockoutTopRankerInfo : MonoBehaviour
{
	[SerializeField]
	private GameObject fxSelected;

	[SerializeField]
	private UITexture profileImage;

	[SerializeField]
	private UISprite flag;

	[SerializeField]
	private UILabelHelper userName;

	[SerializeField]
	private UILabelHelper score;

	[SerializeField]
	private UILabelHelper likeCount;

	[SerializeField]
	private UIButton likeButton;

	[SerializeField]
	private UIWidgetStyleController likeButtonStyle;

	private int likeFlag;

	private System.Action refreshAll;

	private long memberIdx;

	public void SetInfo(KnockOutRankerInfo rankerInfo, MatchUserProfile profile, KnockOutRankingInfo data, int likeFlag, System.Action refreshAll)
	{
		profileImage.SetProfilePicture(profileImage, profile.ProfileImgUrl);
		flag.SetFlagImage(profile.Country);
		userName.DoRefresh(profile.UserName);
		score.DoRefresh(data.SCORE);
		// A null ranker info shows zero likes.
		int value = (rankerInfo == null) ? 0 : rankerInfo.like_cnt;
		likeCount.DoRefresh(value);
		this.likeFlag = likeFlag;
		this.refreshAll = refreshAll;
		memberIdx = profile.MemberIdx;
	}

	public void Refresh(int likeFlag, KnockOutRankerInfo rankerInfo)
	{
		// The like button is disabled and styled "on" once the combined flags include this card's
		// flag, as checked by HasFlag.
		if (likeFlag.HasFlag(this.likeFlag))
		{
			likeButton.enabled = false;
			likeButtonStyle.Select("on");
			// After the style switch, the normal sprite is copied from the tween target, so the
			// button's normal state uses the sprite the style just selected.
			likeButton.normalSprite = likeButton.tweenTarget.GetComponent<UISprite>().spriteName;
		}
		else
		{
			likeButton.enabled = true;
			likeButtonStyle.Select("off");
			likeButton.normalSprite = likeButton.tweenTarget.GetComponent<UISprite>().spriteName;
		}
		likeCount.DoRefresh((rankerInfo == null) ? 0 : rankerInfo.like_cnt);
	}

	public void SetFx(bool on)
	{
		fxSelected.SetActive(on);
	}

	/// <summary>
	/// Sends this card's flag together with the callback stored by SetInfo, which redraws all
	/// cards.
	/// </summary>
	public void OnClickLikeButton()
	{
		MonoSingleton<KnockoutManager>.instance.RankerLike(likeFlag, refreshAll);
	}

	public void OnClickProfileButton()
	{
		UIPanelManager.ShowProfilePanel(memberIdx);
	}
}
