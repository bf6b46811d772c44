/*
 * Extension methods that fill NGUI sprites and textures from game data by pulling an icon or image
 * name out of a reward, item, box or skill record. Sprite overloads only assign spriteName.
 * Texture overloads go through SetTexture, which loads by name and refreshes the owning panel, or
 * through SetTextureAsync, which hands loading and the callback to ResourceManager. Most overloads
 * ignore null data, and the skill overloads hide the texture instead.
 */
using Evdebex;
using Evdebex.Box;
using Evdebex.Rewards;
using Evdebex.GameItem;
using System;
using Evdebex.Skill;

namespace Champion.UI
{
	public static class UISpriteExtension
	{
		public static void Set(this UISprite sprite, RewardItem reward)
		{
			if (reward != null)
			{
				sprite.spriteName = reward.GetIconName();
			}
		}

		public static void Set(this UISprite sprite, GameItemData itemData)
		{
			if (itemData == null)
			{
				return;
			}
			sprite.spriteName = itemData.iconName;
		}

		public static void Set(this UISprite sprite, BoxData boxData)
		{
			if (boxData == null)
			{
				return;
			}
			sprite.spriteName = boxData.BoxImage;
		}

		/// <summary>
		/// Looks only in the sprite's own atlas, so a name that exists only in another atlas counts
		/// as missing.
		/// </summary>
		public static bool Exist(this UISprite sprite, string spriteName)
		{
			return sprite.atlas.GetSprite(spriteName) != null;
		}
	}

	public static class UITextureExtension
	{
		public static void SetTexture(this UITexture texture, string textureName)
		{
			// Names rejected by IsValidValue leave the current texture in place.
			if (textureName.IsValidValue() == false)
			{
				return;
			}

			texture.mainTexture = ResourceManager.LoadTexture(textureName);
			// A texture not under a panel skips the refresh.
			if (texture.panel != null)
			{
				texture.panel.Refresh();
			}
		}

		public static void SetTextureAsync(this UITexture texture, string textureName, Action callback = null)
		{
			if (textureName.IsValidValue() == false)
			{
				return;
			}

			ResourceManager.LoadTextureAsync(texture, textureName, callback);
		}

		public static void Set(this UITexture texture, RewardItem reward)
		{
			string textureName = reward.GetIconName();
			SetTexture(texture, textureName);
		}

		public static void Set(this UITexture texture, GameItemData itemData)
		{
			if (itemData == null)
			{
				return;
			}
			SetTexture(texture, itemData.iconName);
		}

		public static void Set(this UITexture texture, BoxData boxData)
		{
			if (boxData == null)
			{
				return;
			}
			SetTexture(texture, boxData.BoxImage);
		}

		public static void Set(this UITexture texture, CommonReward reward)
		{
			// Converts the shared reward record into a RewardItem so the icon lookup goes through
			// RewardItem.GetIconName.
			var rewardItem = new RewardItem(reward._rewardType, reward._rewardID, reward._amount);
			Set(texture, rewardItem);
		}

		public static void Set(this UITexture texture, SkillItemData skill)
		{
			// A null skill hides the whole texture object rather than leaving the previous image
			// visible, and a non-null skill re-activates it before loading.
			var enable = skill != null;
			texture.gameObject.SetActive(enable);
			if (!enable)
			{
				return;
			}
			SetTexture(texture, skill.Skill_ImgName);
		}

		public static void SetAsync(this UITexture texture, SkillItemData skill, Action callback = null)
		{
			var enable = skill != null;
			texture.gameObject.SetActive(enable);
			if (!enable)
			{
				return;
			}
			SetTextureAsync(texture, skill.Skill_ImgName, callback);
		}
	}
}
