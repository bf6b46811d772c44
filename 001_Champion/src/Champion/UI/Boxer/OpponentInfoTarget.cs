/*
 * Builds the opponent preview for a match from a source chosen by match type: the selected NPC for
 * arcade exhibition and bot matches, the replay manager's enemy profile for replays, the knockout
 * manager's picked profile for knockout away matches, and GameManager's searched data otherwise.
 * InitUserData fills the inherited _opponentData, shows or hides the panels, then InitPreview
 * hands the same data to the info, glove, skill and equip panels. UpdateUI follows the matchmaking
 * search; only at SearchEnd with searched data present does it refill the data, re-run InitPreview
 * and show the opponent's reply in the intro bubble.
 */
using MatchRound = Evdebex.MatchRound;
using Evdebex;
using Evdebex.MatchBot;
using Evdebex.Skill;
using Evdebex.StringTable;
using Evdebex.Vip;
using Evdebex.Xml;
using UnityEngine;
namespace Champion.UI.Boxer {
	public class OpponentInfoTarget : UIBoxerInfoBase
	{
		[SerializeField] private OpponentPreviewInfo	opponentInfo	= null;
		[SerializeField] private OpponentPreviewGlove	opponentGlove	= null;
		[SerializeField] private OpponentPreviewSkill	opponentSkill	= null;
		[SerializeField] private OpponentPreviewEquip	opponentEquip	= null;

		[SerializeField] private UILabel introMessage	= null;
		[SerializeField] private UISprite introMessageBubble = null;

		[SerializeField] private UILeagueTopInfo	topInfo			= null;

		/// <summary>
		/// Clears the fields the panels read so they render empty; memberIdx -1 is what
		/// OpponentPreviewInfo treats as no profile to open, and topInfo gets -1L to match.
		/// character, type, picture, trophy and clanSkillSlot are left as they were.
		/// </summary>
		private void InitData()
		{
			_opponentData.name			= string.Empty;
			_opponentData.url			= string.Empty;
			_opponentData.country		= string.Empty;
			_opponentData.mainGlove		= null;
			_opponentData.subGloves		= null;
			_opponentData.memberIdx		= -1;
			_opponentData.skills = null;
			_opponentData.skillPreset = null;
			_opponentData.clanSkills = null;
			_opponentData.vipInfo = null;
			_opponentData.armor = null;

			if (topInfo != null)
			{
				topInfo.Set(-1L);
			}
		}

		public void Close()
		{
		}

		public override void InitUserData(MatchRound.MatchType matchType)
		{
			// Set before the switch so every branch, including the one that calls InitData, keeps
			// the enemy character and the Target type; OpponentPreviewGlove reads
			// character.skillSystem when no mega punch skill is in the list.
			_opponentData.character = GameManager.enemy;
			_opponentData.type = OpponentType.Target;

			// Stays false for the Taddy exhibition and for a knockout match with no picked
			// profile, so OpponentActive hides the info, skill and sponsor objects and the intro
			// bubble.
			bool bActive = false;
			switch (matchType)
			{
				case MatchRound.MatchType.ARCADE_EXHIBITION_MATCH:
				case MatchRound.MatchType.BOT:
				{
					// 연습모드 상대정보.
					NpcCharacterData npcCharacterData	= MonoSingleton<Npc>.instance.selected;
					// NPC data has no profile URL, so OpponentPreviewInfo falls back to picture,
					// which is null here; clan skills, armor and trophy are not assigned in this
					// branch and keep whatever _opponentData already held.
					_opponentData.name				= npcCharacterData.name;
					_opponentData.url				= string.Empty;
					_opponentData.country			= npcCharacterData.Country;
					_opponentData.mainGlove			= npcCharacterData.outfitGear;
					_opponentData.subGloves			= npcCharacterData.equippedGears;
					_opponentData.memberIdx			= npcCharacterData.memberIdx;
					_opponentData.skills			= npcCharacterData.skills;
					_opponentData.skillPreset		= npcCharacterData.skillPreset;
					_opponentData.picture			= null;
					_opponentData.vipInfo = npcCharacterData.vipInfo;

					bActive = true;
					if (topInfo != null)
					{
						topInfo.Set(npcCharacterData.memberIdx);
					}
					break;
				}
				case MatchRound.MatchType.TADDY_EXHIBITION_MATCH:
				{
					InitData();
					break;
				}
				case MatchRound.MatchType.REPLAY_PVP_MATCH:
				{
					// 리플레이 상대정보.
					MatchUserProfile enemyProfile	= MonoSingleton<NewReplayManager>.instance.enemyProfile;
					_opponentData.name				= enemyProfile.UserName;
					_opponentData.url				= enemyProfile.ProfileImgUrl;
					_opponentData.country			= enemyProfile.Country;
					_opponentData.mainGlove			= MatchService.GetMainGlove(enemyProfile);
					_opponentData.subGloves			= MatchService.GetSubGearItems(enemyProfile);
					_opponentData.memberIdx			= enemyProfile.MemberIdx;
					// Profile skills are converted to a BaseSkillItem list so GetStance and the
					// panels read one type; the preset is rebuilt from the profile's skill slots.
					_opponentData.skills			= enemyProfile.Skills.ConvertAll(skill => (BaseSkillItem)skill);
					_opponentData.skillPreset		= new Champion.Skill.SkillPreset(enemyProfile.SkillSlots, true);
					_opponentData.clanSkills		= enemyProfile.ClanSkillList;
					_opponentData.clanSkillSlot		= enemyProfile.ClanSkillSlot;
					_opponentData.picture			= null;
					_opponentData.vipInfo = enemyProfile.VipData;
					_opponentData.armor = MatchService.GetArmorItem(enemyProfile);
					_opponentData.trophy = enemyProfile.SCORE;
					if (topInfo != null)
					{
						topInfo.Set(enemyProfile.MemberIdx);
					}

					bActive = true;
					break;
				}
				case MatchRound.MatchType.KNOCKOUT_AWAY_MATCH:
				{
					MatchUserProfile enemyProfile = MonoSingleton<KnockoutManager>.instance.pickedNpcData;
					if (enemyProfile == null) break;

					_opponentData.name = enemyProfile.UserName;
					_opponentData.url = enemyProfile.ProfileImgUrl;
					_opponentData.country = enemyProfile.Country;
					_opponentData.mainGlove = MatchService.GetMainGlove(enemyProfile);
					_opponentData.subGloves = MatchService.GetSubGearItems(enemyProfile);
					_opponentData.memberIdx = enemyProfile.MemberIdx;
					_opponentData.skills = enemyProfile.Skills.ConvertAll(skill => (BaseSkillItem)skill);
					_opponentData.skillPreset = new Champion.Skill.SkillPreset(enemyProfile.SkillSlots, true);
					_opponentData.clanSkills = enemyProfile.ClanSkillList;
					_opponentData.clanSkillSlot = enemyProfile.ClanSkillSlot;
					_opponentData.picture = null;
					_opponentData.vipInfo = enemyProfile.VipData;
					_opponentData.armor = MatchService.GetArmorItem(enemyProfile);
					_opponentData.trophy = enemyProfile.SCORE;
					if (topInfo != null)
					{
						topInfo.Set(enemyProfile.MemberIdx);
					}

					bActive = true;
					break;
				}
				default:
				{
					// 대전모드 상대정보.
					PcCharacterData searchedData	= MonoSingleton<GameManager>.instance.searchedData;
					_opponentData.name				= searchedData.name;
					_opponentData.url				= searchedData.Thumbnail_Url;
					_opponentData.country			= searchedData.Country;
					_opponentData.mainGlove			= searchedData.equipGearItem;
					_opponentData.subGloves			= searchedData.subGearItems;
					_opponentData.skills			= searchedData.skills;
					_opponentData.skillPreset		= searchedData.skillPreset;
					_opponentData.clanSkills		= searchedData.clanSkillList;
					_opponentData.clanSkillSlot		= searchedData.clanSkillSlot;
					_opponentData.memberIdx			= searchedData.memberIdx;
					_opponentData.picture			= null;
					_opponentData.trophy			= searchedData.LeaderScore;
					_opponentData.vipInfo = searchedData.vipInfo;
					_opponentData.armor = searchedData.armorItem;
					bActive = true;
					if (topInfo != null)
					{
						topInfo.Set(searchedData.memberIdx);
					}
					break;
				}
			}

			// Visibility is set before InitPreview, so every panel is still initialised with the
			// current data even when hidden.
			OpponentActive(bActive);
			InitPreview();
		}

		/// <summary>
		/// Calls the base preview first, then passes the same data to each assigned child panel; a
		/// panel left unassigned in the inspector is skipped.
		/// </summary>
		protected override void InitPreview()
		{
			base.InitPreview();

			if (opponentInfo != null)
			{
				opponentInfo.Init(_opponentData);
			}

			if (opponentGlove != null)
			{
				opponentGlove.Init(_opponentData);
			}

			if (opponentSkill != null)
			{
				opponentSkill.Init(_opponentData);
			}

			if (opponentEquip != null)
			{
				opponentEquip.Init(_opponentData);
			}
		}

		/// <summary>
		/// Declared with new, so it hides the base UpdateUI and runs only when called through an
		/// OpponentInfoTarget reference. Any state other than SearchEnd hides the panels and
		/// returns.
		/// </summary>
		public new void UpdateUI(OpponentSearchState searchState)
		{
			OpponentActive(searchState == OpponentSearchState.SearchEnd);
			if (searchState != OpponentSearchState.SearchEnd) return;
			// At SearchEnd without searched data the panels are shown but keep their previous
			// contents, and only the bubble is hidden.
			if (MonoSingleton<GameManager>.instance.searchedData == null)
			{
				// 대기중 유저에게서 찾은 경우
				ResetIntroMessage();
				return;
			}
			// 세팅완료된 상대가 입장한 경우

			// 대전모드 상대정보.
			PcCharacterData searchedData	= MonoSingleton<GameManager>.instance.searchedData;
			_opponentData.name				= searchedData.name;
			_opponentData.url				= searchedData.Thumbnail_Url;
			_opponentData.country			= searchedData.Country;
			_opponentData.mainGlove			= searchedData.equipGearItem;
			_opponentData.subGloves			= searchedData.subGearItems;
			_opponentData.skills			= searchedData.skills;
			_opponentData.skillPreset		= searchedData.skillPreset;
			_opponentData.clanSkills		= searchedData.clanSkillList;
			_opponentData.clanSkillSlot		= searchedData.clanSkillSlot;
			_opponentData.memberIdx			= searchedData.memberIdx;
			_opponentData.vipInfo			= searchedData.vipInfo;
			_opponentData.armor				= searchedData.armorItem;
			_opponentData.trophy			= searchedData.LeaderScore;
			_opponentData.picture			= null;

			if (topInfo != null)
			{
				topInfo.Set(searchedData.memberIdx);
			}

			InitPreview();

			// The reply is shown only after the panels are refreshed; SetIntroMessage also turns
			// the bubble on and restores its alpha.
			SetIntroMessage(searchedData.Reply);
		}

		/// <summary>
		/// Toggles only the skill panel, the info panel and the inherited sponsor; the glove and
		/// equip panels stay as they are. Hiding also hides the intro bubble.
		/// </summary>
		private void OpponentActive(bool active)
		{
			if (opponentSkill != null && opponentSkill.gameObject != null)
			{
				opponentSkill.gameObject.SetActive(active);
			}

			if (opponentInfo != null && opponentInfo.gameObject != null)
			{
				opponentInfo.gameObject.SetActive(active);
			}

			if (sponsor != null)
			{
				sponsor.gameObject.SetActive(active);
			}

			if (active == false) ResetIntroMessage();
		}

		/// <summary>
		/// Returns the data of the first skill whose type is STANCE, or null when the list is null
		/// or holds none; this is the stance SetStanceAdvantage compares.
		/// </summary>
		public SkillItemData GetStance()
		{
			if (_opponentData.skills == null) return null;

			SkillItemData stanceSkill = null;
			for (int i = 0; i < _opponentData.skills.Count; ++i)
			{
				BaseSkillItem skill = _opponentData.skills[i];
				if (skill.data.Skill_Type != SkillType.STANCE) continue;

				stanceSkill = skill.data;
				break;
			}
			return stanceSkill;
		}

		/// <summary>
		/// Shows the mark with true when IsAdvantageType holds with this opponent's stance first,
		/// with false when it holds with the given stance first, and hides it when neither holds or
		/// either stance is missing; if both held, the first check wins.
		/// </summary>
		public void SetStanceAdvantage(SkillItemData enemyStance)
		{
			if (opponentSkill == null) return;

			if (enemyStance == null)
			{
				opponentSkill.HideStanceAdvantage();
				return;
			}

			var stance	= GetStance();
			if (stance == null)
			{
				opponentSkill.HideStanceAdvantage();
				return;
			}

			if (BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.IsAdvantageType(stance.Skill_ID, enemyStance.Skill_ID))
			{
				opponentSkill.ShowStanceAdvantage(true);
			}
			else if (BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.IsAdvantageType(enemyStance.Skill_ID, stance.Skill_ID))
			{
				opponentSkill.ShowStanceAdvantage(false);
			}
			else
			{
				opponentSkill.HideStanceAdvantage();
			}
		}

		private void ResetIntroMessage()
		{
			if (introMessageBubble == null) return;
			introMessageBubble.gameObject.SetActive(false);
		}

		private void SetIntroMessage(string message)
		{
			if (introMessage != null) introMessage.text = message;
			if (introMessageBubble != null)
			{
				introMessageBubble.gameObject.SetActive(true);

				// alpha가 남아있는 경우 초기화.
				var color = introMessageBubble.color;
				introMessageBubble.color = new Color(color.r, color.g, color.b, 1f);
			}
		}
	}
}
