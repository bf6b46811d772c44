using System.Collections.Generic;
using System.Xml.Serialization;
using Evdebex.Xml;
using TelteRex.LitJson;

namespace Evdebex.AutoNaming
{
    /// <summary>
    /// 자동 네이밍 테이블 입니다
    /// 파일 구조는 아래와 같습니다.
    ///<AutoNamingTable>
    ///  <AutoNamingList>
    ///     <Data AutoName="닉네임1" />
    ///     <Data AutoName="닉네임2" />
    ///     <Data AutoName="닉네임3"/>
    ///  </AutoNamingList>
    ///</AutoNamingTable>
    ///</summary>  

    //이 Attribute를 통해 서버, 클라에 사용할 xml를 구분할 수 있습니다.
    [XmlRoot("AutoNamingTable")]
    [XmlOption(UsingFlags.Server)]
    public class AutoNamingContainer
    {
        /// <summary>
        /// Server-only table of candidate names, loaded from the AutoNamingList element.
        /// </summary>
        [XmlArray("AutoNamingList")]
        [XmlArrayItem("Data", typeof(AutoNamingData))]
        public List<AutoNamingData> items { get; set; }
    }
}
