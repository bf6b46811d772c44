/*
 * Holds one key/value setting read from XML attributes, with the value kept as text and converted
 * only when a typed getter is called. Each getter parses ItemValue its own way and throws
 * InvalidCastException when the text does not fit. GetString is the exception: it parses nothing
 * and instead checks the declared ItemValueType.
 */
using System;
using System.Xml.Serialization;
using System.Globalization;
using Evdebex.Constants;

namespace Evdebex.GameCustomData {
    public class 
    GameCustomData {
        [XmlAttribute("item_key")]
        public string ItemKey { get; set; }

        [XmlAttribute("item_value")]
        public string ItemValue { get; set; }

        [XmlAttribute("item_value_type")]
        public string ItemValueType { get; set; }
        
        [XmlAttribute("item_active")]
        public string ItemActive { get; set; }

        [XmlAttribute("is_client")]
        public string IsClient { get; set; }

        /// <summary>
        /// Only a null ItemValue counts as empty, so a present but blank attribute does not.
        /// </summary>
        public bool IsEmpty() {
            return this.ItemValue == null;
        }

        /// <summary>
        /// The comparison is exact and case-sensitive, so only "Y" is active, and a missing
        /// ItemActive (null) throws NullReferenceException here.
        /// </summary>
        public bool IsActive {
            get {
                return this.ItemActive.Equals("Y");
            }
        }

        public int GetInt() {
            int value;

            // Parsing uses the current culture; text beyond the int range, such as "3000000000",
            // fails here and throws, though GetLong accepts it.
            if ( Int32.TryParse(ItemValue, out value) ) {
                return value;
            } else {
                throw new InvalidCastException("type is not int");
            }
        }

        public double GetDouble() {
            double value;

            // Double and float parsing use the invariant culture, so the decimal separator
            // is always a dot on every machine.
            if ( Double.TryParse(ItemValue, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out value) ) {
                return value;
            } else {
                throw new InvalidCastException("type is not double");
            }
        }

        public float GetFloat() {
            float value;

            if ( float.TryParse(ItemValue, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out value) ) {
                return value;
            } else {
                throw new InvalidCastException("type is not float");
            }
        }

        public long GetLong() {
            long value;

            if ( Int64.TryParse(ItemValue, out value) ) {
                return value;
            } else {
                throw new InvalidCastException("type is not long");
            }
        }
        
        public DateTime GetDateTime() {
            DateTime value;

            // Text is first read as a date with the current culture, and only if that fails is it
            // tried as a tick count.
            if ( DateTime.TryParse(ItemValue, out value) ) {
                return value;
            }

            long dateTimeTicks = 0;

            if ( long.TryParse(ItemValue, out dateTimeTicks) ) {
                // Ticks are 100-nanosecond units counted from DateTime.MinValue; a count outside
                // the DateTime range makes the constructor throw ArgumentOutOfRangeException.
                return new DateTime(dateTimeTicks);
            } else {
                throw new InvalidCastException("type is not datetime");
            }
        }

        public TimeSpan GetTimeSpan() {
            long value;

            if ( Int64.TryParse(ItemValue, out value) ) {
                // The number is read as ticks of 100 nanoseconds, so "10000000" gives one second.
                return new TimeSpan(value);
            } else {
                throw new InvalidCastException("type is not timeSpan");
            }
        }

        public string GetString() {
            // A matching type may still return null when ItemValue is null.
            if ( (ItemValueType != null) && ItemValueType.Equals(ConstantsStringDataType.STRING, StringComparison.OrdinalIgnoreCase) ) {
                return ItemValue;
            } else {
                throw new InvalidCastException("type is not string");
            }
        }

        public bool GetBool() {
            bool value;

            // Only "true" or "false" in any letter case, with optional surrounding whitespace, are
            // accepted, so "1" or "Y" throws.
            if ( Boolean.TryParse(ItemValue, out value) ) {
                return value;
            } else {
                throw new InvalidCastException("type is not bool");
            }
        }

        public override string ToString() {
            return string.Format("ItemKey : {0}, ItemValue : {1}, ItemValueType : {2}, ItemActive : {3}, isClient : {4}"
                , ItemKey
                , ItemValue
                , ItemValueType
                , ItemActive
                , IsClient
                );
        }
    }
}
