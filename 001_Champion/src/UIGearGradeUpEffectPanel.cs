/*
 * Passes the Intent received by HandleContext to every CallGearGradeUpPopup component on the
 * NPC-tagged objects once the next scene change ends. It then unsubscribes, so the hand-over
 * happens once per OnEnter.
 */
using System.Collections.Generic;

using UnityEngine;

using Champion.SceneManagement;


using TelteRex.Util;


public class UIGearGradeUpEffectPanel : UIPanelActivity
{
    /// <summary>
    /// Must be set by HandleContext before the scene change ends in order to reach the popups.
    /// </summary>
    private Intent _context;

    public override void OnEnter()
    {
        MonoSingleton<GameManager>.instance.onSceneChangeEnd += OnSceneChangeEnd;
    }

    private void OnSceneChangeEnd(GameSceneData data)
    {
        List<GameObject> objs = MonoSingleton<GameManager>.instance.sceneManager.GetTargetObjects(TargetTag.NPC);

        if (objs != null)
        {
            CallGearGradeUpPopup target = null;
            foreach (GameObject o in objs)
            {
                target = o.GetComponent<CallGearGradeUpPopup>();
                if (target != null)
                {
                    target.SetPopupData(_context);
                }
            }
        }

        MonoSingleton<GameManager>.instance.onSceneChangeEnd -= OnSceneChangeEnd;
    }

    public override void HandleContext(Intent it)
    {
        _context = it;
    }
}
