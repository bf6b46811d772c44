/*
 * Inspector-driven status effect display: Play sends one configured PlayMaker event to every
 * assigned FSM, SetStatus writes a string-table label, and the cutscene methods forward to
 * GameManager.
 */
using HutongGames.PlayMaker;
using UnityEngine;

public class UIStatusEffect : MonoBehaviour
{
    [SerializeField]
    private PlayMakerFSM[] fsms;

    [SerializeField]
    private string playEventName;

    [SerializeField]
    private UILabelHelper statusLabel;

    public void Play()
    {
        // A null or empty FSM list makes Play do nothing.
        if (fsms == null || fsms.Length == 0)
        {
            return;
        }

        for (int idx = 0; idx < fsms.Length; ++idx)
        {
            fsms[idx].SendEvent(playEventName);
        }
    }

    public void SetStatus(string stringId)
    {
        // A missing label makes SetStatus a no-op.
        if (statusLabel == null)
        {
            return;
        }

        statusLabel.SetTextWithId(stringId);
    }

    public void PauseForCutscene()
    {
        MonoSingleton<GameManager>.instance.PauseForCutscene();
    }

    public void ResumeForCutscene()
    {
        MonoSingleton<GameManager>.instance.ResumeForCutscene();
    }
}
