using System;
using System.Xml.Serialization;
using TelteRex.LitJson;
using Evdebex.AI.Fuzzy;

namespace Evdebex.AI
{
	/// <summary>
	/// AI데이터를 담고 있는 클래스
	/// </summary>
	public class AiData : ICloneable
	{
		/// <summary>
		/// Per-opponent AI profile. The int fields ending in Id point into the matching tables of
		/// AiDataContainer by their ID.
		/// </summary>
		[XmlAttribute("ID")] public int ID;

		[XmlAttribute("Patterns")] public String patterns; //AI Attack Format

		[XmlAttribute("PatternCycle")] public float patternCycle; //AI Attack Sequence Cycle

		[XmlAttribute("PatternChance")] public float patternChance; //AI Attack Sequence Random Chance

		[XmlAttribute("ClinchTry")] public float clinchTry; //Clinch Try Chance

		[XmlAttribute("ClinchEvade")] public float clinchEvade; //Clinch Escape Chance

		[XmlAttribute("CounterChance")] public float counterChance; //Counter  Chance

		[XmlAttribute("ComboChance")] public float comboChance; //Combo Attack Chance

		[XmlAttribute("CancelId")] public int cancelId;

		[XmlAttribute("EvadeId")] public int evadeId;

		/// <summary>
		/// 지연 카운터
		/// </summary>
		[XmlAttribute("DelayId")] public int delayId;

		/// <summary>
		/// 클린치 브레이크 확률
		/// </summary>
		[XmlAttribute("ClinchBreakRate")] public int clinchBreakRate;

		/// <summary>
		/// 그로기중 클린치 발생시 우선순위
		/// 0 - 가드 취소
		/// 1 - 클린치 브레이크
		/// </summary>
		[XmlAttribute("GroggyBreakRate")] public int groggyBreakRate;

		/// <summary>
		/// Nested elements are null when absent from the XML, so code using a module must check for
		/// a missing section.
		/// </summary>
		[XmlElement("FuzzyData")] public AiFuzzyData fuzzyData;

		[XmlElement("DefaultAttack")] public AiAttackData attackDefault;

		[XmlElement("RandomAction")] public AiRandomActionData randomAction;

		[XmlElement("EvadeAttack")] public AiEvadeAttackData evadeAttack;

		[XmlElement("FakeAttack")] public AiFakeAttackData fakeAttack;

		[XmlElement("SmartNanta")] public AiSmartNantaData smartNanta;

		[XmlElement("CounterEvade")]
		public AiCounterEvadeData counterEvade;

		[XmlElement("MegaPunch")]
		public AiMegaPunchData megapunch;

		/// <summary>
		/// 다운 회복 ID
		/// </summary>
		[XmlAttribute("DownRecovery")]
		public int downRecoveryId;

		/// <summary>
		/// 다운 회복 시간 ID
		/// </summary>
		[XmlAttribute("BreakTime")]
		public int breakTimeId;

		/// <summary>
		/// Shallow copy: the nested fuzzyData, attackDefault and other element objects stay shared
		/// with the original, so changing them through a clone changes the source entry too.
		/// </summary>
		public object Clone()
		{
			return this.MemberwiseClone();
		}
	}

	public class AiFuzzyData
	{
		/// <summary>
		/// 퍼지 데이터 Case
		/// </summary>
		[XmlAttribute("FuzzyId")]
		public int fuzzyId;

		/// <summary>
		/// 모듈 변경시간
		/// </summary>
		[XmlAttribute("ModuleTime")]
		public float moduleTime;

		/// <summary>
		/// 밸류 변경시간
		/// </summary>
		[XmlAttribute("ValueTime")]
		public float valueTime;

		/// <summary>
		/// 데미지 Add
		/// </summary>
		[XmlAttribute("DamageAdd")]
		public float damageAdd;

		/// <summary>
		/// 피해 감소
		/// </summary> 
		[XmlAttribute("DamageReduce")]
		public float damageReduce;

		/// <summary>
		/// 카운터 확률 증가
		/// </summary>
		[XmlAttribute("EvadeAdd")]
		public float evadeAdd;

		/// <summary>
		/// 카운터 확률 감소
		/// </summary>
		[XmlAttribute("EvadeReduce")]
		public float evadeReduce;
	}
}

namespace Evdebex.AI
{
	public class AiRandomActionData
	{
		[XmlAttribute("IdleChance")]
		public int idle;

		[XmlAttribute("AttackChance")]
		public int attack;

		[XmlAttribute("EvadeChance")]
		public int evade;

		[XmlAttribute("BlockChance")]
		public int block;

		[XmlAttribute("IdleTimeMin")]
		public float idleTimeMin;

		[XmlAttribute("IdleTimeMax")]
		public float idleTimeMax;

		[XmlAttribute("BlockTimeMin")]
		public float blockTimeMin;

		[XmlAttribute("BlockTimeMax")]
		public float blockTimeMax;

		/// <summary>
		/// Static lists naming which AI modules each data block configures; they are shared by all
		/// instances and not serialized.
		/// </summary>
		public static AiModuleType[] TargetModules = 
		{
			AiModuleType.RandomAction,
			AiModuleType.ProvokeAttack
		};
	}

	public class AiEvadeAttackData
	{
		[XmlAttribute("IdleTimeMin")]
		public float idleTimeMin;

		[XmlAttribute("IdleTimeMax")]
		public float idleTimeMax;

		/// <summary>
		/// CounterEvade appears here and in AiCounterEvadeData, so both blocks apply to that
		/// module.
		/// </summary>
		public static AiModuleType[] TargetModules = 
		{
			AiModuleType.EvadeAttack,
			AiModuleType.CounterEvade
		};
	}

	public class AiCounterEvadeData
	{
		public static AiModuleType[] TargetModules = 
		{
			AiModuleType.CounterEvade
		};

		[XmlAttribute("CounterChance")]
		public float counterChance;
	}

	public class AiFakeAttackData
	{
		[XmlAttribute("FakeChance")]
		public float fakeChance;

		[XmlAttribute("CancelAttackChance")]
		public float cancelAttackChance;

		public static AiModuleType[] TargetModules = 
		{
			AiModuleType.FakeAttack,
			AiModuleType.SmartFakeAttack
		};
	}

	public class AiSmartNantaData
	{
		[XmlAttribute("ModuleTime")]
		public float moduleTime;

		[XmlAttribute("CoolTime")]
		public float coolTime;

		[XmlAttribute("BlockMeterAdd")]
		public float blockMeterAdd;

		[XmlAttribute("BlockMeterReduce")]
		public float blockMeterReduce;
	}


	public class AiMegaPunchData
	{
		[XmlAttribute("RageSensitivity")]
		public float rageSensitivity;

		[XmlAttribute("RageGradient")]
		public float rageGradient;

		[XmlAttribute("DpSensitivity")]
		public float dpSensitivity;

		[XmlAttribute("DpGradient")]
		public float dpGradient;
	}
}

namespace Evdebex.AI
{
	/// <summary>
	/// Selected by AiData.downRecoveryId; countMin to countMax and timeMin to timeMax bound the
	/// recovery attempts and their timing.
	/// </summary>
	public class DownRecoveryData
	{
		[XmlAttribute("ID")] public int id;

		/// <summary>
		/// 최소 회복 횟수
		/// </summary>
		[XmlAttribute("CountMin")] public int countMin;

		/// <summary>
		/// 최대 회복 횟수
		/// </summary>
		[XmlAttribute("CountMax")] public int countMax;

		/// <summary>
		/// 회복 최소 시간
		/// </summary>
		[XmlAttribute("TimeMin")] public float timeMin;

		/// <summary>
		/// 회복 최대 시간
		/// </summary>
		[XmlAttribute("TimeMax")] public float timeMax;
		

		/// <summary>
		/// 시간 경과에 대한 패널티
		/// </summary>
		[XmlAttribute("TimePenalty")] public float timePenalty;

		/// <summary>
		/// 체력 감소 패널티
		/// </summary>
		[XmlAttribute("ReduceHp")] public float reduceHP;
	}
}
