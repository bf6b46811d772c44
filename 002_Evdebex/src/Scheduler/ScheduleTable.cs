/*
 * Loads content schedules from an XML ScheduleTable and attaches each schedule's timed states.
 * Build first indexes schedules by ID. It then walks the state rows, adding each to its schedule
 * and accumulating that schedule's total seconds and highest state ID, so the two loops must run
 * in that order.
 */
namespace Evdebex.Scheduler
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Serialization;
    using Evdebex.Database;
    using Evdebex.Xml;

    public class ContentsStateTimeData
    {
        [XmlAttribute("ScheduleID")]
        [DatabaseUsing]
        public int ScheduleID { get; set; }

        [XmlAttribute("StateID")]
        [DatabaseUsing]
        public int StateID { get; set; }

        [XmlAttribute("StateSecond")]
        [DatabaseUsing]
        public long StateSecond { get; set; }
    }

    [XmlRoot("ScheduleTable")]
    [XmlOption(UsingFlags.Client | UsingFlags.Server)]
    public class ScheduleContainer
    {
        [XmlArray("ScheduleContents")]
        [XmlArrayItem("Data")]
        public List<ScheduleContentsData> schedules { get; set; }

        [XmlArray("ContentsStateTime")]
        [XmlArrayItem("Data")]
        public List<ContentsStateTimeData> states { get; set; }
    }

    public class ScheduleContentsData
    {
        [XmlAttribute("ScheduleID")]
        [DatabaseUsing]
        public int ScheduleID { get; set; }

        [XmlAttribute("DateTime")]
        [DatabaseUsing]
        public long StartTimeTag { get; set; }

        [XmlIgnore]
        public DateTime StartTime;

        [XmlIgnore]
        public long TotalScheduleTimeSecond;

        [XmlIgnore]
        public List<ContentsStateTimeData> ContentsStateTime = new List<ContentsStateTimeData>();

        [XmlIgnore]
        public int MaxStateID;
    }

    public class ScheduleTable : BaseTable<int, ScheduleContentsData, ScheduleContainer, ScheduleTable>
    {
        protected override bool Build(ref string message, ScheduleContainer container, bool checkValidity)
        {
            for (int i = 0; i < container.schedules.Count; ++i)
            {
                // A repeated ScheduleID makes Dictionary.Add throw.
                items.Add(container.schedules[i].ScheduleID, container.schedules[i]);
                // StartTimeTag is taken as a tick count, the unit of the DateTime(long)
                // constructor, with Kind left Unspecified.
                items[container.schedules[i].ScheduleID].StartTime = new DateTime(container.schedules[i].StartTimeTag);
            }
            for (int i = 0; i < container.states.Count; ++i)
            {
                // A state whose ScheduleID has no schedule throws KeyNotFoundException. For states
                // of 60, 120 and 30 seconds with IDs 1, 2 and 3, the schedule ends with
                // TotalScheduleTimeSecond 210 and MaxStateID 3.
                items[container.states[i].ScheduleID].ContentsStateTime.Add(container.states[i]);
                items[container.states[i].ScheduleID].TotalScheduleTimeSecond += container.states[i].StateSecond;
                // MaxStateID starts at 0, so a schedule whose state IDs are all zero or negative
                // keeps 0.
                if (items[container.states[i].ScheduleID].MaxStateID < container.states[i].StateID)
                    items[container.states[i].ScheduleID].MaxStateID = container.states[i].StateID;
            }

            message += string.Format("Build Success : {0}, {1} items\n", XmlFileName, items.Count);
            return true;
        }

        public override void Release()
        {
            items.Clear();
        }
    }
}
