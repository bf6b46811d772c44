/*
 * One system message rule from XML: Type selects the message, StringID names its text, and three
 * comma-separated attributes become integer lists. XmlSerializer calls the string setters, which
 * parse the attributes into Values, Values2 and Values3. SystemMessageTable treats the three lists
 * as parallel, using the position found in Values to read thresholds from Values2 and Values3.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;
using Evdebex.Xml;
using Evdebex.GameItem;

namespace Evdebex.SystemMessage
{
    public class SystemMessageData
    {
        [XmlAttribute("Type")]
        public eSystemMessageType Type { get; set; }

        /// <summary>
        /// The getter returns an empty string, so serializing writes an empty attribute and only
        /// the setter matters. Each call replaces Values with a fresh list; for example, "3,0,5"
        /// yields [3, 5] because non-positive numbers are dropped. If the attribute is absent the
        /// setter never runs, and Values stays null.
        /// </summary>
        [XmlAttribute("Value")]
        public string _Values
        {
            get { return ""; }
            set
            {
                try
                {
                    Values = new List<int>();
                    var tk = value.Split(',');
                    foreach (var data in tk)
                    {
                        var val = int.Parse(data);
                        if (val > 0)
                            Values.Add(val);
                    }
                }
                catch (Exception ex)
                {
                    // A parse failure, such as a non-numeric token, is rethrown as a plain
                    // Exception that keeps the original as its inner exception.
                    StringBuilder sb = new StringBuilder();
                    sb.AppendLine("[SystemMessageData] Parsing Error: value");
                    throw new Exception(sb.ToString(), ex);
                }
            }
        }
        /// <summary>
        /// Same parsing as _Values, filling Values2; the Value3 attribute below fills Values3 the
        /// same way.
        /// </summary>
        [XmlAttribute("Value2")]
        public string _Values2
        {
            get { return ""; }
            set
            {
                try
                {
                    Values2 = new List<int>();
                    var tk = value.Split(',');
                    foreach (var data in tk)
                    {
                        var val = int.Parse(data);
                        if (val > 0)
                            Values2.Add(val);
                    }
                }
                catch (Exception ex)
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendLine("[SystemMessageData] Parsing Error: value");
                    throw new Exception(sb.ToString(), ex);
                }
            }
        }
        [XmlAttribute("Value3")]
        public string _Values3
        {
            get { return ""; }
            set
            {
                try
                {
                    Values3 = new List<int>();
                    var tk = value.Split(',');
                    foreach (var data in tk)
                    {
                        var val = int.Parse(data);
                        if (val > 0)
                            Values3.Add(val);
                    }
                }
                catch (Exception ex)
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendLine("[SystemMessageData] Parsing Error: value");
                    throw new Exception(sb.ToString(), ex);
                }
            }
        }
        [XmlAttribute("StringID")]
        public string StringID { get; set; }
        [XmlIgnore]
        public List<int> Values { get; set; }
        [XmlIgnore]
        public List<int> Values2 { get; set; }
        [XmlIgnore]
        public List<int> Values3 { get; set; }
    }
}
