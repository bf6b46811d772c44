/*
 * Instantiates a Resources prefab under a named attach point held by the intro tutorial manager,
 * then hands the clone back to that manager according to type. OnEnter resolves the target by name
 * and raises its depth unless it is the round panel. It then parents the clone with zeroed
 * position and unit scale. Finally it registers the clone through the matching Set method, passing
 * stringID for the text, mission and caster variants.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using Evdebex.StringTable;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("Tutorial Extension")]
    [Tooltip("튜토리얼 UI 를 타겟 게임오브젝트에 붙입니다.")]
    public class AttachTutorialUI : FsmStateAction
    {
        /// <summary>
        /// Decides which manager setter receives the new object; only Text, Mission and CasterText
        /// make use of stringID.
        /// </summary>
        public enum UIType
        {
            ActionImage,
            Text,
            Dimmed,
            Mission,
            CasterText,
            GuideImage,
        }

        [RequiredField]
        [Tooltip("Tutorial Manager에 현재 등록된 값을 들고 있는다.")]
        public UIType type;
        [RequiredField]
        [Tooltip("부모로 지정할 타겟 오브젝트 (IntroTutorialManager가 들고 있음.)")]
        public string targetName;
        [RequiredField]
        [Tooltip("자식으로 붙게될 오브젝트 path")]
        public string attachItemPath;
        [RequiredField]
        [Tooltip("Text 및 Mission 프리팹에서 사용 된다.)")]
        public string stringID = "Empty";

        public override void Reset()
        {
            base.Reset();
            targetName = string.Empty; 
        }

        public override void OnEnter()
        {
            // The literal target name "Empty" makes the action do nothing; Reset sets targetName
            // to an empty string instead, which does not match this check and goes on to the
            // lookup.
            if (targetName.CompareTo("Empty") == 0)
            {
                return;
            }

            AddTutorialUIPosition targetUI = MonoSingleton<IntroTutorialManager>.instance.GetAttachPositionGameObject(targetName);
            if (targetUI != null)
            {
                // Every target except RoundPanel is raised to depth 500.
                if (targetName.CompareTo("RoundPanel") != 0)
                    targetUI.SetDepth(500);

                if (Resources.Load(attachItemPath) != null)
                {
                    // Only one guide image is kept at a time: if the manager already holds one, no
                    // second clone is made.
                    if (type == UIType.GuideImage && MonoSingleton<IntroTutorialManager>.instance.attachGuideUI != null)
                    {
                        return;
                    }

                    GameObject newObj = Object.Instantiate(Resources.Load(attachItemPath)) as GameObject;
                    newObj.transform.SetParent(targetUI.transform);
                    newObj.transform.localPosition = Vector3.zero;
                    newObj.transform.localScale = Vector3.one;

                    switch (type)
                    {
                        case UIType.ActionImage:
                            MonoSingleton<IntroTutorialManager>.instance.SetActionImageObject(newObj);
                            break;
                        case UIType.GuideImage:
                            MonoSingleton<IntroTutorialManager>.instance.SetGuideImageObject(newObj);
                            break;
                        case UIType.Text:
                            MonoSingleton<IntroTutorialManager>.instance.SetTextObject(newObj);
                            // The Text prefab's TutorialTextGuideItem is given the stringID
                            // itself, not a string already looked up from the table.
                            TutorialTextGuideItem tutoText = newObj.GetComponent<TutorialTextGuideItem>();
                            if (tutoText != null)
                            {
                                tutoText.SetText(stringID);
                            }
                            break;
                        case UIType.Dimmed:
                            MonoSingleton<IntroTutorialManager>.instance.SetDimmedObject(newObj);
                            break;
                        case UIType.Mission:
                            MonoSingleton<IntroTutorialManager>.instance.SetMissionObject(newObj, stringID);
                            break;
                        case UIType.CasterText:
                            MonoSingleton<IntroTutorialManager>.instance.SetCasterTextObject(newObj, stringID);
                            break;
                    }
                }
            }
            Finish();
        }
    }
}
