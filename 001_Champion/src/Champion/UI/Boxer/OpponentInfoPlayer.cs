/*
 * Fills the shared opponent data record with this side's boxer profile and passes it to the
 * preview panels. InitUserData first clears the record through InitData. It then copies name,
 * gear, skills, clan skills, VIP and armor data from one of three sources: the replay profile, the
 * knockout profile, or, for any other match type, the local player's managers. Last, it calls
 * InitPreview, which hands the record to each assigned preview. GetStance and SetStanceAdvantage
 * read the skills stored in the record, so they give meaningful results only after InitUserData
 * has run.
 */
using Champion.Skill;
using Evdebex.MatchBot;
using Evdebex.MatchRound;
using Evdebex.Skill;
using Evdebex.Xml;
using UnityEngine;

namespace Champion.UI.Boxer
{
	public class OpponentInfoPlayer : UIBoxerInfoBase
	{
		[SerializeField]
		private OpponentPreviewInfo opponentInfo;

		[SerializeField]
		private OpponentPreviewGlove opponentGlove;

		[SerializeField]
		private OpponentPreviewSkill opponentSkill;

		[SerializeField]
		private OpponentPreviewEquip opponentEquip;

		[SerializeField]
		private UILeagueTopInfo topInfo;

		/// <summary>
		/// Clears the source-dependent fields so a field a branch leaves unset does not carry over
		/// from an earlier call; character, type, skillPreset, picture, trophy and bodyType are not
		/// reset here and keep their earlier values until a branch assigns them.
		/// </summary>
		private void InitData()
		{
			this._opponentData.name = string.Empty;
			this._opponentData.url = string.Empty;
			this._opponentData.country = string.Empty;
			this._opponentData.mainGlove = null;
			this._opponentData.subGloves = null;
			// -1 is the member index used when nothing is loaded, and topInfo is reset with the
			// same value below.
			this._opponentData.memberIdx = -1L;
			this._opponentData.skills = null;
			this._opponentData.vipInfo = null;
			this._opponentData.armor = null;
			this._opponentData.clanSkills = null;
			this._opponentData.clanSkillSlot = null;
			if (this.topInfo != null)
			{
				this.topInfo.Set(-1L);
			}
		}

		public void Close()
		{
		}

		/// <summary>
		/// In the REPLAY and KNOCKOUT branches bodyType is never assigned, so it keeps whatever
		/// value it held before this call.
		/// </summary>
		public override void InitUserData(MatchType matchType)
		{
			this.InitData();
			switch (matchType)
			{
			case MatchType.REPLAY:
			{
				// REPLAY takes every field from the replay's player profile, resolving gloves, sub
				// gear and armor from it through MatchService.
				MatchUserProfile playerProfile = MonoSingleton<NewReplayManager>.instance.playerProfile;
				this._opponentData.character = GameManager.player;
				this._opponentData.type = OpponentType.Player;
				this._opponentData.name = playerProfile.UserName;
				this._opponentData.url = playerProfile.ProfileImgUrl;
				this._opponentData.country = playerProfile.Country;
				this._opponentData.mainGlove = MatchService.GetMainGlove(playerProfile);
				this._opponentData.subGloves = MatchService.GetSubGearItems(playerProfile);
				this._opponentData.memberIdx = playerProfile.MemberIdx;
				// ConvertAll builds a new list typed as the base skill type, and each element is
				// the same SkillItem object, only upcast.
				this._opponentData.skills = playerProfile.Skills.ConvertAll<BaseSkillItem>((SkillItem skill) => {return skill;});
				this._opponentData.skillPreset = new SkillPreset(playerProfile.SkillSlots, false);
				this._opponentData.clanSkills = playerProfile.ClanSkillList;
				this._opponentData.clanSkillSlot = playerProfile.ClanSkillSlot;
				this._opponentData.picture = null;
				this._opponentData.vipInfo = playerProfile.VipData;
				this._opponentData.armor = MatchService.GetArmorItem(playerProfile);
				this._opponentData.trophy = playerProfile.SCORE;
				if (this.topInfo != null)
				{
					this.topInfo.Set(playerProfile.MemberIdx);
				}
				OpponentActive(true);
				break;
			}
			case MatchType.KNOCKOUT:
			{
				MatchUserProfile playerProfile2 = MonoSingleton<KnockoutManager>.instance.playerProfile;
				// Without a knockout profile the fields keep the values set by InitData and the
				// previews are still rebuilt from them by InitPreview.
				if (playerProfile2 != null)
				{
					this._opponentData.character = GameManager.player;
					this._opponentData.type = OpponentType.Player;
					this._opponentData.name = playerProfile2.UserName;
					this._opponentData.url = playerProfile2.ProfileImgUrl;
					this._opponentData.country = playerProfile2.Country;
					this._opponentData.mainGlove = MatchService.GetMainGlove(playerProfile2);
					this._opponentData.subGloves = MatchService.GetSubGearItems(playerProfile2);
					this._opponentData.memberIdx = playerProfile2.MemberIdx;
					this._opponentData.skills = playerProfile2.Skills.ConvertAll<BaseSkillItem>((SkillItem skill) => {return skill;});
					this._opponentData.skillPreset = new SkillPreset(playerProfile2.SkillSlots, false);
					this._opponentData.clanSkills = playerProfile2.ClanSkillList;
					this._opponentData.clanSkillSlot = playerProfile2.ClanSkillSlot;
					this._opponentData.picture = null;
					this._opponentData.vipInfo = playerProfile2.VipData;
					this._opponentData.armor = MatchService.GetArmorItem(playerProfile2);
					this._opponentData.trophy = playerProfile2.SCORE;
					if (this.topInfo != null)
					{
						this.topInfo.Set(playerProfile2.MemberIdx);
					}
					OpponentActive(true);
				}
				break;
			}
			// Any other match type describes the local player from the live managers rather than
			// from a match profile, and fixes bodyType to Shape_M.
			default:
				this._opponentData.name = MonoSingleton<PCDataManager>.instance.userName;
				this._opponentData.url = MonoSingleton<PCDataManager>.instance.ThumbnailUrl;
				this._opponentData.country = MonoSingleton<PCDataManager>.instance.Country;
				this._opponentData.mainGlove = MonoSingleton<GameItemManager>.instance.GetMainGlove();
				this._opponentData.subGloves = MonoSingleton<GameItemManager>.instance.GetEquipGears();
				this._opponentData.character = GameManager.player;
				this._opponentData.type = OpponentType.Player;
				this._opponentData.bodyType = BodyShapeType.Shape_M;
				this._opponentData.memberIdx = MonoSingleton<PCDataManager>.instance.MEMBER_IDX;
				this._opponentData.skills = MonoSingleton<PCDataManager>.instance.GetEquipSkills();
				this._opponentData.skillPreset = MonoSingleton<PCDataManager>.instance.GetSkillPreset();
				this._opponentData.vipInfo = MonoSingleton<VipManager>.instance.GetCurrentEquip();
				this._opponentData.armor = MonoSingleton<GameItemManager>.instance.GetArmor();
				this._opponentData.trophy = MonoSingleton<PCDataManager>.instance.LeaderScore;
				if (this.topInfo != null)
				{
					this.topInfo.Set(MonoSingleton<PCDataManager>.instance.MEMBER_IDX);
				}
				// Clan skills are set only when present, so without a clan the values cleared by
				// InitData stay.
				if (MonoSingleton<ClanManager>.instance.clanSkillItemList != null)
				{
					this._opponentData.clanSkills = MonoSingleton<ClanManager>.instance.clanSkillItemList;
				}
				if (MonoSingleton<ClanManager>.instance.clanSkillSlotInfo != null)
				{
					this._opponentData.clanSkillSlot = MonoSingleton<ClanManager>.instance.clanSkillSlotInfo;
				}
				break;
			}
			// Runs for every match type, including a knockout with no profile, so the previews
			// always reflect the current record.
			this.InitPreview();
		}

		/// <summary>
		/// base.InitPreview runs first, then each assigned preview receives the same record, and
		/// unassigned previews are skipped.
		/// </summary>
		protected override void InitPreview()
		{
			base.InitPreview();
			if (this.opponentInfo != null)
			{
				this.opponentInfo.Init(this._opponentData);
			}
			if (this.opponentGlove != null)
			{
				this.opponentGlove.Init(this._opponentData);
			}
			if (this.opponentSkill != null)
			{
				this.opponentSkill.Init(this._opponentData);
			}
			if (this.opponentEquip != null)
			{
				this.opponentEquip.Init(this._opponentData);
			}
			this.OpponentActive(true);
		}

		/// <summary>
		/// Only the glove and skill panels are toggled; the info and equip previews are left as
		/// they are.
		/// </summary>
		private void OpponentActive(bool active)
		{
			if (this.opponentGlove != null && this.opponentGlove.gameObject != null)
			{
				this.opponentGlove.gameObject.SetActive(active);
			}
			if (this.opponentSkill != null && this.opponentSkill.gameObject != null)
			{
				this.opponentSkill.gameObject.SetActive(active);
			}
		}

		/// <summary>
		/// Returns the data of the first skill whose type is Stance_Default, or null when no skills
		/// are stored or none matches; for skills [punch, stance A, stance B] it returns stance A's
		/// data.
		/// </summary>
		public SkillItemData GetStance()
		{
			if (this._opponentData.skills == null)
			{
				return null;
			}
			SkillItemData result = null;
			for (int i = 0; i < this._opponentData.skills.Count; i++)
			{
				BaseSkillItem baseSkillItem = this._opponentData.skills[i];
				if (baseSkillItem.data.Skill_Type == SkillType.Stance_Default)
				{
					result = baseSkillItem.data;
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// IsAdvantageType is asked in both directions: if this side's stance beats enemyStance,
		/// ShowStanceAdvantage(true); if the enemy's beats ours, ShowStanceAdvantage(false); if
		/// neither does, or either stance is missing, the marker is hidden. When both directions
		/// report an advantage, the first check wins and true is shown.
		/// </summary>
		public void SetStanceAdvantage(SkillItemData enemyStance)
		{
			if (this.opponentSkill == null)
			{
				return;
			}
			if (enemyStance == null)
			{
				this.opponentSkill.HideStanceAdvantage();
				return;
			}
			SkillItemData stance = this.GetStance();
			if (stance == null)
			{
				this.opponentSkill.HideStanceAdvantage();
			}
			else if (SkillTable.Instance.IsAdvantageType((int)stance.Skill_ID, (int)enemyStance.Skill_ID))
			{
				this.opponentSkill.ShowStanceAdvantage(true);
			}
			else if (SkillTable.Instance.IsAdvantageType((int)enemyStance.Skill_ID, (int)stance.Skill_ID))
			{
				this.opponentSkill.ShowStanceAdvantage(false);
			}
			else
			{
				this.opponentSkill.HideStanceAdvantage();
			}
		}
	}
}
