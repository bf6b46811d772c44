/*
 * Fills a tutorial NPC clear mark with a fixed localized title and a description chosen by the
 * NPC_ID in the intent.
 */
using Evdebex.Xml;
using Evdebex.StringTable;
using UnityEngine;

    public class UITutorialClearMark : MonoBehaviour
    {
        [SerializeField]
        private UILabel _title;

        [SerializeField]
        private UILabel _type;

        private string npcId;

        public void OnCreate(Intent it)
        {
            npcId = (string)it["NPC_ID"];

            _title.text = Evdebex.StringTable.StringTable.Instance.GetItem("Scene_ArcadeNpcSelect_TutorialNpc_Title");

            // The key is built from the id, so an id of "3" reads
            // "Scene_ArcadeNpcSelect_TutorialNpc_Desc_3"; the cast above needs a string value.
            string descKey = string.Format("Scene_ArcadeNpcSelect_TutorialNpc_Desc_{0}", npcId);
            _type.text = Evdebex.StringTable.StringTable.Instance.GetItem(descKey);
        }
    }
