/*
 * Tutorial overlay that shows captions looked up in the string table and lets the player skip the
 * running tutorial mode, with the back action treated as a skip.
 */
using Evdebex.StringTable;
using UnityEngine;

namespace Champion
{
    public class UITutorialPanel : UIPanelActivity, IBackable
    {
        [SerializeField]
        private UIDialog Dialog;

        public void ShowCaption(string stringId)
        {
            if(Dialog != null)
            {
                string caption = StringTable.Instance.GetItem(stringId);
                Dialog.Show(caption);
            }
        }

        /// <summary>
        /// Acts on the game manager's current mode: the intro tutorial mode is skipped, the
        /// tutorial fight mode skips its outro, and any other mode is left alone.
        /// </summary>
        public void Skip()
        {
            if(MonoSingleton<GameManager>.instance.curGameMode.ModeId == GameType.IntroTutorialMode)
            {
                IntroTutorialMode introMode = MonoSingleton<GameManager>.instance.curGameMode as IntroTutorialMode;
                introMode.Skip();
            }

            if(MonoSingleton<GameManager>.instance.curGameMode.ModeId == GameType.TutorialFightMode)
            {
                TutorialFightMode fightMode = MonoSingleton<GameManager>.instance.curGameMode as TutorialFightMode;
                fightMode.SkipOutro();
            }
        }

        /// <summary>
        /// Reports true after calling Skip, whatever the current mode is.
        /// </summary>
        public bool Back()
        {
            Skip();
            return true;
        }
    }
}
