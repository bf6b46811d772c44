/*
 * Declares the coach level rows. BaseSkillTrainingCoachItem maps seven database columns and JSON
 * keys onto int properties backed by ev_int fields that default to -1. SkillTrainingCoachContainer
 * is the XML root that gathers CoachLevel entries from the CoachLevelData array. It uses the same
 * root element name as SkillTrainingContainer, so one file holding both arrays can be read into
 * either type, each taking only its own array.
 */
using System.Collections.Generic;
using Evdebex;
using Evdebex.Xml;
using System.Xml.Serialization;
using Evdebex.Security;

namespace Evdebex.SkillTrainingCoach
{
    /// <summary>
    /// Several JSON keys do not echo their property names: TrainingUpgrade_LV fills TrainnerLevel,
    /// TrainingUpgrade_ID fills ResourceID and TrainingUpgrade_MaxAcc fills MaxGetPoint, so any
    /// lookup by JSON key has to use the TrainingUpgrade_ names.
    /// </summary>
    [Evdebex.Database.DatabaseResult]
    public class BaseSkillTrainingCoachItem
    {

        /// <summary>
        /// 코치 Level
        /// </summary>
        [TelteRex.LitJson.JsonAttrib(Name = "TrainingUpgrade_LV")]
        [Evdebex.Database.DatabaseColumn(1)]
        public int TrainnerLevel
        {
            get
            {
                return _TrainnerLevel;
            }
            set
            {
                _TrainnerLevel = value;
            }
        }
        /// <summary>
        /// Every field of this class starts at -1, and that is what a row reads back for any column
        /// that was never assigned.
        /// </summary>
        protected ev_int _TrainnerLevel = -1;

        /// <summary>
        /// 최대 Training ID
        /// </summary>
        [TelteRex.LitJson.JsonAttrib(Name = "TrainingUpgrade_TrainingID")]
        [Evdebex.Database.DatabaseColumn(2)]
        public int MaxTrainingID
        {
            get
            {
                return _MaxTrainingID;
            }
            set
            {
                _MaxTrainingID = value;
            }
        }
        protected ev_int _MaxTrainingID = -1;

        /// <summary>
        /// 업그레이드 조건
        /// </summary>
        [TelteRex.LitJson.JsonAttrib(Name = "TrainingUpgrade_Condition")]
        [Evdebex.Database.DatabaseColumn(3)]
        public int UpgradeCondition
        {
            get
            {
                return _UpgradeCondition;
            }
            set
            {
                _UpgradeCondition = value;
            }
        }
        protected ev_int _UpgradeCondition = -1;

        /// <summary>
        /// 업그레이드 골드
        /// </summary>
        [TelteRex.LitJson.JsonAttrib(Name = "TrainingUpgrade_Gold")]
        [Evdebex.Database.DatabaseColumn(4)]
        public int UpgradeGold
        {
            get
            {
                return _UpgradeGold;
            }
            set
            {
                _UpgradeGold = value;
            }
        }
        /// <summary>
        /// The database column positions run 1 to 7 in declaration order, with gold at 4 and
        /// diamond at 5.
        /// </summary>
        protected ev_int _UpgradeGold = -1;

        /// <summary>
        /// 업그레이드 다이아몬드
        /// </summary>
        [TelteRex.LitJson.JsonAttrib(Name = "TrainingUpgrade_Diamond")]
        [Evdebex.Database.DatabaseColumn(5)]
        public int UpgradeDiamond
        {
            get
            {
                return _UpgradeDiamond;
            }
            set
            {
                _UpgradeDiamond = value;
            }
        }
        protected ev_int _UpgradeDiamond = -1;

        /// <summary>
        /// Text Resource ID
        /// </summary>
        [TelteRex.LitJson.JsonAttrib(Name = "TrainingUpgrade_ID")]
        [Evdebex.Database.DatabaseColumn(6)]
        public int ResourceID
        {
            get
            {
                return _ResourceID;
            }
            set
            {
                _ResourceID = value;
            }
        }
        protected ev_int _ResourceID = -1;

        /// <summary>
        /// 최대 Get 포인트
        /// </summary>
        [TelteRex.LitJson.JsonAttrib(Name = "TrainingUpgrade_MaxAcc")]
        [Evdebex.Database.DatabaseColumn(7)]
        public int MaxGetPoint
        {
            get
            {
                return _MaxGetPoint;
            }
            set
            {
                _MaxGetPoint = value;
            }
        }
        protected ev_int _MaxGetPoint = -1;

    }

    /// <summary>
    /// Table:SkillTrainingTable
    /// Data:CoachLevelData
    /// </summary>
    [XmlRoot("SkillTrainingTable")]
    [XmlOption(UsingFlags.Client | UsingFlags.Server)]
    public class SkillTrainingCoachContainer
    {
        /// <summary>
        /// Each CoachLevel element becomes one SkillTrainingCoachItemData in document order;
        /// XmlSerializer skips other children of the root, such as SkillTrainingData.
        /// </summary>
        [XmlArray("CoachLevelData")]
        [XmlArrayItem("CoachLevel", typeof(SkillTrainingCoachItemData))]
        public List<SkillTrainingCoachItemData> SkillTraininCoachs { get; set; }
    }
}
