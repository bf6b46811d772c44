/*
 * Loads notification definitions and serves them by id through a static instance. Load stores the
 * deserialized table in instance and indexes its items by id. The static Get returns null before
 * Load has run and for unknown ids.
 */
using Evdebex.Xml;
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Evdebex;

namespace Champion.UI
{
    public class NotificationData
    {
        [XmlAttribute("ID")]
        public string _ID
        {
            get { return id.ToString(); }
            // The serializer writes the ID attribute through this setter into id.
            set { id = value; }
        }

        [XmlIgnore]
        public string id { get; private set; }

        [XmlAttribute("Icon")]
        public string iconName;

        [XmlAttribute("Title")]
        public string titleId;

        [XmlAttribute("Singular")]
        public string textIdSingular;

        [XmlAttribute("Plural")]
        public string textIdPlural;

        [XmlAttribute("Audio")]
        public string audioName;

        [XmlAttribute("Priority")]
        public int priority;
    }

    [XmlRoot("NotificationTable")]
    public class NotificationTable
        : XmlContainer<NotificationTable>
    {
        [XmlIgnore]
        public static readonly string XmlFileName = "NotificationTable";

        [XmlArray("Notifications")]
        [XmlArrayItem ("Data", typeof (NotificationData))]
        public List<NotificationData> items;
        private Dictionary<string, NotificationData> table;

        public static NotificationTable instance {get; private set;}

        public static NotificationTable Load()
        {
            instance = XmlContainer<NotificationTable>.Load(XmlFileName, !Application.isPlaying || ContainerLoader.isLocalBuild);

            try
            {
                // A duplicate or null id makes ToDictionary throw. Unlike the other tables, the
                // error is rethrown wrapped in a new exception, and instance already points at the
                // table without its index.
                instance.table = instance.items.ToDictionary(p => p.id, p => p);
            }
            catch (Exception e)
            {
                string exMessage = string.Format("NotificationTable 로드중 에러가 발생하였습니다.\n");
                throw new System.Exception(exMessage, e);
            }

            return instance;
        }

        public static NotificationData Get(string id)
        {
            NotificationData data = null;
            if (instance != null)
            {
                // id must be non-null, because Dictionary.TryGetValue throws ArgumentNullException
                // on a null key.
                instance.table.TryGetValue(id, out data);
            }

            return data;
        }
    }
}
