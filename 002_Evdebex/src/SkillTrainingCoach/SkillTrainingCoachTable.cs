/*
 * Loads coach upgrade rows keyed by level and looks one up by level.
 */
using Evdebex.Xml;

namespace Evdebex.SkillTrainingCoach
{
    public class SkillTrainingCoachTable : BaseTable<int, SkillTrainingCoachItemData, SkillTrainingCoachContainer, SkillTrainingCoachTable>
    {
        public override void Release()
        {
            items.Clear();
        }

        /// <summary>
        /// Adds rows in file order keyed by TrainnerLevel. The first repeated level appends the
        /// file name and level to message and returns false. checkValidity is not read.
        /// </summary>
        protected override bool Build(ref string message, SkillTrainingCoachContainer container, bool checkValidity)
        {
            foreach (SkillTrainingCoachItemData item in container.SkillTraininCoachs)
            {
                if (items.ContainsKey(item.TrainnerLevel))
                {
                    message += string.Format("Build Failed : {0}\n", XmlFileName);
                    message += string.Format("  [Cause: TrainnerLevel:{0} is Duplicate!]\n", item.TrainnerLevel);
                    return false;
                }

                items.Add(item.TrainnerLevel, item);
            }

            message += string.Format("Build Success : {0}, {1} items\n", XmlFileName, items.Count);
            return true;
        }

        /// <summary>
        /// Returns the row for that level, or null when no row has it or the table has been
        /// released.
        /// </summary>
        public SkillTrainingCoachItemData GetSkillTrainingCoachItemData(int CoachLevel)
        {
            SkillTrainingCoachItemData newSkillTrainingCoachItem = null;
            items.TryGetValue(CoachLevel, out newSkillTrainingCoachItem);

            return newSkillTrainingCoachItem;
        }
    }
}
