/*
 * Holds the name list read from the server-side naming XML. Build points AutoNamingList at the
 * container's own list without copying it, and Release empties both the base Items collection and
 * that list.
 */
using System.Collections.Generic;
using System.Linq;
using Evdebex.Xml;

namespace Evdebex.AutoNaming
{
    public class AutoNamingTable : BaseTable<string, AutoNamingData, AutoNamingContainer, AutoNamingTable>
    {
        public List<AutoNamingData> AutoNamingList = new List<AutoNamingData>();
        /// <summary>
        /// 테이블 로드 후 호출
        /// container에 있는 데이터들 Build
        /// </summary>
        /// <param name="message"></param>
        /// <param name="container"></param>
        /// <param name="checkValidity"></param>
        protected override bool Build(ref string message, AutoNamingContainer container, bool checkValidity)
        {
            try
            {
                // This is a reference assignment, so AutoNamingList and container.items become the
                // same list object. A null container throws here, and the bare catch turns that
                // into a "Build Fail" message and a false result.
                AutoNamingList = container.items;
            }
            catch
            {
                message += string.Format("Build Fail : {0}\n", XmlFileName);
                return false;
            }

            message += string.Format("Build Success : {0}, {1} items\n", XmlFileName, Items.Count);
            return true;
        }

        /// <summary>
        /// 릴리즈에서 items와 AutoNamingList 정리
        /// </summary>
        public override void Release()
        {
            Items.Clear();
            AutoNamingList.Clear();
        }
    }
}
