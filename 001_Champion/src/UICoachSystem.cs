/*
 * Shows the selected coach in the detail panel. RefeshCoach swaps in the coach's animated 2D
 * illustration or, when none exists, a static texture, then fills the talk bubble and name and
 * darkens the art when the coach has no status. Animated illustrations are created once per coach
 * ID, cached in coachAnimationMeshs, and only toggled on later visits. While TrainingManager
 * reports a level or stat work script, FixedUpdate rewrites the talk bubble about once a second
 * with the stat name and remaining time.
 */
using Evdebex;
using Evdebex.Coach;
using Evdebex.StringTable;
using Evdebex.Xml;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// UI 코치 시스템 
/// </summary>
public class UICoachSystem : MonoBehaviour
{
    [SerializeField]
    private UIResourceTexture _coachTexture;

    [SerializeField]
    private UILabel _coachTalk;

    [SerializeField]
    private UILabel coach_name;

    [SerializeField]
    private Animation _textBoxAnimation;

    Coach _coach;
    CoachStatus _status;
    /// <summary>
    /// Adds up fixed step time between talk-bubble rewrites; it is reset to zero after each
    /// rewrite.
    /// </summary>
    float textRefreshTimer = 0;

    [SerializeField]
    GameObject _haloEffectPrefab;

    /// <summary>
    /// Animation component of the mesh currently shown; recolored and muted on every refresh.
    /// </summary>
    private Mesh2DAnimation mesh2DAnim;
    private Dictionary<int, GameObject> coachAnimationMeshs = new Dictionary<int, GameObject>();
    private GameObject _haloEffectObj;

    public void RefeshCoach(Coach coach)
    {
        // The halo is created lazily on the first call and then reused; only its visibility
        // changes afterwards.
        if (_haloEffectObj == null)
        {
            _haloEffectObj = NGUITools.AddChild(gameObject, _haloEffectPrefab);
            if (_haloEffectObj != null)
            {
                _haloEffectObj.transform.localPosition = new Vector3(-6, 213, 0);
            }
        }

        // A full rebuild happens only on the first call or when the coach ID changes; the same
        // coach only refreshes its status and script and keeps the art already shown.
        if (_coach == null || _coach.Coach_ID != coach.Coach_ID)
        {
            _coach = coach;
            _status = MonoSingleton<TrainingManager>.instance.GetCoachStatus(coach.Coach_ID);
            
            _coachTalk.text = MonoSingleton<TrainingManager>.instance.GetCoachScript(coach.Coach_ID);

            // Hides every cached mesh first, so only the selected coach's mesh ends up visible.
            OnAll2DMeshDeactive();

            GameObject coachMesh2D = null;
            if (coachAnimationMeshs.ContainsKey(coach.Coach_ID))
            {
                coachMesh2D = coachAnimationMeshs[coach.Coach_ID];
                coachMesh2D.SetActive(true);
                // A cached mesh is re-parented to this object as it is shown again.
                coachMesh2D.transform.parent = transform;
            }
            else
            {
                GameObject coach2DPrefab = MonoSingleton<TrainingManager>.instance.GetCoach2DAnimationIllust(coach.Coach_ID);
                if (coach2DPrefab != null)
                {
                    coachMesh2D = NGUITools.AddChild(gameObject, coach2DPrefab);
                    coachAnimationMeshs.Add(coach.Coach_ID, coachMesh2D);
                }
            }

            // The static texture is visible only when no animated mesh exists for this coach.
            _coachTexture.cachedGameObject.SetActive(coachMesh2D == null);
            if (coachMesh2D != null)
            {
                // The mesh is turned 180 degrees about Y and scaled 9x in X and Y.
                coachMesh2D.transform.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
                coachMesh2D.transform.localScale = new Vector3(9, 9, 1);
                mesh2DAnim = coachMesh2D.GetComponent<Mesh2DAnimation>();
            }
            else
            {
                _coachTexture.mainTexture = MonoSingleton<TrainingManager>.instance.GetCoachIllust(coach.Coach_ID);
            }
        }
        else
        {
            _coach = coach;
            _status = MonoSingleton<TrainingManager>.instance.GetCoachStatus(coach.Coach_ID);
            _coachTalk.text = MonoSingleton<TrainingManager>.instance.GetCoachScript(coach.Coach_ID);
        }

        // Mouth turned off; the whole mesh is black when the coach has no status and white
        // otherwise, matching the texture tint set below.
        if (mesh2DAnim != null)
        {
            mesh2DAnim.SetActiveMouth(false);
            mesh2DAnim.ChangeAllColor(_status == null ? Color.black : Color.white);
        }

        if(_haloEffectObj != null)
        {
            // The halo is shown only for a coach with no status.
            _haloEffectObj.SetActive(_status == null);
        }

        coach_name.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(coach.Name);
        _coachTexture.color = _status == null ? Color.black : Color.white;
        _textBoxAnimation.Play();
    }

    private void OnAll2DMeshDeactive()
    {
        foreach (var item in coachAnimationMeshs)
        {
            item.Value.SetActive(false);
        }
    }

    void FixedUpdate()
    {
        if (MonoSingleton<TrainingManager>.instance.GetScriptState() == TrainingManager.CoachScriptState.LEVEL_WORK ||
            MonoSingleton<TrainingManager>.instance.GetScriptState() == TrainingManager.CoachScriptState.STAT_WORK)
        {
            textRefreshTimer += Time.fixedDeltaTime;
            // With a fixed step of 0.02 s this fires after 50 steps. The current script is
            // formatted with the stat name and the remaining time, and the result is wrapped in
            // the bubble's base color format.
            if (textRefreshTimer >= 1f && _status != null)
            {
                // The task value is cast to a StatType, so this assumes the running task is a stat
                // task.
                string str = StringTableExtension.GetStatName(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance, (Evdebex.Stat.StatType)_status.TaskValue);
                string scriptTemp = string.Format(MonoSingleton<TrainingManager>.instance.GetCurrentScript(), str, BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetRemainTimeString(_status.GetRemainTime()));
                _coachTalk.text = string.Format(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_Coach_SpeechBubble_BaseTextColor"), scriptTemp);
                textRefreshTimer = 0f;
            }
        }
    }
}
