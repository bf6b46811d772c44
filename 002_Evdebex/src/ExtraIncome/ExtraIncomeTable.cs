/*
 * Loads a level-banded extra income table from XML. Build joins each section to its weighted
 * reward entries by ItemID and sorts each section's entries by ascending weight. GetExtraIncome
 * finds the first section whose level range covers a user level. It returns a copy of that section
 * with every reward value scaled by the gold rate from GameCustomTable. PickReward then draws one
 * entry at random, with a chance that follows its weight.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Xml.Serialization;
using Evdebex.Xml;
using TelteRex.LitJson;
using Evdebex.GameCustomData;
using Evdebex.Rewards;

namespace Evdebex.ExtraIncome
{
	[XmlRoot("ExtraIncomeTable")]
	[XmlOption(UsingFlags.Client | UsingFlags.Server)]
	public class ExtraIncomeContainer
	{
		[XmlArray("Sections")]
		[XmlArrayItem("Section", typeof(ExtraIncomeLevelData))]
		public List<ExtraIncomeLevelData> LevelItems;

		[XmlArray("Jobs")]
		[XmlArrayItem("Jab", typeof(ExtraIncomePriceData))]
		public List<ExtraIncomePriceData> PriceItems;
	}

	public class ExtraIncomeLevelData
	{
		/// <summary>
		/// Cached sum of PriceData weights, where zero means not yet computed. A section whose
		/// weights sum to zero is summed again on every read.
		/// </summary>
		private int totalRewardWeight = 0;
		/// <summary>
		/// *아이템의 레벨을 구간별로 구분해서 사용
		/// </summary>
		[XmlAttribute("ExtraIncomeID")]
		public int ItemID { get; set; }
		/// <summary>
		/// *최소 레벨
		/// </summary>
		[XmlAttribute("MinLV")]
		public int MinLv { get; set; }

		/// <summary>
		/// *최대 레벨
		/// </summary>
		[XmlAttribute("MaxLV")]
		public int MaxLv { get; set; }

		/// <summary>
		/// *보상 주기(초단위)
		/// </summary>
		[XmlAttribute("RewardPeriod")]
		public int RewardPeriod { get; set; }

		private int TotalRewardWeight
		{
			get
			{
				// The sum is taken the first time PriceData is non-null. Entries added to
				// PriceData after that are not included in the cached total.
				if(totalRewardWeight == 0 && PriceData != null)
				{
					foreach(var rewardEntry in PriceData)
					{
						totalRewardWeight += rewardEntry.RewardWeight;
					}
				}
				return totalRewardWeight;
			}
		}
		[XmlIgnore]
		public List<ExtraIncomePriceData> PriceData {get; set;}

		/// <summary>
		/// Draws a number from 1 to the total and subtracts each weight in list order until the
		/// remainder is zero or less. For example, with weights 1, 3 and 6 (total 10), a draw of 4
		/// leaves 3 after the first entry and 0 after the second, so the weight-3 entry is
		/// returned. Each entry's chance is its weight divided by the total.
		/// </summary>
		public ExtraIncomePriceData PickReward()
		{
			System.Random randomWeight = GameItem.GameItemRandomChoice.randomSeed;
			// The upper bound of Next is exclusive, so adding 1 makes the total itself a possible
			// draw.
			int randomNumber = randomWeight.Next(1, TotalRewardWeight + 1);
			foreach(ExtraIncomePriceData priceData in PriceData)
			{
				randomNumber = randomNumber - priceData.RewardWeight;
				if(randomNumber <= 0)
				{
					return priceData;
				}
			}
			//패치시 테이블에 잘못입력됐을 경우.
			return null;
		}
	}

	public class ExtraIncomePriceData
	{
		/// <summary>
		/// *거래종목 고유 ID
		/// </summary>
		[XmlAttribute("ExtraIncomeID")][JsonAttrib(Name = "ITEM_ID")]
		public int ItemID { get; set; }

		/// <summary>
		/// *총 가치 대비 상대적인 가치
		/// </summary>
		[XmlAttribute("RewardWeight")]
		public int RewardWeight { get; set; }

		/// <summary>
		/// *보상 아이템 정보
		/// </summary>
		[XmlAttribute("RewardID")][JsonAttrib(Name = "REWARD_ID")]
		public int RewardID { get; set; }

		/// <summary>
		/// *보상 타입(GOLD, MWDOLLAR, CASH등)
		/// </summary>
		[XmlAttribute("RewardType")][JsonAttrib(Name = "REWARD_TYPE")]
		public string RewardType { get; set; }

		/// <summary>
		/// *보상 타입에 따른 가치
		/// 알바의 경우 계산식($(1level레이블의 보상밸류)*($(1level레이블의 순 골드 환급 비율), (0.0~1.0))+($(현재시세상대가치:CashTable의 1단계표 읽기)/($(8level레이블 보상밸류)))*$(현재시세상대가치:CashTable의 4단계의 알바연봉보상))
		/// </summary>
		[XmlAttribute("RewardValue")][JsonAttrib(Name = "REWARD_GOLD")]
		public int RewardValue { get; set; }

		/// <summary>
		/// *보상 아이템 이름
		/// </summary>
		[XmlAttribute("StringID")][JsonAttrib(Name = "STRING_ID")]
		public string StringID { get; set; }
		
		/// <summary>
		/// Built on first read from RewardID, RewardType and RewardValue, then reused. Later
		/// changes to those properties do not reach the cached RewardItem.
		/// </summary>
		RewardItem _reward = null;
		//약지급 형태로 Reward를 사용하기 위하여 사용.
		public RewardItem Reward
		{
			get
			{
				if(_reward == null)
				{	
					_reward = new RewardItem()
					{
						ID = RewardID,
						TYPE = RewardType,
						VALUE = RewardValue
					};
				}
				return _reward;
			}
		}
	}

	/// <summary>
	/// Job XML에서 종목별 일반(가격 높음), 레어(가격 낮음) 보상을 부여.
	/// </summary>
	public class ExtraIncomeTable : BaseTable<int, ExtraIncomeLevelData, ExtraIncomeContainer, ExtraIncomeTable>
	{
		/// <summary>
		/// LevelItems와 ProceItems를 ItemID로 연결
		/// </summary>
		/// <param name="message"></param>
		/// <param name="container"></param>
		/// <param name="checkValidity"></param>
		/// <returns></returns>
		protected override bool Build(ref string message, ExtraIncomeContainer container, bool checkValidity)
		{
			List<ExtraIncomeLevelData> levelItems = container.LevelItems;
			for (int i = 0; i < levelItems.Count; ++i)
			{
				// When a section ItemID repeats, the first section is kept and later ones are
				// dropped without a message.
				if (!items.ContainsKey(levelItems[i].ItemID))
				{
					items.Add(levelItems[i].ItemID, levelItems[i]);
				}
			}

			foreach (ExtraIncomePriceData priceItem in container.PriceItems)
			{
				// Every price entry must name an ItemID that exists among the sections, because
				// the dictionary indexer throws for an unknown key.
				if(items[priceItem.ItemID].PriceData == null)
				{ 
					items[priceItem.ItemID].PriceData = new List<ExtraIncomePriceData>();
				}
				
				items[priceItem.ItemID].PriceData.Add(priceItem);
			}
			
			foreach(KeyValuePair<int, ExtraIncomeLevelData> item in items)
			{
				// Each stored section needs at least one price entry, or its PriceData is still
				// null here. The ascending weight order decides which entry a given draw lands on
				// in PickReward, but the chance of each entry depends only on its weight.
				item.Value.PriceData.Sort(delegate(ExtraIncomePriceData o1, ExtraIncomePriceData o2)
				{
					return o1.RewardWeight.CompareTo(o2.RewardWeight);
				});
			}


			return true;
		}

		/// <summary>
		/// Scans the sections in dictionary order and returns the first whose inclusive MinLv to
		/// MaxLv range contains user_level, or null if none does. The result is a fresh copy, so
		/// scaling never changes the stored table, and its weight cache starts at zero.
		/// </summary>
		public ExtraIncomeLevelData GetExtraIncome(int user_level)
        {
            foreach(ExtraIncomeLevelData ingameDollarBasedOnLevel in items.Values)
            {
				if(user_level >= ingameDollarBasedOnLevel.MinLv && user_level <= ingameDollarBasedOnLevel.MaxLv)
				{					
                    ExtraIncomeLevelData extraIncome = new ExtraIncomeLevelData()
                    {
						ItemID = ingameDollarBasedOnLevel.ItemID,
						MinLv = ingameDollarBasedOnLevel.MinLv,
						MaxLv = ingameDollarBasedOnLevel.MaxLv,
						RewardPeriod = ingameDollarBasedOnLevel.RewardPeriod,
						PriceData = new List<ExtraIncomePriceData>() 
                    };
					
					for(int i = 0; i < ingameDollarBasedOnLevel.PriceData.Count; i++)
					{						
						extraIncome.PriceData.Add(new ExtraIncomePriceData()
						{
							ItemID = ingameDollarBasedOnLevel.PriceData[i].ItemID,
							RewardID = ingameDollarBasedOnLevel.PriceData[i].RewardID,
							RewardType = ingameDollarBasedOnLevel.PriceData[i].RewardType,
							RewardWeight = ingameDollarBasedOnLevel.PriceData[i].RewardWeight,
							RewardValue = (int)(ingameDollarBasedOnLevel.PriceData[i].RewardValue * GameCustomTable.Instance.GetAlbaGoldRate()),
							StringID = ingameDollarBasedOnLevel.PriceData[i].StringID,
						});
					}
                    return extraIncome;
				}
            }
			return null;
        }

		public override void Release()
		{
			// Clears the static Items collection, so the next Build starts without old sections.
			ExtraIncomeTable.Items.Clear();
		}
	}
}
