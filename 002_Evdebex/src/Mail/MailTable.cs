/*
 * Indexes the XML mail rows by mail subtype on top of BaseTable; Build refills the lookup from a
 * loaded MailContainer and Release empties it.
 */
using Evdebex.Xml;

namespace Evdebex.Mail
{
    public class MailTable : BaseTable<short, MailSubTypeData, MailContainer, MailTable>
    {
        /*-----------------------------------------------------------------------------------------

        Protected Builder Implementation

        -----------------------------------------------------------------------------------------*/
        protected override bool Build( ref string message, MailContainer container, bool checkValidity )
        {
            // Clearing first lets Build run again on reload without keeping rows from an earlier
            // container.
            items.Clear();

            foreach ( MailSubTypeData item in container.items )
            {
                items.Add( item.mailSubType, item );
            }

            return true;
        }


        public override void Release()
        {
            items.Clear();
        }
    }
}
