/*
 * Shows the title of the background music that is playing, and switches between an on object and
 * an off object depending on whether a title was found. Each enable refreshes the display once and
 * starts a coroutine that waits for the current track to end, refreshes again, and repeats while
 * music keeps playing. Titles come from the string table's bgm title category, keyed by the clip
 * name of the audio object's sub item or else by its audio ID.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Evdebex;
using Evdebex.StringTable;
using Evdebex.Xml;

namespace Champion.UI
{
    public class UIMusicInfo : MonoBehaviour
    {
        [SerializeField]
        UILabelHelper labelMusicInfo;

        [SerializeField]
        private GameObject goOnState;

        [SerializeField]
        private GameObject goOffState;

        void OnEnable()
        {
            UpdateMusicInfo();
            StartCoroutine(WaitNextMusic());
        }

        string GetMusicName(AudioObject audioObject)
        {
            // A missing audio object yields no title, which the caller treats as no music.
            if (audioObject == null)
                return null;

            string tag = null;
            if (audioObject.subItem != null)
            {
                tag = audioObject.subItem.Clip.name;
            }
            else
            {
                tag = audioObject.audioID;
            }

            return BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItemName(Evdebex.StringTable.StringItemCategory.bgmTitle, tag);
        }

        void UpdateMusicInfo()
        {
            string name = null;

            // With music turned off, the name stays null and the off state is shown.
            if (SingletonMonoBehaviour<AudioController>.Instance.musicEnabled)
            {
                AudioObject music = AudioController.GetCurrentMusic();
                name = GetMusicName(music);
            }

            bool isOn = !string.IsNullOrEmpty(name);

            if (labelMusicInfo != null)
            {
                // A label without a string ID takes the raw title; a label with one passes the
                // title to DoRefresh as its value.
                if (string.IsNullOrEmpty(labelMusicInfo.StringId))
                {
                    labelMusicInfo.Text = name;
                }
                else
                {
                    labelMusicInfo.DoRefresh(name);
                }
            }

            if (goOnState != null)
            {
                goOnState.SetActive(isOn);
            }

            if (goOffState != null)
            {
                goOffState.SetActive(!isOn);
            }
        }

        IEnumerator WaitNextMusic()
        {
            // Nothing is tracked when the audio controller is missing or music is disabled at
            // enable time.
            if (SingletonMonoBehaviour<AudioController>.DoesInstanceExist() == false || SingletonMonoBehaviour<AudioController>.Instance.musicEnabled == false)
                yield break;

            AudioObject music = null;

            do
            {
                music = AudioController.GetCurrentMusic();
                if (music != null)
                {
                    // Waits in real time for the track's remaining time, then one more frame so
                    // the next track is current before the refresh.
                    yield return YieldInstructionCache.WaitForSecondsRealtime(music.timeUntilEnd);
                    yield return null;
                    UpdateMusicInfo();
                }

                // This frame keeps the loop from repeating within one frame; the loop stops once
                // no music is current.
                yield return null;
            }
            while (music != null);
        }
    }
}
