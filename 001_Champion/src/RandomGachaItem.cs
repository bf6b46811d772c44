/*
 * Shows the reward revealed from a random gacha box and runs its reveal animation. Init stores the
 * end and purchase callbacks, fills the box texture, reward icon, text and amount, re-arms the
 * click collider and plays the reset clip. OnAnimationStart plays the reveal clip and disarms the
 * collider. OnRarityEffectStart plays the panel clip and fires the end callback.
 * OnTryPurchaseRandomGacha forwards to the purchase callback.
 */
using UnityEngine;
using System.Collections.Generic;
using Evdebex;
using Evdebex.Gacha;
using Evdebex.Rewards;
using Champion;
using Champion.UI;
using Evdebex.Xml;
using Evdebex.StringTable;

public class RandomGachaItem : MonoBehaviour
{
	[SerializeField] private UIResourceTexture boxIcon;

	[SerializeField] private UILabel _desc;
	[SerializeField] private UITexture _rewardIcon;
	[SerializeField] private UILabel _rewardAmount;
	[SerializeField] private Animation _effectAnimation;
	[SerializeField] private Animation _panelAnimation;

	[SerializeField] private BoxCollider _clickCollider;
	[SerializeField] private string _animationName;

	[SerializeField] private GameObject _tryBtn;
	[SerializeField] private UILabel _discountRate;
	[SerializeField] private UILabel _discountPrice;
	[SerializeField] private GameObject _discountUI;

	System.Action onAnimationEndFunction = null;
	System.Action onTryPurchase = null;

	UIAutoEventControl _eventControl = null;
	public UIAutoEventControl eventControl
	{
		get
		{
			// Looked up once and cached; it stays null if the object has no such component, which
			// callers check.
			if (_eventControl == null)
				_eventControl = GetComponent<UIAutoEventControl>();

			return _eventControl;
		}
	}

	public void Init(GameItemReward reward, Texture boxTexture, System.Action animationEnd, System.Action tryPurchase)
	{ 
		onAnimationEndFunction = animationEnd;
		onTryPurchase = tryPurchase;

		// With no reward, the end callback runs at once and the display is left as it was.
		if (reward == null)
		{
			if (onAnimationEndFunction != null)
				onAnimationEndFunction();

			return;
		}

		if (boxIcon != null)
		{
			boxIcon.mainTexture = boxTexture;
			TextureExtensions.ResetAspectRatio(boxIcon);
		}

		_rewardIcon.Set(reward);
		_desc.text = MarlboroExtension.GetRewardDesc(reward.ID, reward.TYPE, reward.VALUE);
		_rewardAmount.text = MarlboroExtension.GetRewardText(reward.ID, reward.TYPE, reward.VALUE, "Popup_RewardConfrim_Label_Color", false);
		_clickCollider.enabled = true;
		_effectAnimation.Play("GachaItemReset");

		// A pending discount item shows its price and rate; otherwise the retry button is hidden.
		if (GloveGachaEffectMode.DiscountItem != null)
		{
			var price = GloveGachaEffectMode.DiscountItem;
			float discountRate = MonoSingleton<GameItemManager>.instance.GetDiscountRate(price);
			SetDiscount(price.PriceAmount, discountRate);
		}
		else if (_tryBtn != null)
		{
			_tryBtn.SetActive(false);
		}
	}

	void SetDiscount(int discountPrice, float discountRate)
	{
		if (_discountPrice != null)
			_discountPrice.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_Gacha_Button_Price", discountPrice);

		if (_discountRate != null)
		{
			// The rate is a fraction, so 0.25 rounds to 25 for the label.
			int p = Mathf.RoundToInt(discountRate * 100);
			_discountRate.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_GlovesShop_Button_Label_DiscountRate", p);
		}

		if (_discountUI != null)
		{
			// A zero rate hides the discount badge even though its labels were filled.
			bool isDiscount = discountRate > 0;
			_discountUI.SetActive(isDiscount);
		}
	}


	void OnPlayAudio(string audioName)
	{
		AudioController.Play(audioName);
	}

	void OnRarityEffectStart()
	{
		if (_panelAnimation != null)
		{
			_panelAnimation.Play("Random");
		}
		if (onAnimationEndFunction != null)
		{
			onAnimationEndFunction();
		}

		if (eventControl != null)
			eventControl.StopEvent();
	}

	public void OnAnimationStart()
	{
		// The collider works as a one-shot guard: after the first click it stays off until the
		// next Init.
		if (!_clickCollider.enabled)
			return;

		if (!_effectAnimation.IsPlaying(_animationName))
		{
			_effectAnimation.Play(_animationName);
		}
		_clickCollider.enabled = false;
	}

	public void OnTryPurchaseRandomGacha()
	{
		if (onTryPurchase != null)
			onTryPurchase();
	}
}
