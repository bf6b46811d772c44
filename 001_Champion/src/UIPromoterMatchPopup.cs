/*
 * Presents a promoter match between the player and an opponent taken from PromoterMatchManager. It
 * shows titles, scores, posed characters in render textures, a countdown, and a reward that an ad
 * bonus can multiply. OnCreate assigns the match info, and its setter resolves the match data and
 * the first reward of its package. OnCreate then fills the labels, computes rewardValue through
 * the ad bonus multiplier and sets up the ad button. OnAdReward asks the manager for the bonus; on
 * success the reward label animates up by the added amount. Expiry of the countdown cancels the
 * popup, and OnClose removes the effect and detaches both render textures.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class UIPromoterMatchPopup : UIPopupActivity
{
	[SerializeField]
	private UILabelHelper playerName;

	[SerializeField]
	private UILabelHelper opponentName;

	[SerializeField]
	private UILabelHelper title;

	[SerializeField]
	private UILabelHelper condition;

	[SerializeField]
	private UILabelHelper labelTime;

	[SerializeField]
	private Champion.UI.UIRemainTime matchRemainTime;

	[SerializeField]
	private UILabelHelper labelRewardValue;

	[SerializeField]
	private UITexture rewardTexture;

	[SerializeField]
	private UISprite rewardSprite;

	[SerializeField]
	private UILabelHelper myScore;

	[SerializeField]
	private SimpleRenderTexture playerRenderTexture;

	[SerializeField]
	private SimpleRenderTexture enemyRenderTexture;

	[SerializeField]
	private UILabelHelper opponentScore;

	[SerializeField]
	private UIGrid gridButtons;

	[SerializeField]
	private Champion.UI.UICustomButton buttonAd;

	[SerializeField]
	private string adEffectName;

	[SerializeField]
	private GameObject adEffectTarget;

	[SerializeField]
	private string scoringAudioName;

	[SerializeField]
	private float bonusScoringDuration = 2f;

	[SerializeField]
	private UILeagueTopInfo topInfoPlayer;

	[SerializeField]
	private UILeagueTopInfo topInfoEnemy;

	private EffectObject effect;

	private Evdebex.PromoterMatch.PromoterMatchInfo matchInfo;

	private PcCharacterData OpponentData;

	private Evdebex.PromoterMatch.PromoterMatchData MatchData;

	private Evdebex.Rewards.RewardItem MatchReward;

	private int rewardValue;

	/// <summary>
	/// Setting the info also resolves MatchData and MatchReward. MatchReward keeps its earlier
	/// value when the package is missing or empty, and neither field is cleared when null is
	/// assigned.
	/// </summary>
	private Evdebex.PromoterMatch.PromoterMatchInfo MatchInfo
	{
		get
		{
			return matchInfo;
		}
		set
		{
			matchInfo = value;
			if (matchInfo != null)
			{
				MatchData = Evdebex.Xml.BaseTable<int, Evdebex.PromoterMatch.PromoterMatchData, Evdebex.PromoterMatch.PromoterMatchContainer, Evdebex.PromoterMatch.PromoterMatchTable>.Instance.GetPromoterMatchData(matchInfo.MatchId);
				List<Evdebex.Rewards.RewardItem> packageItem = Evdebex.Xml.BaseTable<int, List<Evdebex.Rewards.RewardItem>, Evdebex.Rewards.RewardContainer, Evdebex.Rewards.RewardTable>.Instance.GetPackageItem(MatchData.Reward_PackageID);
				if (packageItem != null && packageItem.Count > 0)
				{
					MatchReward = packageItem[0];
				}
			}
		}
	}

	/// <summary>
	/// Builds an intent that carries the OK callback under "ON_OK", which SetOnOK later reads.
	/// </summary>
	public static Intent Create(OnClickAction onOK)
	{
		Intent intent = new Intent();
		intent.AddIntentData("ON_OK", onOK);
		return intent;
	}

	public override void OnCreate(Intent it)
	{
		// The MatchInfo setter runs here, so MatchData and MatchReward are already resolved for
		// the checks below.
		MatchInfo = Champion.Game.GameManagerComponent<PromoterMatchManager>.instance.matchInfo;
		OpponentData = Champion.Game.GameManagerComponent<PromoterMatchManager>.instance.OpponentData;
		if (MatchInfo != null)
		{
			SetRemainTime(MatchInfo.MatchLimitTime);
		}
		if (MatchData != null)
		{
			SetText(title, Evdebex.Xml.BaseTable<Evdebex.StringTable.LangId, Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.GetItem(MatchData.Match_Name));
			SetText(condition, Evdebex.Xml.BaseTable<Evdebex.StringTable.LangId, Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.GetItem(MatchData.Match_Desc1));
			SetBackground(MatchData.PosterBG_Image);
			SetText(playerName, MonoSingleton<PCDataManager>.instance.userName);
			SetText(myScore, MonoSingleton<PCDataManager>.instance.LeaderScore);
			topInfoPlayer.Set(MonoSingleton<PCDataManager>.instance.MEMBER_IDX);
		}
		if (OpponentData != null)
		{
			SetText(opponentName, OpponentData.name);
			SetText(opponentScore, OpponentData.LeaderScore);
			topInfoEnemy.Set(OpponentData.memberIdx);
		}
		// Runs even when there is no reward, in which case the shown value is 0.
		SetReward(MatchReward);
		SetOnOK(it);
		InitAd();
		// Renders the live player and enemy characters into the two textures, then plays the
		// match-specific pose clip on each.
		playerRenderTexture.Attach(GameManager.player.gameObject, false);
		enemyRenderTexture.Attach(GameManager.enemy.gameObject, false);
		SetAnimation(GameManager.player, MatchData.PosClip_PC);
		SetAnimation(GameManager.enemy, MatchData.PoseClip_NPC);
	}

	private void SetAnimation(Character character, string animName)
	{
		character.GetComponent<AnimationHelper>().Play(animName, false);
	}

	private void SetBackground(string prefabName)
	{
		GameObject prefab = ResourceManager.LoadPrefab(MonoSingleton<Constants>.instance.GetPrefabPath(eUISourceType.POPUP, prefabName), null);
		if (prefab != null)
		{
			GameObjectUtils.AttatchObject(base.transform, prefab);
		}
	}

	private void SetRemainTime(DateTime expireTime)
	{
		if (matchRemainTime != null)
		{
			matchRemainTime.Set(expireTime);
			// Once the countdown finishes, the popup cancels itself through OnMatchTimeExpired.
			matchRemainTime.Finished += OnMatchTimeExpired;
		}
	}

	private void OnMatchTimeExpired()
	{
		OnCancel();
	}

	private void SetText(UILabelHelper label, object param)
	{
		if (label != null)
		{
			label.DoRefresh(param);
		}
	}

	/// <summary>
	/// The shown value is reward.VALUE times the bonus multiplier. For example, VALUE 50 with a
	/// multiplier of 3 gives 150.
	/// </summary>
	private void SetReward(Evdebex.Rewards.RewardItem reward)
	{
		if (rewardSprite != null)
		{
			Champion.UI.UISpriteExtension.Set(rewardSprite, reward);
		}
		if (rewardTexture != null)
		{
			Champion.UI.UITextureExtension.Set(rewardTexture, reward);
		}
		int bonusHandler = GetBonusHandler();
		rewardValue = ((reward != null) ? (reward.VALUE * bonusHandler) : 0);
		SetText(labelRewardValue, rewardValue);
	}

	/// <summary>
	/// Returns the Value of the "PromoterBonus" ad unit when that unit is configured and its Value
	/// is positive; otherwise it returns 1, meaning no bonus is applied.
	/// </summary>
	private int GetBonusHandler()
	{
		int result = 1;
		Evdebex.Advertisement.AdUnitData adUnitData = Evdebex.Xml.BaseTable<int, Evdebex.Advertisement.AdUnitData, Evdebex.Advertisement.AdContainer, Evdebex.Advertisement.AdTable>.Instance.Get("PromoterBonus");
		if (adUnitData != null)
		{
			Evdebex.Advertisement.AdUnit adUnit = MonoSingleton<Champion.Advertisement.AdManager>.instance.Get(adUnitData.ID);
			if (adUnit != null && adUnit.Value > 0)
			{
				result = adUnit.Value;
			}
		}
		return result;
	}

	private void InitAd()
	{
		if (buttonAd != null)
		{
			// With no ad ready, the button is hidden. With a multiplier of 1, the ad show is
			// logged and "PromoterBonus" becomes the current ad name. With any other multiplier,
			// the bonus already counts, so the button is disabled with the applied message.
			if (!Champion.Game.GameManagerComponent<PromoterMatchManager>.instance.IsAdReady())
			{
				buttonAd.gameObject.SetActive(false);
			}
			else if (GetBonusHandler() == 1)
			{
				LogManager.instance.UserAction(LogBase.ActionName.ADMOB_FUNCTION_SHOW, "PromoterBonus");
				MonoSingleton<Champion.Advertisement.AdManager>.instance.curAdName = "PromoterBonus";
			}
			else
			{
				SetDisableAdButton("Ad_Alert_Disable_Applied");
			}
		}
		if (gridButtons != null)
		{
			// Re-lays out the buttons, since the ad button may just have been hidden.
			gridButtons.Reposition();
		}
	}

	public void ChangeObjectLayers()
	{
		playerRenderTexture.ChangeCullingMask();
		enemyRenderTexture.ChangeCullingMask();
	}

	public override void OnClose()
	{
		if (effect != null)
		{
			effect.Destroy();
			effect = null;
		}
		playerRenderTexture.Detach();
		enemyRenderTexture.Detach();
		// The culling masks of both textures are updated after the characters are detached.
		ChangeObjectLayers();
	}

	public override void OnCancel()
	{
		// Clears the searched match data before the base cancel closes the popup.
		MonoSingleton<GameManager>.instance.searchedData = null;
		base.OnCancel();
	}

	public void OnAdReward()
	{
		Champion.Game.GameManagerComponent<PromoterMatchManager>.instance.RequestAdBonus(OnRequestAdBonus);
	}

	private void OnRequestAdBonus(bool success)
	{
		if (success)
		{
			SetDisableAdButton("Ad_Alert_Disable_Applied");
			if (!string.IsNullOrEmpty(adEffectName))
			{
				GameObject target = adEffectTarget ?? base.gameObject;
				effect = EffectObject.Create(target, adEffectName);
				if (effect != null)
				{
					effect.Play();
				}
			}
			// The multiplier is read again after the bonus request succeeds. The added amount is
			// rewardValue times (multiplier minus 1): for example, 100 with a multiplier of 2 adds
			// 100, for a total of 200. A multiplier of 1 adds 0, and UpdateBonus then does
			// nothing.
			int bonusHandler = GetBonusHandler();
			if (bonusHandler > 0)
			{
				int delta = rewardValue * (bonusHandler - 1);
				UpdateBonus(delta);
			}
		}
	}

	private void UpdateBonus(int delta)
	{
		if (delta != 0)
		{
			// Tweens the label from the old value to the new one over bonusScoringDuration.
			// rewardValue is raised at once, so the completion handler shows the exact total.
			DOVirtual.Float(rewardValue, rewardValue + delta, bonusScoringDuration, OnBonusScoringUpdate).OnComplete(OnBonusScoringComplete);
			rewardValue += delta;
			if (!string.IsNullOrEmpty(scoringAudioName))
			{
				AudioController.Play(scoringAudioName);
			}
		}
	}

	private void OnBonusScoringUpdate(float value)
	{
		// Intermediate tween values are rounded up, so 150.2 shows as 151.
		SetText(labelRewardValue, Mathf.CeilToInt(value));
	}

	private void OnBonusScoringComplete()
	{
		SetText(labelRewardValue, rewardValue);
		if (!string.IsNullOrEmpty(scoringAudioName))
		{
			AudioController.Stop(scoringAudioName);
		}
	}

	private void SetDisableAdButton(string disableTextID)
	{
		if (buttonAd != null)
		{
			// When the id is not in the string table, the button is disabled with null text.
			string text = null;
			if (Evdebex.Xml.BaseTable<Evdebex.StringTable.LangId, Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.IsExist(disableTextID))
			{
				text = Evdebex.Xml.BaseTable<Evdebex.StringTable.LangId, Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>.Instance.GetItem(disableTextID);
			}
			buttonAd.SetDisable(text);
		}
	}
}
