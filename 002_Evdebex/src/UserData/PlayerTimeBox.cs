/*
 * Per-player time box state loaded as one row. It holds a winning box with its points, four slots
 * stored as flat id/state/time columns, and vehicle usage. The slot columns are turned lazily into
 * TimeBoxData objects keyed by slot 1 to 4, and Get and GetTimeBoxList serve those objects. The
 * objects are snapshots from first access: later writes to the boxN properties do not reach them,
 * and state changes made through TimeBoxData.Update stay in the objects without being copied back
 * to the columns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Evdebex.Box;
using Evdebex.Constants;
using Evdebex.Database;
using Evdebex.Xml;
using TelteRex.LitJson;

namespace Evdebex.UserData
{
    [DatabaseResult]
    public class PlayerTimeBox
    {
        /// <summary>
        /// Slot number 0 stands for the winning box. The slot map below starts at 1, so
        /// Get(WinningBoxSlotId) returns null.
        /// </summary>
        public const int WinningBoxSlotId = 0;

        [JsonAttrib(Name = "winningbox_point")]
        [DatabaseColumn(1)]
        public int winningbox_point { get; set; }

        [JsonAttrib(Name = "winningbox_id")]
        [DatabaseColumn(2)]
        public int winningbox_id { get; set; }

        [XmlIgnore]
        protected List<TimeBoxData> listBoxData;

        /// <summary>
        /// Slot columns start at 11 and run three per slot in the order id, state, time. Slot n
        /// therefore uses columns 8+3n to 10+3n; for example, slot 4 uses columns 20 to 22.
        /// </summary>
        [JsonAttrib(Name = "box1_id")]
        [DatabaseColumn(11)]
        public int box1_id { get; set; }

        [JsonAttrib(Name = "box1_state")]
        [DatabaseColumn(12)]
        public int box1_state { get; set; }

        [JsonAttrib(Name = "box1_time")]
        [DatabaseColumn(13)]
        public DateTime box1_time { get; set; }

        [JsonAttrib(Name = "box2_id")]
        [DatabaseColumn(14)]
        public int box2_id { get; set; }

        [JsonAttrib(Name = "box2_state")]
        [DatabaseColumn(15)]
        public int box2_state { get; set; }

        [JsonAttrib(Name = "box2_time")]
        [DatabaseColumn(16)]
        public DateTime box2_time { get; set; }

        [JsonAttrib(Name = "box3_id")]
        [DatabaseColumn(17)]
        public int box3_id { get; set; }

        [JsonAttrib(Name = "box3_state")]
        [DatabaseColumn(18)]
        public int box3_state { get; set; }

        [JsonAttrib(Name = "box3_time")]
        [DatabaseColumn(19)]
        public DateTime box3_time { get; set; }

        [JsonAttrib(Name = "box4_id")]
        [DatabaseColumn(20)]
        public int box4_id { get; set; }

        [JsonAttrib(Name = "box4_state")]
        [DatabaseColumn(21)]
        public int box4_state { get; set; }

        [JsonAttrib(Name = "box4_time")]
        [DatabaseColumn(22)]
        public DateTime box4_time { get; set; }

        [JsonAttrib(Name = "vehicle_use_cnt")]
        [DatabaseColumn(23)]
        public int vehicle_use_cnt { get; set; }

        [JsonAttrib(Name = "vehicle_last_use_time")]
        [DatabaseColumn(24)]
        public DateTime vehicle_last_use_time { get; set; }

        /// <summary>
        /// Null until first built, then kept for the lifetime of the object.
        /// </summary>
        protected SortedList<int, TimeBoxData> boxes;

        [XmlIgnore]
        protected SortedList<int, TimeBoxData> Boxes
        {
            get
            {
                if (boxes == null)
                    GetTimeBoxList();

                return boxes;
            }
        }

        /// <summary>
        /// Builds the map once from the four column groups. In each Add, slot is read as the key
        /// before slot++ passes the same value to the constructor and then increments, so both keys
        /// and Slot values run 1, 2, 3, 4. Each call returns a new list ordered by slot, but the
        /// list holds the same cached objects.
        /// </summary>
        public List<TimeBoxData> GetTimeBoxList()
        {
            if (boxes == null)
            {
                int slot = 1;

                boxes = new SortedList<int, TimeBoxData>();
                boxes.Add(slot, new TimeBoxData(box1_id, box1_state, box1_time, slot++));
                boxes.Add(slot, new TimeBoxData(box2_id, box2_state, box2_time, slot++));
                boxes.Add(slot, new TimeBoxData(box3_id, box3_state, box3_time, slot++));
                boxes.Add(slot, new TimeBoxData(box4_id, box4_state, box4_time, slot++));
            }

            return boxes.Values.ToList();
        }


        /// <summary>
        /// Returns the cached box for slots 1 to 4 and null for any other slot number.
        /// </summary>
        public TimeBoxData Get(int slot)
        {
            TimeBoxData boxData = null;

            if (Boxes != null)
                Boxes.TryGetValue(slot, out boxData);

            return boxData;
        }

        /// <summary>
        /// The constant is cast to int before the multiplication, so any fraction is dropped first.
        /// For example, 2.5 gives 2 * 60 = 120.
        /// </summary>
        public static int timebox_buff_sec
        {
            get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.SuperRich_Vehicle_ReduceTime] * 60; }
        }

        /// <summary>
        /// Immutable from outside except through Update, which can change the state.
        /// </summary>
        public class TimeBoxData
        {
            public int box_id { get; private set; }
            public DateTime box_time { get; private set; }
            public int box_state { get; private set; }
            public int Slot { get; private set; }
            public TimeBoxData(int id, int state, DateTime time, int slot)
            {
                box_id = id;
                box_state = state;
                box_time = time;
                Slot = slot;
            }

            /// <summary>
            /// Compares the stored integer state with the enum's integer value.
            /// </summary>
            public bool CheckState(TimeBoxSlotState state)
            {
                return box_state == (int)state;
            }

            /// <summary>
            /// Moves a box from Progress to WaitComplete once its time is at or before now; a time
            /// equal to now already completes. Boxes in any other state are left as they are.
            /// </summary>
            public void Update(DateTime now)
            {
                if (!CheckState(TimeBoxSlotState.Progress) || box_time > now)
                    return;

                box_state = (int)TimeBoxSlotState.WaitComplete;
            }
        }
    }
}
