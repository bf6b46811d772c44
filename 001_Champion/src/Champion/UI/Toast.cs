/*
 * Small toast messages handed to UIManager for display. A plain toast carries text and an optional
 * audio name. A reward toast carries a list of reward items instead. Both are dropped silently
 * when UIManager is not available.
 */
namespace Champion.UI
{
	using System.Linq;
	using System.Collections.Generic;
	using Evdebex.Rewards;

	public class Toast
	{
		public static readonly float DefaultDuration = 1.0f;

		public string text { get; private set; }
		public string audioName { get; private set; }

		public static Toast Create(string text)
		{
			return new Toast()
			{
				text = text,
			};
		}

		public void SetAudioName(string name)
		{
			audioName = name;
		}

		public void SetText(string text)
		{
			this.text = text;
		}

		/// <summary>
		/// Does nothing when UIManager.available is false, so the toast is lost rather than queued
		/// for later.
		/// </summary>
		public void Show()
		{
			if (UIManager.available)
			{
				UIManager.instance.Add(this);
			}
		}
	}

	public class ToastCommonRewardIcon : Toast
	{
		public string title
		{
			get
			{
				return _title;
			}
		}
		string _title;

		public List<RewardItem> rewards { get; private set; }

		public static ToastCommonRewardIcon Create(List<GameItemReward> rewardList)
		{
			// Each element is cast to RewardItem into a new list; Enumerable.Cast throws if an
			// element cannot be converted.
			return Create(rewardList.Cast<RewardItem>().ToList());
		}

		/// <summary>
		/// Stores the given list itself, so later changes the caller makes to that list show up in
		/// the toast.
		/// </summary>
		public static ToastCommonRewardIcon Create(List<RewardItem> rewardList)
		{
			return new ToastCommonRewardIcon()
			{
				rewards = rewardList,
			};
		}

		public void ShowCommonRewardIcon()
		{
			if (UIManager.available)
			{
				UIManager.instance.Add(this);
			}
		}
	}
}
