/*
 * Shows a sponsor grade. It stores the grade, selects the style named after the enum value, and
 * fills the label from the string table. For example, Platinum selects style "Platinum" and the
 * key "Common_GradeDescForIcon_Platinum".
 */
using Evdebex.StringTable;
using Evdebex.Vip;
using Evdebex.Xml;
using UnityEngine;


namespace Champion.UI.Sponsor
{
    public class UISponsorGrade : MonoBehaviour
    {
        [SerializeField] private UIWidgetStyleController gradeStyle;
        [SerializeField] private UILabelHelper labelGrade;

        public VipGradeType Grade
        {
            get;
            private set;
        }

        public void Set(VipGradeType grade)
        {
            Grade = grade;

            if(gradeStyle != null)
            {
                string styleName = Grade.ToString();
                gradeStyle.Select(styleName);
            }

            if(labelGrade != null)
            {
                string itemKey = string.Format("Common_GradeDescForIcon_{0}", Grade);
                string gradeStr = StringTable.Instance.GetItem(itemKey);

                labelGrade.DoRefresh(gradeStr);
            }
        }
    }
}
