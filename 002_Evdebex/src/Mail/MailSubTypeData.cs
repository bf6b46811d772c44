/*
 * One Data row of the mail table XML, read from attributes; mailSubType is the key MailTable
 * stores each row under.
 */
using System;
using System.Xml.Serialization;

namespace Evdebex.Mail
{
    [Serializable]
    public class MailSubTypeData
    {
        [XmlAttribute("MailSubType")]
        public Int16 mailSubType;

        [XmlAttribute("Sender_Icon")]
        public string senderIcon;

        [XmlAttribute("Sender_Name")]
        public string senderNameId;

        [XmlAttribute("MainText")]
        public string contentsId;
    }
}
