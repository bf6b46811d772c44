/*
 * Instantiates a Resources prefab under one of the out-game tutorial manager's anchor objects when
 * the state is entered, and destroys it again when the state exits. OnEnter picks the anchor from
 * type and parents the clone with zeroed local position and unit scale. For the two Custom01 slots
 * it also raises the anchor depth to 500 and fills a caster text label from the string table. Each
 * clone is kept in its own field, so OnExit destroys only what this action created and resets the
 * depth of the anchors it raised. OnEnter always calls Finish in the frame it runs, whether or not
 * anything was created.
 */
using UnityEngine;
using System.Collections.Generic;
using HutongGames.PlayMaker;
using Evdebex.StringTable;
using Evdebex.Xml;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("Tutorial Extension")]
    [Tooltip("Out Game 튜토리얼 UI 를 타겟 게임오브젝트에 붙입니다.")]
    public class AttachOutGameTutorialUI : FsmStateAction
    {
        /// <summary>
        /// Selects which manager anchor receives the clone: Dimmed uses _custom01_Back, Custom01_00
        /// uses _custom01_0, Custom01_01 uses _custom01_1 and Custom02 uses _custom02_0.
        /// </summary>
        public enum UIType
        {
            Dimmed,     //디밍뒤에 위치
            Custom01_00,//커스텀 위치에 붙을것
            Custom01_01,//커스텀 위치에 붙을것
            Custom02,   //커스텀 위치에 붙을것
        }

        [RequiredField]
        [Tooltip("Tutorial Manager에 현재 등록된 값을 들고 있는다.")]
        public UIType type;
        [RequiredField]
        [Tooltip("자식으로 붙게될 오브젝트 path")]
        public string attachItemPath;
        [RequiredField]
        [Tooltip("StringID")]
        public string stringID;

        /// <summary>
        /// There is one field per slot, so OnExit can tell which clones this action made; a slot
        /// that OnEnter never filled stays null and is skipped on exit.
        /// </summary>
        private GameObject  dimmed;
        private GameObject  newObj01;
        private GameObject  newObj02;
        private GameObject newObj03;

        public override void Reset()
        {
            base.Reset();
        }

        public override void OnEnter()
        {
            OutGameTutorialManager tutorialMgr = MonoSingleton<OutGameTutorialManager>.instance;
            // The prefab is loaded here only to test that the path resolves, and each case loads
            // it again before instantiating; when the path does not resolve, nothing is created.
            if (Resources.Load(attachItemPath) != null)
            {
                switch (type)
                {
                    case UIType.Dimmed:
                        dimmed = Object.Instantiate(Resources.Load(attachItemPath)) as GameObject;
                        // SetParent keeps the world position by default, so local position and
                        // scale are reset right after to sit the clone exactly on the anchor.
                        dimmed.transform.SetParent(tutorialMgr._custom01_Back.transform);
                        dimmed.transform.localPosition = Vector3.zero;
                        dimmed.transform.localScale = Vector3.one;
                        break;
                    case UIType.Custom01_00:
                        // Unlike the Dimmed case, this anchor is null-checked, so a missing custom
                        // slot simply creates nothing.
                        if (tutorialMgr._custom01_0 != null)
                        {
                            newObj01 = Object.Instantiate(Resources.Load(attachItemPath)) as GameObject;
                            newObj01.transform.SetParent(tutorialMgr._custom01_0.transform);
                            newObj01.transform.localPosition = Vector3.zero;
                            newObj01.transform.localScale = Vector3.one;
                            // Raises the anchor's depth to 500; OnExit calls ResetDepth on this
                            // same anchor only when newObj01 exists.
                            tutorialMgr._custom01_0.SetDepth(500);
                            SetCasterTextObject(newObj01, stringID);
                        }
                        break;
                    case UIType.Custom01_01:
                        if (tutorialMgr._custom01_1 != null)
                        {
                            newObj02 = Object.Instantiate(Resources.Load(attachItemPath)) as GameObject;
                            newObj02.transform.SetParent(tutorialMgr._custom01_1.transform);
                            newObj02.transform.localPosition = Vector3.zero;
                            newObj02.transform.localScale = Vector3.one;
                            tutorialMgr._custom01_1.SetDepth(500);
                            SetCasterTextObject(newObj02, stringID);
                        }
                        break;
                    case UIType.Custom02:
                        if (tutorialMgr._custom02_0 != null)
                        {
                            newObj03 = Object.Instantiate(Resources.Load(attachItemPath)) as GameObject;
                            newObj03.transform.SetParent(tutorialMgr._custom02_0.transform);
                            newObj03.transform.localPosition = Vector3.zero;
                            newObj03.transform.localScale = Vector3.one;

                            //강제로 텍스트덮어쓰기
                            UISkillCoachBtnText coach = newObj03.GetComponent<UISkillCoachBtnText>();
                            if (coach != null && string.Compare(stringID, "Empty") != 0)
                            {
                                coach.SetText(BaseTable<LangId, Dictionary<string, string>, StringContainer, Evdebex.StringTable.StringTable>.Instance.GetItem(stringID));
                            }
                        }
                        break;
                }
            }
            Finish();
        }

        public override void OnExit()
        {
            base.OnExit();
            // Depth is reset only for the two Custom01 anchors, which matches the two slots whose
            // depth OnEnter raises.
            OutGameTutorialManager tutorialMgr = MonoSingleton<OutGameTutorialManager>.instance;
            if (dimmed != null)
            {
                Object.DestroyObject(dimmed);
            }

            if (newObj01 != null)
            {
                tutorialMgr._custom01_0.ResetDepth();
                Object.DestroyObject(newObj01);
            }

            if (newObj02 != null)
            {
                tutorialMgr._custom01_1.ResetDepth();
                Object.DestroyObject(newObj02);
            }

            if (newObj03 != null)
            {
                Object.DestroyObject(newObj03);
            }
        }

        /// <summary>
        /// Looks up nameStringID in the string table and writes the result into the
        /// TutorialCasterText label on obj; a null obj, or an obj without that component, is left
        /// unchanged.
        /// </summary>
        public void SetCasterTextObject(GameObject obj, string nameStringID)
        {
            if (obj != null)
            {
                TutorialCasterText caster = obj.GetComponent<TutorialCasterText>();
                if (caster != null)
                {
                    caster.text.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, Evdebex.StringTable.StringTable>.Instance.GetItem(nameStringID);
                }
            }
        }
    }
}
