/*
 * Defines the skill training rows in two shapes and the table that looks them up by Training_ID.
 * BaseSkillTrainingItem carries database column positions and JSON names, while
 * SkillTrainingItemData carries XML attribute names; both hold the same four values in ev_int
 * fields that start at -1. SkillTrainingContainer is the XML root whose SkillTrainingData array
 * goes to SkillTrainingTable.Build, which fills the inherited items dictionary that
 * GetSkillTrainingItemData reads and Release empties.
 */
using System;
using System.Collections.Generic;
using Evdebex;
using Evdebex.Xml;
using System.Xml.Serialization;
using Evdebex.Security;

namespace Evdebex.SkillTraining
{
    /// <summary>
    /// Row shape for database and JSON reads: each DatabaseColumn number gives the property its
    /// position, 1 to 4, and the JSON keys differ from the property names, so Training_Gold fills
    /// UseGold and Training_Point fills GetPoint.
    /// </summary>
    [Evdebex.Database.DatabaseResult]
    public class BaseSkillTrainingItem
    {

        /// <summary>
        /// 훈련 ID
        /// </summary>
        [TelteRex.LitJson.JsonAttrib(Name = "Training_ID")]
        [Evdebex.Database.DatabaseColumn(1)]
        public int Training_ID
        {
            get
            {
                // The ev_int backing field converts implicitly to int here and from int in the
                // setter, so callers only see plain int values.
                return _Training_ID;
            }
            set
            {
                _Training_ID = value;
            }
        }
        /// <summary>
        /// Starts at -1, so a row whose Training_ID was never assigned reads back as -1.
        /// </summary>
        protected ev_int _Training_ID = -1;

        /// <summary>
        /// 사용 골드
        /// </summary>
        [TelteRex.LitJson.JsonAttrib(Name = "Training_Gold")]
        [Evdebex.Database.DatabaseColumn(2)]
        public int UseGold
        {
            get
            {
                return _UseGold;
            }
            set
            {
                _UseGold = value;
            }
        }
        protected ev_int _UseGold = -1;

        /// <summary>
        /// 사용 시간
        /// </summary>
        [TelteRex.LitJson.JsonAttrib(Name = "Training_Time")]
        [Evdebex.Database.DatabaseColumn(3)]
        public int UseTime
        {
            get
            {
                return _UseTime;
            }
            set
            {
                _UseTime = value;
            }
        }
        protected ev_int _UseTime = -1;

        /// <summary>
        /// 획득 포인트
        /// </summary>
        [TelteRex.LitJson.JsonAttrib(Name = "Training_Point")]
        [Evdebex.Database.DatabaseColumn(4)]
        public int GetPoint
        {
            get
            {
                return _GetPoint;
            }
            set
            {
                _GetPoint = value;
            }
        }
        protected ev_int _GetPoint = -1;

    }

    /// <summary>
    /// Table:SkillTrainingTable
    /// Data:SkillTrainingData
    /// </summary>
    [XmlRoot("SkillTrainingTable")]
    [XmlOption(UsingFlags.Client | UsingFlags.Server)]
    public class SkillTrainingContainer
    {
        [XmlArray("SkillTrainingData")]
        [XmlArrayItem("SkillTraining", typeof(SkillTrainingItemData))]
        public List<SkillTrainingItemData> SkillTraining{ get; set; }
    }

    public class SkillTrainingItemData
    {
        [XmlAttribute("Training_ID")]
        public int Training_ID
        {
            get
            {
                return _Training_ID;
            }
            set
            {
                _Training_ID = value;
            }
        }
        /// <summary>
        /// XmlSerializer leaves a missing Training_ID attribute unset, so such an entry keeps -1
        /// and Build files it under key -1; two such entries count as a duplicate.
        /// </summary>
        protected ev_int _Training_ID = -1;

        /// <summary>
        /// 사용 골드
        /// </summary>
        [XmlAttribute("Training_Gold")]
        public int UseGold
        {
            get
            {
                return _UseGold;
            }
            set
            {
                _UseGold = value;
            }
        }
        protected ev_int _UseGold = -1;

        /// <summary>
        /// 사용 시간
        /// </summary>
        [XmlAttribute("Training_Time")]
        public int UseTime
        {
            get
            {
                return _UseTime;
            }
            set
            {
                _UseTime = value;
            }
        }
        protected ev_int _UseTime = -1;

        /// <summary>
        /// 획득 포인트
        /// </summary>
        [XmlAttribute("Training_Point")]
        public int GetPoint
        {
            get
            {
                return _GetPoint;
            }
            set
            {
                _GetPoint = value;
            }
        }
        protected ev_int _GetPoint = -1;
    }

    /// <summary>
    /// Table:SkillTrainingTable
    /// Data:SkillTrainingData
    /// </summary>
    public class SkillTrainingTable : BaseTable<int, SkillTrainingItemData, SkillTrainingContainer, SkillTrainingTable>
    {
        /// <summary>
        /// Empties the lookup; Build only adds to items, so rows from an earlier build stay until
        /// this runs.
        /// </summary>
        public override void Release()
        {
            items.Clear();
        }

        /// <summary>
        /// Walks the XML entries in order and adds each one under its Training_ID, then appends a
        /// success line with the count, or stops at the first repeated ID; checkValidity is not
        /// read. The list must be non-null, since foreach over null throws.
        /// </summary>
        protected override bool Build(ref string message, SkillTrainingContainer container, bool checkValidity)
        {
            foreach (var item in container.SkillTraining)
            {
                // A failure keeps the entries added before the repeat: for IDs 3, 5, 3 the table
                // holds 3 and 5, the message names Training_ID:3, and false is returned.
                if (Exists((int)item.Training_ID))
                {
                    message += string.Format("Build Failed : {0}\n", XmlFileName);
                    message += string.Format("  [Cause: Training_ID:{0} is Duplicate!]\n", (int)item.Training_ID);
                    return false;
                }

                items.Add((int)item.Training_ID, item);
            }

            // items.Count also includes rows left from an earlier build that was not released.
            message += string.Format("Build Success : {0}, {1} items\n", XmlFileName, items.Count);
            return true;
        }

        /// <summary>
        /// Get SkillTrainingItemData item
        /// </summary>
        /// <param name="training_id">training_id</param>
        /// <returns>SkillTrainingItemData</returns>
        public SkillTrainingItemData GetSkillTrainingItemData(int training_id)
        {
            SkillTrainingItemData ret = null;
            // TryGetValue sets ret to null when the key is absent, so an unknown ID such as 999
            // returns null instead of throwing.
            items.TryGetValue(training_id, out ret);

            return ret;
        }
    }
}
