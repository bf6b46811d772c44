/*
 * Loads the coach table from XML and indexes it for lookups. Build runs over a deserialized
 * CoachContainer. With checkValidity set, it first rejects duplicate Coach_IDs and trainable-stat
 * rows that name an unknown coach, reports every problem into message and then returns false.
 * Otherwise it makes one Coach per row in a dictionary keyed by Coach_ID, attaches each
 * TrainableStat to its coach, and groups TrainingCost rows into lists by StatType. GetCoach and
 * GetTrainingCost read these results, so Build must have succeeded before either is called.
 * Release empties the coach dictionary.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

using TelteRex.LitJson;
using Evdebex.Database;
using Evdebex.Stat;
using Evdebex.Xml;

namespace Evdebex.Coach
{
    /// <summary>
    /// 코치 데이터 테이블
    /// </summary>
    /// <remarks>
    /// 코치 데이터 클래스인 CoachData는 복제되어 각 StatusData에 들어감
    /// 즉, StatusData에서 CoachData가 실제 ItemTable에 있는 객체가 아님을 유의
    /// </remarks>
    public class CoachTable : BaseTable<int, CoachItemData, CoachContainer, CoachTable>
    {
        /// <summary>
        /// Null until Build first runs, so GetCoach throws before then. Release clears the
        /// dictionary but does not set it back to null.
        /// </summary>
        public Dictionary<int, Coach> Coaches { get; private set; }

        /// <summary>
        /// 코치 트레이닝 비용 정보 
        /// </summary>
        public Dictionary<StatType, List<TrainingCostItem>> TrainingCost;
        
        /// <summary>
        /// Only Coaches is cleared. TrainingCost keeps its lists until the next Build replaces it.
        /// </summary>
        public override void Release()
        {
            if (null != Coaches)
            {
                Coaches.Clear();
            }
        }

        /// <summary>
        /// Text is appended to message, never replacing it, so reports from several tables can pile
        /// up in one string. A false result means the table's data was not built.
        /// </summary>
        protected override bool Build(ref string message, CoachContainer container, bool checkValidity)
        {
            if (checkValidity)
            {
                // Check. Duplicated Coach Data
                var tributeCoachIDs = new Dictionary<int, CoachItemData>();
                // Each repeat is recorded once, so a Coach_ID that appears three times is listed
                // twice in the report.
                var duplicateCoachIDs = new List<int>();
                foreach (var coach in container.Coaches)
                {
                    if (tributeCoachIDs.ContainsKey(coach.Coach_ID))
                    {
                        duplicateCoachIDs.Add(coach.Coach_ID);
                    }
                    else
                    {
                        tributeCoachIDs.Add(coach.Coach_ID, coach);
                    }
                }

                // Check. 코치 자격이 없는 스탯셋 체크
                var forbiddenTrainableStats = new List<TrainableStat>();
                // A trainable stat counts as orphaned when no coach row has its Coach_ID.
                foreach (var tStat in container.TrainableStats)
                {
                    if (false == tributeCoachIDs.ContainsKey(tStat.Coach_ID))
                    {
                        forbiddenTrainableStats.Add(tStat);
                    }
                }

                // display
                if (duplicateCoachIDs.Count > 0)
                {
                    // Both checks report fully before anything returns, so a single run lists
                    // every duplicate and every orphan together.
                    message += string.Format("Build Failed : {0}\n", this.XmlFileName);
                    foreach (var coachID in duplicateCoachIDs)
                    {
                        message += string.Format("  [Cause: Coach_ID:{0} is Duplicate!]\n", coachID);
                    }
                }

                if (forbiddenTrainableStats.Count > 0)
                {
                    message += string.Format("Build Failed : {0}\n", this.XmlFileName);
                    foreach (var tStat in forbiddenTrainableStats)
                    {
                        message += string.Format("  [Cause: (Coach_ID:{0}) Stats_ID:{1} doesn't exist on the CoachTable!]\n", tStat.Coach_ID, tStat.Stats_ID);
                    }
                }

                // Failing here happens before Coaches or TrainingCost are touched, so a previously
                // built table stays as it was.
                if (duplicateCoachIDs.Count > 0 || forbiddenTrainableStats.Count > 0)
                {
                    return false;
                }
            }

            // Without validation, a duplicate Coach_ID makes Dictionary.Add throw
            // ArgumentException at this point, instead of giving a message.
            this.Coaches = new Dictionary<int, Coach>();
            for (int i = 0; i < container.Coaches.Count; ++i)
            {
                Coach coach = new Coach(container.Coaches[i]);
                // Each coach starts with an empty list, so the loop below can append to it without
                // null checks, and coaches with no trainable stats still have an empty list.
                coach.TrainableStats = new List<TrainableStat>();
                this.Coaches.Add(coach.Coach_ID, coach);
            }
            
            // 훈련 가능 스탯 위임 
            for (int i = 0; i < container.TrainableStats.Count; ++i)
            {
                TrainableStat data = container.TrainableStats[i];
                // When validation is off, rows whose coach is missing are skipped here without any
                // message.
                Coach coach = this.GetCoach(data.Coach_ID);
                if (null != coach)
                {
                    coach.TrainableStats.Add(data);
                }
            }

            // Rows are grouped by StatId and keep their file order within each list.
            // GetTrainingCost depends on that order when levels repeat.
            this.TrainingCost = new Dictionary<StatType, List<TrainingCostItem>>();
            for (int i = 0; i < container.TrainingCost.Count; ++i)
            {
                TrainingCostItem trainingCost = container.TrainingCost[i];
                // null 체크 
                if (null == trainingCost)
                {
                    // This failure happens even without checkValidity, and it comes after Coaches
                    // has already been rebuilt, so TrainingCost is left only partly filled.
                    message += string.Format("Build Failed : {0}\n", this.XmlFileName);
                    message += string.Format("  [Cause: TrainingCost index : {0} is null]\n", i);
                    return false;
                }

                if (false == this.TrainingCost.ContainsKey(trainingCost.StatId))
                {
                    this.TrainingCost.Add(trainingCost.StatId, new List<TrainingCostItem>());
                }
                this.TrainingCost[trainingCost.StatId].Add(trainingCost);
            }

            // The count reported covers coaches only, not trainable stats or cost rows.
            message += string.Format("Build Success : {0}, {1} items\n", this.XmlFileName, this.Coaches.Count);
            return true;
        }
        
        /// <summary>
        /// Returns null for an unknown coach_id instead of throwing.
        /// </summary>
        public Coach GetCoach(int coach_id)
        {
            Coach coach = null;
            this.Coaches.TryGetValue(coach_id, out coach);
            return coach;
        }

        /// <summary>
        /// 특정 스텟레벨에 필요한 코치 훈련 비용 가져오기
        /// </summary>
        public TrainingCostItem GetTrainingCost(StatType type, int level)
        {
            // The indexer throws KeyNotFoundException when the stat type has no cost rows at all.
            // Find returns the first row at that level in file order, or null if none matches.
            return this.TrainingCost[type].Find(o => o.StatLevel == level);
        }
    }

    /// <summary>
    /// Root of the coach XML. Its three arrays are read into the lists Build consumes, with each
    /// element named Data.
    /// </summary>
    [XmlRoot("CoachTable")]
    [XmlOption(UsingFlags.Client | UsingFlags.Server)]
    public class CoachContainer
    {
        [XmlArray("CoachData")]
        [XmlArrayItem("Data", typeof(CoachItemData))]
        public List<CoachItemData> Coaches { get; set; }

        [XmlArray("TrainableStatsData")]
        [XmlArrayItem("Data", typeof(TrainableStat))]
        public List<TrainableStat> TrainableStats { get; set; }

        /// <summary>
        /// 코치 훈련 비용 정보 
        /// </summary>
        [XmlArray("TrainingData")]
        [XmlArrayItem("Data", typeof(TrainingCostItem))]
        public List<TrainingCostItem> TrainingCost { get; set; }
    }
    
    /// <summary>
    /// One coach row from XML. Several attributes map to fields with other names: ToneType to
    /// ScriptTypeID, Visible to isVisible and UnlockAchvID to AchievementID.
    /// </summary>
    public class CoachItemData
    {
        [XmlAttribute("Coach_ID")]
        public int Coach_ID;

        [XmlAttribute("Name")]
        public string Name;

        /// <summary>
        /// The XML attribute ToneType is stored under the field name ScriptTypeID.
        /// </summary>
        [XmlAttribute("ToneType")]
        public string ScriptTypeID;

        [XmlAttribute("Img_Name")]
        public string Img_Name;

        /// <summary>
        /// 코치 UI에서 보여지는지 여부
        /// </summary>
        [XmlAttribute("Visible")]
        public bool isVisible;

        [XmlAttribute("ShowPriority")]
        public int ShowPriority;

        /// <summary>
        /// 보유 여부 
        /// </summary>
        [XmlAttribute("InitialPay")]
        public bool InitialPay;

        /// <summary>
        /// TrainingMinTP and TrainingMaxTP are read from the Training_MinTp and Training_MaxTp
        /// attributes.
        /// </summary>
        [XmlAttribute("Training_MinTp")]
        public int TrainingMinTP;

        [XmlAttribute("Training_MaxTp")]
        public int TrainingMaxTP;

        [XmlAttribute("TP_Effi_HD")]
        public int TP_Effi_HD;

        [XmlAttribute("TrainingTime_Effi_HD")]
        public int TrainingTime_Effi_HD;

        /// <summary>
        /// Read from the Training_DefaultTime attribute. Like the other numeric fields, it stays 0
        /// when the attribute is missing from a row.
        /// </summary>
        [XmlAttribute("Training_DefaultTime")]
        public int TrainingDefaultTime;

        /// <summary>
        /// 훈련 레벨 계산 배율 
        /// </summary>
        [XmlAttribute("Training_LevelHandler")]
        public double TrainingLevelHandler;
        
        /// <summary>
        /// 훈련 시간 계산 배율 
        /// </summary>
        [XmlAttribute("Training_TimeHandler")]
        public double TrainingTimeHandler;

        /// <summary>
        /// A coach row can carry both EmployCash and EmployGold. Each is read on its own, from
        /// Employ_Cash and Employ_Gold.
        /// </summary>
        [XmlAttribute("Employ_Cash")]
        public int EmployCash;
        
        [XmlAttribute("Employ_Gold")]
        public int EmployGold;

        /// <summary>
        /// 고용에 필요한 업적 
        /// </summary>
        [XmlAttribute("UnlockAchvID")]
        public int AchievementID;

        [XmlAttribute("DefaultSound")]
        public string DefaultSound;

        [XmlAttribute("WaitSound")]
        public string WaitSound;

        [XmlAttribute("ResultSound")]
        public string ResultSound;

        /// <summary>
        /// Needed by XmlSerializer, which requires a parameterless constructor to create rows.
        /// </summary>
        public CoachItemData() {}

        /// <summary>
        /// Copies each of the 20 fields by value. The strings are shared, which is harmless because
        /// strings are immutable. Any field added to the class must also be added here, or copies
        /// will silently lose it.
        /// </summary>
        public CoachItemData(CoachItemData copy)
        {
            this.Coach_ID               = copy.Coach_ID;
            this.Img_Name               = copy.Img_Name;
            this.TrainingMinTP          = copy.TrainingMinTP;
            this.TrainingMaxTP          = copy.TrainingMaxTP;

            this.Name                   = copy.Name;
            this.isVisible              = copy.isVisible;
            this.InitialPay             = copy.InitialPay;
            this.TP_Effi_HD         = copy.TP_Effi_HD;
            this.TrainingTime_Effi_HD   = copy.TrainingTime_Effi_HD;
            this.ScriptTypeID           = copy.ScriptTypeID;
            this.ShowPriority           = copy.ShowPriority;
            this.TrainingDefaultTime    = copy.TrainingDefaultTime;
            this.TrainingLevelHandler   = copy.TrainingLevelHandler;
            this.TrainingTimeHandler    = copy.TrainingTimeHandler;
            this.EmployCash             = copy.EmployCash;
            this.EmployGold             = copy.EmployGold;
            this.AchievementID          = copy.AchievementID;
            this.DefaultSound           = copy.DefaultSound;
            this.WaitSound              = copy.WaitSound;
            this.ResultSound            = copy.ResultSound;
        }
    }

    /// <summary>코치 상태 정보</summary>
    [DatabaseResult]
    public class CoachStatus
    {
        /// <summary>코치 ID</summary>
        [DatabaseColumn(1), JsonAttrib(Name = "Coach_ID")]
        public int Coach_ID;

        /// <summary>
        /// 코치 상태
        /// 휴식, 장착하여 훈련으로 생각한다면...
        /// 휴식 : 피곤해서 매장으로 돌아간 상황(1) / 훈련 예약 상황(\< 0)
        /// 훈련 : 훈련 루틴(2) / 시간이 부족해서 루틴을 돌지 못하는 경우(0)
        /// </summary>
        [DatabaseColumn(2), JsonAttrib(Name = "TaskState")]
        public eTaskType TaskState;

        /// <summary>
        /// 목표 값
        /// 휴식 : 얼마나 쉰다고 설정했는지
        /// 훈련 : 몇 회로 설정했는지
        /// </summary>
        [DatabaseColumn(3), JsonAttrib(Name = "TaskValue")]
        public int TaskValue = -1;

        /// <summary>
        /// 현재 진행값
        /// </summary>
        [DatabaseColumn(4), JsonAttrib(Name = "CurrentLevel")]
        public int CurrentLevel = 1;

        /// <summary>
        /// 자유시간 시작시간
        /// 휴식시작 또는 트레이닝 시작 시간을 기록하기 위함.
        /// </summary>
        [DatabaseColumn(5), JsonAttrib(Name = "useStartTime")]
        public System.DateTime useStartTime = System.DateTime.MinValue;

        /// <summary>자유시간 종료시간</summary>
        [DatabaseColumn(6), JsonAttrib(Name = "useEndTime")]
        public System.DateTime useEndTime = System.DateTime.MinValue;

        /// <summary>훈련 예약 중인 경험치</summary>
        [DatabaseColumn(7), JsonAttrib(Name = "reservedTrainExp")]
        public int reservedTrainExp;

        /// <summary>진행 중 시뮬레이션 Index</summary>
        [DatabaseColumn(8), JsonAttrib(Name = "currentTrainingID")]
        public int currentTrainingID;
    }

    /// <summary>
    /// Links one coach to one stat it can train. It is read from XML in the container and also
    /// carries JSON names for transfer.
    /// </summary>
    public class TrainableStat
    {
        [JsonAttrib(Name = "Coach_ID")]
        [XmlAttribute("Coach_ID")]
        public int Coach_ID;

        /// <summary>
        /// XmlSerializer reads this enum from the attribute text by member name, so the XML value
        /// must match a StatType member exactly.
        /// </summary>
        [JsonAttrib(Name = "Stats_ID")]
        [XmlAttribute("Stats_ID")]
        public StatType Stats_ID;
    }
}
