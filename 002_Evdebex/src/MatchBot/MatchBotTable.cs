/*
 * Loads match bots from XML and validates them against the gear preset, costume set, skill, VIP
 * and item tables, then serves them to matchmaking as opponent profiles. Build fills the instance
 * dictionary and two static lists: SearchBotList, sorted by trophy for binary search, and
 * CostumeItems. Lookups then take one of three paths. They walk outward from the trophy pivot
 * found by FindPivot, pick at random within a configured bot ID range, or fetch a bot by index.
 * Build appends to the static lists and only Release empties them, so Release must run before a
 * rebuild or entries repeat.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Xml.Serialization;
using Evdebex.MatchRound;
using Evdebex.Skill;
using Evdebex.GameItem;
using Evdebex.Common;
using Evdebex.UserData;
using Evdebex.Constants;
using Evdebex.SuperRich;
using Evdebex.DivisionLeague;
using Evdebex.Vip;
using Evdebex.GearPreset;

namespace Evdebex.MatchBot
{
	public class MatchBotTable : Evdebex.Xml.BaseTable<int, MatchBotData, MatchBotContainer, MatchBotTable>
	{
		private object profiledata;

		#region staics
		/// <summary>
		/// Static, so shared by every instance and kept across builds until Release clears it.
		/// </summary>
		private static List<MatchBotCostumeSetData> _costumeItems = new List<MatchBotCostumeSetData>();
		/// <summary>
		/// Scratch list that PickFirstBloodBot refills on each call.
		/// </summary>
		private static List<MatchBotData> randoms = new List<MatchBotData>();

		public static List<MatchBotCostumeSetData> CostumeItems
		{
			get { return _costumeItems; }
		}

		/// <summary>
		/// Bots available to trophy search; sorted ascending by trophy at the end of Build, which
		/// the binary search in FindPivot depends on.
		/// </summary>
		private static List<SearchDivisionPlayer> _SearchBotList = new List<SearchDivisionPlayer>();
		public static List<SearchDivisionPlayer> SearchBotList
		{
			get { return _SearchBotList; }
		}

		#endregion

		#region override functions(build, release)
		protected override bool Build(ref string message, MatchBotContainer container, bool checkValidity)
		{
			foreach (var elem in container.items)
			{
				// Each bot row is checked in order. The first failure appends its reason to
				// message and returns false, and bots accepted before it stay in items and
				// SearchBotList.
				if(!CommonLogicFunc.IsBotData(elem.Botidx))
				{
					message += String.Format("Build Failed : {0}\n", this.XmlFileName);
					message += String.Format("  [Cause: Botidx:{0} is Not Available ID!]\n", elem.Botidx);
					return false;
				}

				// items only holds bots with IsShow set (see the end of this loop), so this
				// duplicate check only sees shown bots.
				if (items.ContainsKey(elem.Botidx))
				{
					message += String.Format("Build Failed : {0}\n", this.XmlFileName);
					message += String.Format("  [Cause: Botidx:{0} is Duplicate!]\n", elem.Botidx);
					return false;
				}

				// GearsPresetTable has to be built first; the main preset supplies the glove that
				// goes into the gear slot below.
				GearsPresetData presetData = GearsPresetTable.instance.Get(elem.GloveMainPresetId);
				if (presetData == null)
				{
					message += String.Format("Build Failed : {0}\n", this.XmlFileName);
					message += String.Format("  [Cause: Botidx:{0} is Main GlovePreset is not exist!! {1}!]\n", elem.Botidx, elem.GloveMainPresetId);
					return false;
				}

				if(elem.subGlovePresets != null)
				{
					for(int i = 0; i < elem.subGlovePresets.Count ; i++)
					{
						if(GearsPresetTable.instance.Get(elem.subGlovePresets[i]) == null)
						{
							message += String.Format("Build Failed : {0}\n", this.XmlFileName);
							message += String.Format("  [Cause: Botidx:{0} is Sub GlovePreset is not exist!! {1}!]\n", elem.Botidx, elem.subGlovePresets[i]);
							return false;
						}
					}
				}

				CostumeSet.CostumeSetInfoExt setData = null;
				// A CostumeSetPresetId of 0 or less means no costume preset, so setData stays null
				// and is passed to InitCostumeSetInfo as null.
				if(0 < elem.CostumeSetPresetId)
				{
					setData = CostumeSet.CostumeSetPresetTable.Instance.Get(elem.CostumeSetPresetId);
					if(setData == null)
					{
						message += String.Format("Build Failed : {0}\n", this.XmlFileName);
						message += String.Format("  [Cause: Botidx:{0} is Main CostumeSetPresetId is not exist!! {1}!]\n", elem.Botidx, elem.CostumeSetPresetId);
						return false;
					}
				}

				if(elem.skills != null)
				{
					foreach (SkillItem item in elem.skills)
					{
						if (!Evdebex.Skill.SkillTable.Instance.Exists(item.Skill_ID))
						{
							message += String.Format("Build Failed : {0}\n", this.XmlFileName);
							message += String.Format("  [Cause: bottable Skill_ID:{0} is not exist!!!]\n", item.Skill_ID);
							return false;
						}
					}	
				}

				elem.InitCostumeSetInfo(setData);
				elem.InitStat();

				#region 글러브 기어 슬롯 초기화
				// The bot's main glove always goes in slot index 2 and is marked as the main slot.
				GearSlotItem gearSlot = null;
				gearSlot = new GearSlotItem()
				{
					SlotIdx = 2,
					GloveSn = presetData.GloveItemID,
					MainSlot = true,
				};
				elem.GearSlot = gearSlot;
				#endregion
				#region 봇에 베테랑 정보 추가.
				// A Vipid of 0 means no VIP and skips the existence check; any other ID must exist
				// in VipTable.
				if(elem.Vipid != 0  && !VipTable.Instance.Exists(elem.Vipid))
				{
					message += String.Format("Build Failed : {0}\n", XmlFileName);
					message += String.Format("  [Cause: bottable elem.Vipid:{0} is not exist!!!]\n", elem.Vipid);
					return false;	
				}
				
				VipInfo vip = null;
				vip = new VipInfo()
				{
					Vip_ID = elem.Vipid,
					is_equipped = true,
					option1_unlock = elem.grade1,
					option2_unlock = elem.grade2,
					option3_unlock = elem.grade3,
					premium_unlock = elem.Premium,
				};
				elem.vip = vip;	
				//거점 보너스 처리부분.
				int lootbonustimes = 0;
				// lootbonustimes counts the unlocked flags, from 0 to 4; for example, grade1 and
				// Premium set gives 2.
				if (vip.option1_unlock)
					++lootbonustimes;
				if (vip.option2_unlock)
					++lootbonustimes;
				if (vip.option3_unlock)
					++lootbonustimes;
				if (vip.premium_unlock)
					++lootbonustimes;
				// Gear items whose brand type matches the VIP's brand get that count as their
				// BrandLevel; the others keep theirs.
				VipData vipInfo = VipTable.Instance[elem.vip.Vip_ID];
				if (vipInfo != null)
				{
					foreach (var x in elem.gearitemlist)
					{
						if ((GameItemTable.Instance.GetItemData(x.id) as GearItemData).brandtype == vipInfo.brandtype)
						{
							x.BrandLevel = (byte)lootbonustimes;
						}
					}
				}
				#endregion
				#region 리더보드 점수에 따른 검색가능한 리스트에 등록
				// Only shown bots are searchable and stored. A hidden bot passes validation but is
				// not kept, so lookups by its index find nothing.
				if (elem.IsShow)
				{
					SearchBotList.Add(new SearchDivisionPlayer(elem._leaderScore, elem.Botidx));
					items.Add(elem.Botidx, elem);
				}
				#endregion

			}
			// trophy 기준으로 오름차순 정렬.
			SearchBotList.Sort((SearchDivisionPlayer o1, SearchDivisionPlayer o2) =>
				{
					// Sorts ascending by trophy, the same order TrophyBinarySearchComparer uses,
					// which BinarySearch in FindPivot requires.
					return o1.trophy.CompareTo(o2.trophy);
				});

			// Costume sets are checked after all bots; every positive item ID in a set must exist
			// in GameItemTable or the build fails.
			foreach (var costumeItem in container.costumeItems)
			{
				foreach (var id in costumeItem.Items)
				{
					if (GameItemTable.Instance.GetItemData(id) == null)
					{
						message += String.Format("Build Failed : {0}\n", this.XmlFileName);
						message += String.Format("  [Cause: CostumeSetIdx:{0} itemId:{1} is not exists GameItemTable!]\n", costumeItem.CostumeSetIdx, id);
						return false;
					}
				}
	
				_costumeItems.Add(costumeItem);
			}

			message += String.Format("Build Success : {0}, {1} items\n", this.XmlFileName, items.Count);
			return true;
		}

		/// <summary>
		/// Empties the dictionary and all three static lists so the next Build starts fresh.
		/// </summary>
		public override void Release()
		{
			items.Clear();
			randoms.Clear();

			if (_costumeItems != null)
				_costumeItems.Clear();
			if (_SearchBotList != null)
			{
				_SearchBotList.Clear();
			}
		}
		#endregion

		#region 유저 테이블.

		#region 점수 정렬 Comparer
		/// <summary>
		/// Compares by trophy only, matching the sort in Build, so BinarySearch sees a consistent
		/// order.
		/// </summary>
		private class TrophyBinarySearchComparer : IComparer<SearchDivisionPlayer>
		{
			public int Compare(SearchDivisionPlayer x, SearchDivisionPlayer y)
			{
				return x.trophy.CompareTo(y.trophy);
			}
		}

		private static TrophyBinarySearchComparer trophyComparer = new TrophyBinarySearchComparer();
		#endregion
		
		/// <summary>
		/// 기본 봇 찾는데 사용하는 함수.
		/// </summary>
		private int FindPivot(int ntrophy)
		{
			// A probe entry with member index 0; only its trophy matters to the comparer.
			SearchDivisionPlayer sd = new SearchDivisionPlayer(ntrophy,0);
			int pivot = SearchBotList.BinarySearch(sd, trophyComparer);
			// A negative result is the complement of the first index with a larger trophy, and
			// ~pivot-1 moves to the entry just below it. With trophies [100, 200, 300]: 250 gives
			// ~2, so pivot 1 (200); 50 gives ~0, so -1; 400 gives ~3, so 2.
			if (pivot < 0)
				pivot = ~pivot-1;
			// Clamps to the list bounds, so -1 becomes 0, and an empty list also yields 0. When
			// trophies are equal, BinarySearch may return any one of them.
			pivot = Math.Max(0, Math.Min(pivot,SearchBotList.Count-1));
			return pivot;
		}

		/// <summary>
		/// Adds bots near ntrophy to userlist until it holds MinSearchMember + MinSearchBot
		/// entries, counting entries already in the list.
		/// </summary>
		public void PickBotData(int ntrophy, ref List<SearchUserProfile> userlist,long playedEnemyMemberIdx = 0)
		{
			int i = 0;
			int size = (int)ConstantTable.Items[ConstantsType.MinSearchMember] + (int)ConstantTable.Items[ConstantsType.MinSearchBot];
			try
			{
				int m_pivotIndex = FindPivot(ntrophy);
				int up = m_pivotIndex;
				int down = m_pivotIndex;

				// Walks outward from the pivot, one step below and one step above per pass. up and
				// down move before they are read, so the pivot bot itself is never added. With
				// pivot 2 in five bots, pass 1 adds 1 and 3, pass 2 adds 0 and 4, and the loop
				// stops early once userlist is full.
				for (i = 0; i < SearchBotList.Count; ++i)
				{
					if (0 < up)
					{
						up--;
						// The bot the player last faced is skipped but still uses up its step.
						if (userlist.Count < size && SearchBotList[up].member_idx != playedEnemyMemberIdx)
						{
							SearchUserProfile p = new SearchUserProfile();
							p.MemberIdx = SearchBotList[up].member_idx;
							p.Trophy = SearchBotList[up].trophy;
							userlist.Add(p);
						}
					}

					if (SearchBotList.Count - 1 > down)
					{
						down++;
						if (userlist.Count < size&& SearchBotList[down].member_idx != playedEnemyMemberIdx)
						{
							SearchUserProfile p = new SearchUserProfile();
							p.MemberIdx = SearchBotList[down].member_idx;
							p.Trophy = SearchBotList[down].trophy;
							userlist.Add(p);
						}
					}
					if (userlist.Count >= size)
						break;
				}
			}
			catch
			{
				throw new Exception(String.Format("Pick Bot Data Exception\n Index : {0}\n botListCount : {1}", i, randoms.Count));
			}
		}

		/// <summary>
		/// 스텟 기준으로 봇을 뽑아준다. <br />
		/// MinStat, MaxStat 값이 같다면 해당 스텟값을 가진 봇을 가져온다. <br />
		/// MinStat, MaxStat 값이 다르다면 구간내 스텟을 가진봇을 가져온다. <br />
		/// </summary>
		/// <param name="minStat"></param>
		/// <param name="maxStat"></param>
		public List<int> GetBotIndexListByStat(int minStat, int maxStat)
		{
			// Only the bot's own stat total is compared, inclusive at both ends; equipped gear is
			// not added, unlike GetTotalStatLevel(botIdx).
			List<int> list = new List<int>();

			foreach (KeyValuePair<int, MatchBotData> item in items)
			{
				MatchBotData data = item.Value;
				if (!data.IsShow)
					continue;

				int totalStat = data.Stats.GetTotalStatLevel(); 

				if (minStat <= totalStat && totalStat <= maxStat)
				{
					list.Add((int)data.Botidx);
				}
			}
			return list;
		}

		/// <summary>
		/// 현재 점수를 바탕으로 가까운 봇을 생성한다
		/// </summary>
		/// <param name="nLeaderScore"></param>
		/// <returns></returns>
		public MatchUserProfile PickBotData(int nLeaderScore)
		{
			// Returns the single bot at the pivot. That is the closest bot with a trophy at or
			// below nLeaderScore when one exists, otherwise the lowest bot.
			int m_pivotIndex = FindPivot(nLeaderScore);
			if (SearchBotList[m_pivotIndex] == null)
				return null;
			MatchBotData data = items[(int)(SearchBotList[m_pivotIndex].member_idx)];
			if (data == null)
				return null;
			#region SuperRich
			SuperRichSlot superRichSlot = new SuperRichSlot();
			superRichSlot.equipped_house_item_id = data.SuperRich_House;
			superRichSlot.equipped_vehicle_item_id = data.SuperRich_Vehicle;
			superRichSlot.equipped_staff_item_id = data.SuperRich_Staff;
			#endregion

			MatchUserProfile m_HeroProfile = new MatchUserProfile()
			{
				UserName = data.Name,
				UserLevel = (short)data.Level,
				Country = data.NationailityType,
				ProfileImgUrl = data.ThumbnailURL,
				AcquirableLeaderScore = 0,//보상을 0으로 배정.
				Costumes = data.costumes,
				GearItems = data.equippedSubGears,
				VipData = data.vip,
				Skills = data.skills,
				SkillSlots = new List<SkillSlotItem>(),
				StatData = data.Stats,
				MemberIdx = data.Botidx,
				GearSlot = data.GearSlot,
				IntroMsg = data.ProfileData_Message,
				LootableGolds = 0,//봇의 경우 강탈이 없음.
				ClanSkillList = data.clanSkills,
				ClanSkillSlot = new Clan.ClanSkillSlotItem(),
				SCORE = data._leaderScore,
				SuperrichSlot = superRichSlot
			};
			return m_HeroProfile;

		}

		/// <summary>
		/// 첫승자원전 로직 처리. <br />
		/// 설정된 최소-최대 봇 ID 사이에서 BOT 데이타를 무작위로 고른다
		/// </summary>
		/// <returns></returns>
		public MatchUserProfile PickFirstBloodBot(int nLeaderScore, ref List<SearchUserProfile> userlist)
		{
			// Bot IDs between the two constants, inclusive, are eligible; the doubles are
			// truncated to int.
			double minBotId = ConstantTable.Items[ConstantsType.OnlineMatchWinningExpMinBotId];
			double maxBotId = ConstantTable.Items[ConstantsType.OnlineMatchWinningExpMaxBotId];

			int nMinBotId = (int)minBotId;
			int nMaxBotId = (int)maxBotId;

			randoms.Clear();

			foreach (var item in items)
			{
				MatchBotData data = item.Value;
				// Hidden bots and IDs outside the range are skipped.
				if (!data.IsShow || data.Botidx < nMinBotId || data.Botidx > nMaxBotId)
					continue;
				randoms.Add(data);

				SearchUserProfile p = new SearchUserProfile();
				p.MemberIdx = data.Botidx;
				p.Trophy = data._leaderScore;
				// userlist receives only the first eligible bot, and only if it was empty on
				// entry.
				if (userlist.Count == 0)
				{
					userlist.Add(p);
				}
			}

			Random r = GameItemRandomChoice.randomSeed;
			// The upper bound of Next is exclusive, so every index in randoms can be picked.
			int nIndex = r.Next(0, randoms.Count);
			MatchBotData pickBotData = randoms[nIndex];

			double maxGameResultScore = ConstantTable.Items[ConstantsType.MaxGameResultScore];
			#region SuperRich
			SuperRichSlot superRichSlot = new SuperRichSlot();
			superRichSlot.equipped_house_item_id = pickBotData.SuperRich_House;
			superRichSlot.equipped_vehicle_item_id = pickBotData.SuperRich_Vehicle;
			superRichSlot.equipped_staff_item_id = pickBotData.SuperRich_Staff;
			#endregion
			// Unlike PickBotData(int), this profile computes the reward and the stealable gold,
			// taking the player's level as 1 for the gold.
			MatchUserProfile m_HeroProfile = new MatchUserProfile()
			{
				UserName = pickBotData.Name,
				UserLevel = (short)pickBotData.Level,
				Country = pickBotData.NationailityType,
				ProfileImgUrl = pickBotData.ThumbnailURL,
				AcquirableLeaderScore = (int)CommonLogicFunc.CalcPCWinLeaderScore_old(nLeaderScore, pickBotData._leaderScore, TierTable.Instance.GetTierWinBoost(nLeaderScore), eModeType.CHALLENGE_MODE),
				Costumes = pickBotData.costumes,
				GearSlot = pickBotData.GearSlot,
				GearItems = pickBotData.equippedSubGears,
				VipData = pickBotData.vip,
				Skills = pickBotData.skills,
				SkillSlots = new List<SkillSlotItem>(),
				StatData = pickBotData.Stats,
				MemberIdx = pickBotData.Botidx,
				IntroMsg = pickBotData.ProfileData_Message,
				LootableGolds = CommonLogicFunc.CalcPcStealableGold(1, pickBotData.GoldMax, pickBotData.Level),
				SCORE = pickBotData._leaderScore,
				SuperrichSlot = superRichSlot
			};
			return m_HeroProfile;

		}

		public MatchUserProfile GetBotProfile(int BotIdx, int pcLevel, int pcLeaderScore, int pcTotalStat = 0, int winningStreak = 0)
		{
			// An unknown or hidden bot index returns null instead of throwing.
			if (items == null || !items.ContainsKey(BotIdx))
			{
				return null;
			}			
			
			MatchBotData data = items[BotIdx];
			#region SuperRich
			SuperRichSlot superRichSlot = new SuperRichSlot();
			superRichSlot.equipped_house_item_id = data.SuperRich_House;
			superRichSlot.equipped_vehicle_item_id = data.SuperRich_Vehicle;
			superRichSlot.equipped_staff_item_id = data.SuperRich_Staff;
			#endregion


			// The reward uses the player's leader score against the bot's, with the tier win boost
			// for the player's score. Stealable gold uses the real pcLevel.
			MatchUserProfile m_HeroProfile = new MatchUserProfile()
			{
				UserName = data.Name,
				UserLevel = (short)data.Level,
				Country = data.NationailityType,
				ProfileImgUrl = data.ThumbnailURL,
				AcquirableLeaderScore = (int)CommonLogicFunc.CalcPCWinLeaderScore_old(pcLeaderScore, data._leaderScore, TierTable.Instance.GetTierWinBoost(pcLeaderScore), eModeType.CHALLENGE_MODE),
				Costumes = data.costumes,
				GearItems = data.equippedSubGears,
				VipData = data.vip,
			Skills = data.skills,
			SkillSlots = new List<SkillSlotItem>(),
			StatData = data.Stats,
			MemberIdx = data.Botidx,
			GearSlot = data.GearSlot,
			IntroMsg = data.ProfileData_Message,
			LootableGolds = CommonLogicFunc.CalcPcStealableGold(pcLevel, data.GoldMax, data.Level),
			ClanSkillList = data.clanSkills,
			ClanSkillSlot = new Clan.ClanSkillSlotItem(),
			SCORE = data._leaderScore,
			SuperrichSlot = superRichSlot
		};
			return m_HeroProfile;
		}


		public void GetBotProfileData(int BotIdx, out UserProfileData pickedData)
		{
			pickedData = new UserProfileData();

			// Unlike GetBotProfile, a missing bot throws here, and pickedData has already been
			// replaced with an empty object before the throw.
			if (items == null)
			{
				throw new Exception("GetBotProfileData Items == null");
			}

			if (!items.ContainsKey(BotIdx))
			{
				throw new Exception("GetBotProfileData not found bot data : " + BotIdx);
			}

			MatchBotData data = items[BotIdx];

			// Bots carry no experience, so exp is fixed at 0 below.
			pickedData.userprofiledata = new MatchProfileData();

			//nickname
			pickedData.userprofiledata.userName = data.Name;
			//level
			pickedData.userprofiledata.level = (short)data.Level;
			//exp
			pickedData.userprofiledata.exp = 0;
			//country
			pickedData.userprofiledata.Country = data.NationailityType;
			//user memo
			pickedData.userprofiledata.userMemo = data.ProfileData_Message;
			//division
			pickedData.userprofiledata.Division = data._divisionGrade;
			//division score
			pickedData.userprofiledata.DivisionScore = data._leaderScore;	

			// vip (Used for stat calculation)
			// gear, sub gear (Used for Stat Calc)
			// costume (Used for stat calculation)
			// stat (Used for stat calculation)
			pickedData.userVip = data.viplist;
			pickedData.gloves = data.gearitemlist;
			pickedData.gearSlot = data.gearSlotlist;
			pickedData.costumeList = data.costumes;
			pickedData.statList = data.statList;
			pickedData.skillSlotItemList = data.skillslotlist;
			pickedData.skillItemList = data.skills;
		}

		/// <summary>
		/// 봇의 모든 스텟을 합한 값과 장착한 기어를 합산한 값을 구해준다
		/// </summary>
		/// <param name="botIdx"></param>
		/// <returns></returns>
		public int GetTotalStatLevel(int botIdx)
		{
			// Returns 0 for an unknown index; otherwise base stats plus the glove stat from the
			// main glove and sub gears.
			if (!items.ContainsKey(botIdx))
				return 0;
			return items[botIdx].Stats.GetTotalStatLevel() + CommonLogicFunc.GetTotalGloveStat(items[botIdx].equippedGlove, items[botIdx].equippedSubGears);
			
		}
		#endregion
	}
}
