// ---------------------------------------------------
// CostumeSetTable (코스튬 세트 테이블)
// ---------------------------------------------------
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using Evdebex.Database;
using Evdebex.Xml;
using TelteRex.LitJson;
using Evdebex.GameItem;

namespace Evdebex.CostumeSet
{
	/// <summary>
	/// 코스튬 셋트 Element 이름
	/// </summary>
	[XmlRoot("CostumeSetTable")]
	[XmlOption(UsingFlags.Client | UsingFlags.Server)]
	public class CostumeSetContainer
	{
		[XmlArray("CostumeSetData"), XmlArrayItem("Data", typeof(CostumeSetData))]
		public List<CostumeSetData> CostumeSetList { get; set; }

		[XmlArray("CostumeSetOptionData"), XmlArrayItem("Data", typeof(CostumeSetOptionData))]
		public List<CostumeSetOptionData> OptionList { get; set; }

		[XmlArray("CostumeSetLevelExpData"), XmlArrayItem("Data", typeof(CostumeSetLevelExpData))]
		public List<CostumeSetLevelExpData> LevelExpList { get; set; }
	}


	/// <summary>
	/// 코스튬 셋트 Element 이름
	/// </summary>
	public class CostumeSetData
	{
		/// <summary>
		/// 코스튬 셋트 ID
		/// </summary>
		[XmlAttribute("CostumeSetID")]
		public int CostumeSetID { get; set; }

		/// <summary>
		/// 코스튬 셋트 등급
		/// </summary>
		[XmlAttribute("CostumeSetRairity")]
		public byte CostumeSetRairity { get; set; }

		/// <summary>
		/// 코스튬 셋트 최대 레벨
		/// </summary>
		[XmlAttribute("CostumeSetMaxLevel")]
		public byte CostumeSetMaxLevel { get; set; }

		/// <summary>
		/// 코스튬 셋트 표시 정렬 순서
		/// </summary>
		[XmlAttribute("CostumeSetOrder")]
		public int CostumeSetOrder { get; set; }

		/// <summary>
		/// 코스튬 셋트 이름 스트링 ID
		/// </summary>
		[XmlAttribute("CostumeSetNameStringID")]
		public string CostumeSetNameStringID { get; set; }

		/// <summary>
		/// 코스튬 셋트에 들어가는 NO.1 코스튬
		/// </summary>
		[XmlAttribute("CostumeID1")]
		public int CostumeID1 { get; set; }

		/// <summary>
		/// 코스튬 셋트에 들어가는 NO.2 코스튬
		/// </summary>
		[XmlAttribute("CostumeID2")]
		public int CostumeID2 { get; set; }

		/// <summary>
		/// 코스튬 셋트에 들어가는 NO.3 코스튬
		/// </summary>
		[XmlAttribute("CostumeID3")]
		public int CostumeID3 { get; set; }

		/// <summary>
		/// 코스튬 셋트에 들어가는 NO.4 코스튬
		/// </summary>
		[XmlAttribute("CostumeID4")]
		public int CostumeID4 { get; set; }

		/// <summary>
		/// 옵션 ID1
		/// </summary>
		[XmlAttribute("OptionID1")]
		public int OptionID1 { get; set; }

		/// <summary>
		/// 옵션 ID2
		/// </summary>
		[XmlAttribute("OptionID2")]
		public int OptionID2 { get; set; }

		/// <summary>
		/// 옵션 ID3
		/// </summary>
		[XmlAttribute("OptionID3")]
		public int OptionID3 { get; set; }

		/// <summary>
		/// 풀세트옵션ID
		/// </summary>
		[XmlAttribute("OptionID4")]
		public int FullSetOptionID { get; set; }

		/// <summary>
		/// CostumeID 리스트 캐쉬 주기
		/// </summary>
		[XmlIgnore]
		public List<int> CostumeIdList { get; set; }

		/// <summary>
		/// OptionID 리스트 캐쉬 주기 / FullSetOptionId 는 마지막에 들어간다
		/// </summary>
		[XmlIgnore]
		public List<int> OptionIdList { get; set; }

		// Init
		public void Init()
		{
			// CostumeIdList Init
			if (CostumeIdList == null) CostumeIdList = new List<int>();
			else CostumeIdList.Clear();
			{
				// Only positive IDs count as members, so 0 or a negative ID in the XML leaves that
				// slot out of the set.
				if (0 < CostumeID1) CostumeIdList.Add(CostumeID1);
				if (0 < CostumeID2) CostumeIdList.Add(CostumeID2);
				if (0 < CostumeID3) CostumeIdList.Add(CostumeID3);
				if (0 < CostumeID4) CostumeIdList.Add(CostumeID4);
			}

			// OptionIdList Init
			if (OptionIdList == null) OptionIdList = new List<int>();
			else OptionIdList.Clear();
			{
				// All four option IDs are kept, even 0 or negative ones, so the list always has
				// four entries and the position matches the member count; the full-set option is
				// always last.
				OptionIdList.Add(OptionID1);
				OptionIdList.Add(OptionID2);
				OptionIdList.Add(OptionID3);
				OptionIdList.Add(FullSetOptionID);
			}
		}
	}


	[DatabaseResult]
	public class CostumeSetExpChangeInfo
	{
		/// <summary>
		/// 코스튬 셋트 아이디
		/// </summary>
		[DatabaseColumn(1)]
		[JsonAttrib(Name = "SetId")]
		public int SetId { get; set; }

		/// <summary>
		/// 레벨업 유무
		/// </summary>
		[DatabaseColumn(2)]
		[JsonAttrib(Name = "IsLevelUp")]
		public bool IsLevelUp { get; set; }

		/// <summary>
		/// 획득 Exp
		/// </summary>
		[DatabaseColumn(3)]
		[JsonAttrib(Name = "AcquireExp")]
		public int AcquireExp { get; set; }

		/// <summary>
		/// 변경된 레벨
		/// </summary>
		[DatabaseColumn(4)]
		[JsonAttrib(Name = "NewLevel")]
		public byte NewLevel { get; set; }

		/// <summary>
		/// 변경된 Exp
		/// </summary>
		[DatabaseColumn(5)]
		[JsonAttrib(Name = "NewExp")]
		public int NewExp { get; set; }
	}


	[DatabaseResult]
	public class CostumeSetInfo
	{
		/// <summary>
		/// 코스튬 셋트 아이디 
		/// </summary>
		[DatabaseColumn(1)]
		[JsonAttrib(Name = "SetId")]
		public int SetId { get; set; }

		/// <summary>
		/// 코스튬 셋트 레벨
		/// </summary>
		[DatabaseColumn(2)]
		[JsonAttrib(Name = "Level")]
		public byte Level { get; set; }

		/// <summary>
		/// 코스튬 셋트 Exp
		/// </summary>
		[DatabaseColumn(3)]
		[JsonAttrib(Name = "Exp")]
		public int Exp { get; set; }

		/// <summary>
		/// 갯수
		/// </summary>
		[DatabaseColumn(4)]
		[JsonAttrib(Name = "SetItemCount")]
		public byte SetItemCount { get; set; }
	}

	[DatabaseResult]
	public class CostumeSetInfoExt : CostumeSetInfo
	{
		[JsonAttrib(Name = "ItemIdList")]
		public List<int> ItemIdList { get; set; }

		public CostumeSetInfoExt()
		{
			ItemIdList = new List<int>();
		}
	}


	/// <summary>
	/// 코스튬 셋트 Level EXP 데이터
	/// </summary>
	public class CostumeSetLevelExpData
	{
		/// <summary>
		/// 코스튬 셋트 등급
		/// </summary>
		[XmlAttribute("CostumeSetRairity")]
		public byte CostumeSetRairity { get; set; }

		/// <summary>
		/// 코스튬 셋트 레벨
		/// </summary>
		[XmlAttribute("CostumeSetLevel")]
		public byte CostumeSetLevel { get; set; }

		/// <summary>
		/// 코스튬 셋트 필요 경험치
		/// </summary>
		[XmlAttribute("CostumeSetExp")]
		public int CostumeSetExp { get; set; }

		/// <summary>
		/// 캐쉬로 레벨업 가격
		/// </summary>
		[XmlAttribute("CashLevelUpPrice")]
		public int CashLevelUpPrice { get; set; }
	}



	/// <summary>
	/// 코스튬 셋트 옵션 Element 이름
	/// </summary>
	public class CostumeSetOptionData
	{
		/// <summary>
		/// 코스튬 셋트 옵션에 등록된 옵션 ID
		/// </summary>
		[XmlAttribute("OptionID")]
		public int OptionID { get; set; }

		/// <summary>
		/// 코스튬 셋트에 능력 종류
		/// </summary>
		[XmlAttribute("TypeID")]
		public GearOptionType TypeID { get; set; }

		/// <summary>
		/// 코스튬 셋트에 능력 파라메터
		/// </summary>
		[XmlAttribute("TypeParam")]
		public int TypeParam { get; set; }

		/// <summary>
		/// 코스튬 셋트에 능력 값
		/// </summary>
		[XmlAttribute("ValueLv")]
		public string _optionValues { get; set; }

		/// <summary>
		/// ValueLv 에서 ,로 연결된 값을 배열로 가진다.
		/// </summary>
		[XmlIgnore]
		public List<int> OptionValues { get; set; }

		/// <summary>
		/// Data 초기화
		/// </summary>
		public void Init()
		{
			if (OptionValues == null)
			{
				OptionValues = new List<int>();
			}
			else
			{
				OptionValues.Clear();
			}

			// Every comma-separated part must parse as an int, or int.Parse throws and the build
			// stops. For example "0,5,10" gives [5,10], because values of 0 or below are dropped.
			string[] values = _optionValues.Split(',');
			foreach (string szValue in values)
			{
				int n = int.Parse(szValue);

				// 0 이하는 제외
				if (0 >= n)
					continue;

				OptionValues.Add(n);
			}
		}


		public int GetCostumeOptionValue(int levelIndex)
		{
			int costumeOptionValue = 0;

			try
			{
				// levelIndex is 1-based: with values [5,10], level 2 gives 10. An out-of-range
				// level, including 0, gives 0 instead of throwing.
				costumeOptionValue = OptionValues[levelIndex - 1];
			}
			catch (Exception)
			{
				return 0;
			}

			return costumeOptionValue;
		}
	}

	[XmlRoot("CostumeSetPresetTable")]
	[XmlOption(UsingFlags.Client | UsingFlags.Server)]
	public class CostumeSetPresetContainer
	{
		[XmlArray("CostumeSetPresetList"), XmlArrayItem("Data", typeof(CostumeSetPresetData))]
		public List<CostumeSetPresetData> PresetList { get; set; }
	}

	public class CostumeSetPresetData
	{
		/// <summary>
		/// PresetID
		/// </summary>
		[XmlAttribute("PresetID")]
		public int CostumeSetPresetID { get; set; }

		/// <summary>
		/// 코스튬 셋트 아이디 
		/// </summary>
		[XmlAttribute("CostumeSetID")]
		public int CostumeSetID { get; set; }

		/// <summary>
		/// 코스튬 셋트 레벨
		/// </summary>
		[XmlAttribute("CostumeSetLevel")]
		public byte CostumeSetLevel { get; set; }

		/// <summary>
		/// 갯수
		/// </summary>
		[XmlAttribute("CostumeCount")]
		public byte CostumeCount { get; set; }
	}



	/// <summary>
	/// 코스튬 셋트 프리셋 테이블
	/// </summary>
	public class CostumeSetPresetTable : Xml.BaseTable<int, CostumeSetInfoExt, CostumeSetPresetContainer, CostumeSetPresetTable>
	{
		protected override bool Build(ref string message, CostumeSetPresetContainer container, bool checkValidity)
		{
			return true;
		}

		public override void Release()
		{
			if (items != null)
				items.Clear();
		}

	}


	/// <summary>
	/// 코스튬 셋트 테이블
	/// </summary>
	public class CostumeSetTable : Xml.BaseTable<int, CostumeSetData, CostumeSetContainer, CostumeSetTable>
	{
		private Dictionary<int, CostumeSetOptionData> _options = new Dictionary<int, CostumeSetOptionData>();
		private Dictionary<byte, SortedList<byte, CostumeSetLevelExpData>> _levels = new Dictionary<byte, SortedList<byte, CostumeSetLevelExpData>>();
		private Dictionary<int, int> _itemIdToSetId = new Dictionary<int, int>();

		/// <summary>
		/// XmlContainer 의 CostumeSetData 들을 테이블 items 에 넣는다.
		/// </summary>
		/// <param name="container">컨테이너 descrialized 된 data</param>
		/// <param name="checkValidity">유효성 체크할지 여부</param>
		/// <returns>성공/실패</returns>
		/// <remarks>GameItemTable 과 Build 순서에 신경쓸 것.. 출력 순서</remarks>
		protected override bool Build(ref string message, CostumeSetContainer container, bool checkValidity)
		{
			// CostumeSetLevelExpData
			SortedList<byte, CostumeSetLevelExpData> levels = null;
			// The exp tables are grouped by rarity and sorted by level, so the highest level can
			// be read from the last key.
			for (int i = 0; i < container.LevelExpList.Count; i++)
			{
				CostumeSetLevelExpData temp = container.LevelExpList[i];

				if (!_levels.TryGetValue(temp.CostumeSetRairity, out levels))
				{
					levels = new SortedList<byte, CostumeSetLevelExpData>();
					_levels.Add(temp.CostumeSetRairity, levels);
				}

				if (levels.ContainsKey(temp.CostumeSetLevel))
				{
					message += string.Format("Build Failed : {0}\n", XmlFileName);
					message += string.Format("  [Cause: CostumeSetLevelExpData, Rarity:{0}, Level:{1}, Exp:{2} was Duplicate !! ]\n", temp.CostumeSetRairity, temp.CostumeSetLevel,
							temp.CostumeSetExp);
					return false;
				}

				// SortedList 에 추가
				levels.Add(temp.CostumeSetLevel, temp);
			}

			// CostumeSetOptionData
			for (int i = 0; i < container.OptionList.Count; i++)
			{
				CostumeSetOptionData temp = container.OptionList[i];
				// Init must run before the count check; it fills OptionValues from the raw ValueLv
				// string.
				temp.Init();
				if (temp.OptionValues.Count == 0)
				{
					message += string.Format("Build Failed : {0}\n", XmlFileName);
					message += string.Format("  [Cause: CostumeSetOptionID:{0}, ValueLv Count is 0 !!!]\n", temp.OptionID);
					return false;
				}

				// A repeated OptionID makes Dictionary.Add throw instead of returning a build
				// message.
				_options.Add(temp.OptionID, temp);
			}

			// CostumeSetList
			for (int i = 0; i < container.CostumeSetList.Count; i++)
			{
				CostumeSetData temp = container.CostumeSetList[i];
				temp.Init();

				if (temp.CostumeIdList.Count == 0)
				{
					message += string.Format("Build Failed : {0}\n", XmlFileName);
					message += string.Format("  [Cause: CostumeSetID:{0}, CostumeCount is 0 !!!]\n", temp.CostumeSetID);
					return false;
				}

				// CostumeID, SetID 을 저장
				for (int x = 0; x < temp.CostumeIdList.Count; x++)
				{
					int costumeId = temp.CostumeIdList[x];
					// GameItemTable must be built before this table, or every costume ID fails
					// this check.
					if (GameItemTable.Instance.GetItemData(costumeId) == null)
					{
						message += string.Format("Build Failed : {0}\n", XmlFileName);
						message += string.Format("  [Cause: CostumeSetID:{0} CostumeID:{1}, cannot find GameItemTable ]\n", temp.CostumeSetID, costumeId);
  						return false;
					}

					// A costume may belong to only one set; a second set that lists the same
					// costume makes Add throw.
					_itemIdToSetId.Add(costumeId, temp.CostumeSetID);
				}

				// After Init this list always has four entries, so this check never fails.
				if (temp.OptionIdList.Count == 0)
				{
					message += string.Format("Build Failed : {0}\n", XmlFileName);
					message += string.Format("  [Cause: CostumeSetID:{0}, OptionCount is 0 !!!]\n", temp.CostumeSetID);
					return false;
				}

				// Level Exp Info 가 갖추어 있는 지 체크
				int rarityMaxLevel = this.GetMaxLevel(temp.CostumeSetRairity);
				// A rarity with no exp rows gives -1, so any set of that rarity fails here. The
				// set's max level must not be higher than the highest level defined for its
				// rarity.
				if (rarityMaxLevel < temp.CostumeSetMaxLevel)
				{
					message += string.Format("Build Failed : {0}\n", XmlFileName);
					message += string.Format("  [Cause: CostumeSetID:{0} MaxLevel:{1} over then RarityMaxLevel:{2} ]\n", temp.CostumeSetID, temp.CostumeSetMaxLevel, rarityMaxLevel);
  					return false;
				}

				// CostumeSetOptionTable 에 없으면 에러 냄
				for (int x = 0; x < temp.OptionIdList.Count; x++)
				{
					int optionId = temp.OptionIdList[x];
					// Option IDs of 0 or below are empty slots and are not looked up.
					if (0 < optionId)
					{
						if (!_options.ContainsKey(optionId))
						{
							message += string.Format("Build Failed : {0}\n", XmlFileName);
							message += string.Format("  [Cause: CostumeSetID:{0} OptionID:{1}, cannot find SetOptionTable ]\n", temp.CostumeSetID, optionId);
  							return false;
						}
					}
				}

				// Table 에 추가
				items.Add(temp.CostumeSetID, temp);
			}

			message += string.Format("Build Success : {0}, {1} items\n", XmlFileName, items.Count);
			return true;
		}


		public override void Release()
		{
			if (items != null)
				items.Clear();

			if (_options != null)
				_options.Clear();

			if (_levels != null)
				_levels.Clear();

			if (_itemIdToSetId != null)
				_itemIdToSetId.Clear();
		}


		/// <summary>
		/// 해당 옵션 아이디가 있는가
		/// </summary>
		/// <param name="optionID">옵션 아이디</param>
		/// <returns>있다/없다</returns>
		public bool ContainsOptionID(int optionID)
		{
			return _options.ContainsKey(optionID);
		}

		/// <summary>
		/// 해당 옵션 아이디의 데이터를 반환한다
		/// </summary>
		/// <param name="optionID">옵션 아이디</param>
		/// <returns>CostumeSetOptionData</returns>
		public CostumeSetOptionData GetOption(int optionID)
		{
			CostumeSetOptionData data = null;
			if (!_options.TryGetValue(optionID, out data))
				return null;
			return data;
		}

		/// <summary>
		/// CostumeSet 에 들어가는 옵션 ID 리스트를 받아서 Option List 로 변환하여 리턴
		/// </summary>
		/// <param name="idList">idList</param>
		/// <param name="itemCount">갯수</param>
		/// <returns>List<CostumeSetOptionData></returns>
		public List<CostumeSetOptionData> GetOptionList(List<int> idList, int itemCount)
		{
			// Caps the count at the list length. For example, 3 owned items with the 4-entry list
			// [a,b,c,full] give options a,b,c. An ID with no option adds null to the result.
			itemCount = Math.Min(itemCount, idList.Count);
			List<CostumeSetOptionData> result = new List<CostumeSetOptionData>();
			for (int i = 0; i < itemCount; i++)
			{
				CostumeSetOptionData temp = GetOption(idList[i]);
				result.Add(temp);
			}
			return result;
		}

		/// <summary>
		/// 최대 경험치 얻기
		/// </summary>
		/// <param name="rarity">Rairity 1~3</param>
		/// <param name="level">레벨 1~</param>
		/// <param name="exp">최대 경험치</param>
		/// <returns>있다/없다</returns>
		public bool GetMaxExp(byte rarity, byte level, out int exp)
		{
			exp = 0;

			// Rairity 가 있는가?
			SortedList<byte, CostumeSetLevelExpData> levels = null;
			if (!_levels.TryGetValue(rarity, out levels))
				return false;

			// 해당 Level 에 해당 데이터가 있는 가?
			CostumeSetLevelExpData data = null;
			if (!levels.TryGetValue(level, out data))
				return false;

			// 있다 : 경험치 반환
			exp = data.CostumeSetExp;
			return true;
		}


		/// <summary>
		/// 경험치 너어서 몇레벨-몇퍼센트 인지 읽어오기
		/// </summary>
		/// <param name="setData">setData</param>
		/// <param name="setInfo">setInfo</param>
		/// <param name="acquireExp">acquireExp</param>
		/// <param name="newLevel">newLevel</param>
		/// <param name="newExp">newExp</param>
		/// <returns>있다/없다</returns>
		/// <remarks>한번에 Level Up 이 여러개 일어 날 수 있다.</remarks>
		public bool GetNextLevelExp(CostumeSetData setData, CostumeSetInfo setInfo, int acquireExp, out byte newLevel, out int newExp)
		{
			newLevel = 0;
			newExp = 0;

			// Rairity 가 있는가?
			SortedList<byte, CostumeSetLevelExpData> levels = null;
			if (!_levels.TryGetValue(setData.CostumeSetRairity, out levels))
				return false;

			// 최고 레벨 구하기
			byte lastLevel = levels.Keys[levels.Keys.Count - 1];

			// 이미 최고레벨이면 경험치를 올리지 않는다.
			if (lastLevel <= setInfo.Level)
			{
				newLevel = setInfo.Level;
				newExp = setInfo.Exp;
				return true;
			}

			// 경험치 + 획득 경험치
			newExp = setInfo.Exp + acquireExp;

			// 몇레벨 몇퍼센트 인지 읽어오기
			CostumeSetLevelExpData data = null;
			newLevel = setInfo.Level;
			// Several levels may be gained from one grant. For example, at level 1 with 50 exp,
			// +200 gained, and needs of 100 for level 1 and 120 for level 2, the result is level 3
			// with 30 exp. At the top level the leftover exp is kept and not capped.
			while (newLevel < lastLevel)
			{
				// 경험치 구조체에 해당 레벨에 해당하는 데이터가 있나
				if (!levels.TryGetValue(newLevel, out data))
					return false;

				// 다음 Level Up 만큼 경험치가 Level 에 없으면 LevelUp 하지 않는다.
				if (newExp < data.CostumeSetExp)
					return true;

				// 1 Level UP
				newExp -= data.CostumeSetExp;
				newLevel += 1;
			}

			return true;
		}

		/// <summary>
		/// MaxLevel 구하기
		/// </summary>
		/// <param name="rarity">Rairity 1~3</param>
		/// <returns>MaxLevel</returns>
		public int GetMaxLevel(byte rarity)
		{
			// 없으면 음수 반환
			SortedList<byte, CostumeSetLevelExpData> levels = null;
			if (!_levels.TryGetValue(rarity, out levels))
				return -1;

			// 최고 레벨 구하기
			return levels.Keys[levels.Keys.Count - 1];
		}


		/// <summary>
		/// Cash 로 LevelUpPrice 구하기
		/// </summary>
		/// <param name="rarity">Rairity 1~3</param>
		/// <param name="level">레벨 1~</param>
		/// <param name="price">가격</param>
		/// <returns>있다/없다</returns>
		public bool GetCashLevelUpPrice(byte rarity, byte level, out int price)
		{
			price = 0;

			// Rairity 가 있는가?
			SortedList<byte, CostumeSetLevelExpData> levels = null;
			if (!_levels.TryGetValue(rarity, out levels))
				return false;

			// 해당 Level 에 해당 데이터가 있는 가?
			CostumeSetLevelExpData data = null;
			if (!levels.TryGetValue(level, out data))
				return false;

			// 있다 : 가격 반환
			price = data.CashLevelUpPrice;
			return true;
		}


		/// <summary>
		/// 해당 CostumeSetLevel 관련 아이디가 있는가
		/// </summary>
		/// <param name="costumeSetID">해당 CostumeSet 아이디</param>
		/// <returns>있다/없다</returns>
		public bool ContainsSetID(int costumeSetID)
		{
			return items.ContainsKey(costumeSetID);
		}


		/// <summary>
		/// 해당 아이디 콜렉션 셋트를 넘겨준다
		/// </summary>
		/// <param name="costumeSetID">코스튬 셋트 아이디</param>
		/// <returns>CostumeSetData</returns>
		public CostumeSetData GetContainsSet(int costumeSetID)
		{
			CostumeSetData data = null;

			if (items.TryGetValue(costumeSetID, out data))
				return data;

			return null;
		}


		/// <summary>
		/// CostumeItemId 로 Set ID 얻어오기
		/// </summary>
		/// <param name="costumeItemID"></param>
		/// <returns></returns>
		public int GetCostumeSetId(int costumeItemID)
		{
			int setId = 0;
			// -1 means the item is in no set.
			return _itemIdToSetId.TryGetValue(costumeItemID, out setId) ? setId : -1;
		}


		/// <summary>
		/// 셋트 데이터 모두 얻어오기 ( 저장된 key : Item Id, Value : Set Id 이 반환된다 )
		/// </summary>
		/// <returns>Dictionary<int, int></returns>
		public Dictionary<int, int> GetAllSetItems()
		{
			// Returns the internal dictionary itself, so changes made by the caller alter this
			// table's lookup.
			return _itemIdToSetId;
		}




	}
}
