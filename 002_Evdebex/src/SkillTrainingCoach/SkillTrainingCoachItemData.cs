/*
 * Holds one coach upgrade level as read from XML; each attribute maps to an int property backed by
 * an ev_int field.
 */
using System.Xml.Serialization;
using Evdebex.Xml;
using Evdebex.Security;

namespace Evdebex.SkillTrainingCoach
{
    public class SkillTrainingCoachItemData
    {
        /// <summary>
        /// Every backing field starts at -1, so a property whose attribute is absent from the row
        /// reads -1 instead of 0.
        /// </summary>
        protected ev_int _TrainnerLevel = -1;
        protected ev_int _MaxTrainingID = -1;
        protected ev_int _UpgradeCondition = -1;
        protected ev_int _UpgradeGold = -1;
        protected ev_int _UpgradeDiamond = -1;
        protected ev_int _ResourceID = -1;
        protected ev_int _MaxGetPoint = -1;
        /// <summary>
        /// The table keys rows by this level, so each value must be unique within the file.
        /// </summary>
        [XmlAttribute("TrainingUpgrade_LV")]
        public int TrainnerLevel { get { return _TrainnerLevel; } set { _TrainnerLevel = value; } }
        [XmlAttribute("TrainingUpgrade_TrainingID")]
        public int MaxTrainingID { get { return _MaxTrainingID; } set { _MaxTrainingID = value; } }
        [XmlAttribute("TrainingUpgrade_Condition")]
        public int UpgradeCondition { get { return _UpgradeCondition; } set { _UpgradeCondition = value; } }
        [XmlAttribute("TrainingUpgrade_Gold")]
        public int UpgradeGold { get { return _UpgradeGold; } set { _UpgradeGold = value; } }
        [XmlAttribute("TrainingUpgrade_Diamond")]
        public int UpgradeDiamond { get { return _UpgradeDiamond; } set { _UpgradeDiamond = value; } }
        [XmlAttribute("TrainingUpgrade_ID")]
        public int ResourceID { get { return _ResourceID; } set { _ResourceID = value; } }
        [XmlAttribute("TrainingUpgrade_MaxAcc")]
        public int MaxGetPoint { get { return _MaxGetPoint; } set { _MaxGetPoint = value; } }
    }
}
