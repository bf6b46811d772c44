/*
 * Animates the change between the player's previous league division and the division that matches
 * the current score, using a score bar, emblem, description, particle effects and sounds. OnCreate
 * reads the player's profile and either shows the new-season text at once when the league has been
 * reset, or starts the StartPresentation coroutine. That coroutine steps division by division from
 * the previous ranking's division toward the score's division. For each band it calls PlayScoring
 * and waits for its share of _sliderDuration before updating the emblem, effects and text. It ends
 * with a closing effect and summary text, and shows the button whose FinishButton handler closes
 * the popup and restores game state.
 */
using Evdebex;
using Evdebex.DivisionLeague;
using TelteRex;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using StringTable = Evdebex.StringTable.StringTable;

public class UIChampionGradeChangePopup : UIPopupActivity
{
    [SerializeField]
    private UILabel _title;
    [SerializeField]
    private UISprite _leagueEmblem;
    [SerializeField]
    private UILabel _desc;
    [SerializeField]
    private UIScoringNaturalNumber scoring;
    [SerializeField]
    private GameObject _button;
    [SerializeField]
    private GameObject _slider;
    /// <summary>
    /// Percentage of the next grade's start score used as an overshoot below the band start on the
    /// first step of a drop; with 10 and a next start of 3000 the bar dips 300 below.
    /// </summary>
    public int _adjustmentsToPersent = 10;
    [SerializeField]
    private string[] _divisionSound;
    [SerializeField]
    private UILabel _rightLabel;
    [SerializeField]
    private string[] _emblemChangeSounds;

    /// <summary>
    /// Total slider time for the whole change; StartPresentation divides this field in place by the
    /// number of divisions crossed, so the stored value is overwritten.
    /// </summary>
    public float _sliderDuration = 2f;
    /// <summary>
    /// Effect sets indexed by division minus one, plus index 5 for the closing effect, so the array
    /// needs at least six entries.
    /// </summary>
    [SerializeField]
    private UIChampionGradeChangePopup.EffectList[] _effects;

    /// <summary>
    /// Instantiated particle systems keyed by prefab name, so replaying an effect reuses the same
    /// instance instead of instantiating it again.
    /// </summary>
    private Dictionary<string, ParticleSystem> _effectList = new Dictionary<string, ParticleSystem>();
    /// <summary>
    /// Profile fetched in OnCreate; its SCORE decides the current division, and its DIVISION is
    /// compared with that for the summary text.
    /// </summary>
    private DivisionRankingProfileData prevProfileData;
    private int division;

    /// <summary>
    /// Prefab groups per division for each outcome; a whole array or single entries may be null,
    /// because CreateEffect skips them.
    /// </summary>
    [Serializable]
    protected class EffectList
    {
        [SerializeField]
        private string title;
        public GameObject[] UpEffects;
        public GameObject[] DownEffects;
        public GameObject[] MaintainEffects;
    }

    /// <summary>
    /// Member names are formatted into string table keys by RefreshDescription, so renaming one
    /// changes which text is looked up.
    /// </summary>
    private enum eLeagueState
    {
        Elevation,
        Drop,
        Maintain
    }

    /// <summary>
    /// Returns before SetOnOK when no profile exists. After a league reset the slider is skipped
    /// and the button shown at once, using the stored DIVISION. Otherwise the division comes from
    /// SCORE and the animation runs as a coroutine, so SetOnOK is registered before the animation
    /// finishes.
    /// </summary>
    public override void OnCreate(Intent it)
    {
        long member_IDX = PCDataManager.instance.MEMBER_IDX;
        prevProfileData = DivisionLeagueManager.instance.GetProfileData(member_IDX);
        if(prevProfileData == null)
        {
            return;
        }
        if (DivisionLeagueManager.instance.IsLeagueReset)
        {
            division = prevProfileData.DIVISION;
            DivisionLeagueGrade grade = null;
            DivisionLeagueTable.Items.TryGetValue(division, out grade);
            string leagueGradeName = StringTable.Instance.GetItem(string.Format("Common_ChampionGradeLevel_{0}", grade.DivisionGrade));

            _slider.SetActive(false);
            _desc.text = StringTable.Instance.Format("Scene_AwardsCeremony_EvaluateFlow_LeagueGradeChangeDesc_NewSeason",leagueGradeName) + "\n";

            this.RefreshEmblemSprite(prevProfileData.DIVISION);
            this.OnButton();
        }
        else 
        {
            division = DivisionLeagueTable.Instance.GetDivisionGrade((int)prevProfileData.SCORE).DivisionGrade;
            StartCoroutine(StartPresentation());
        }
        SetOnOK(it);
    }
  
    /// <summary>
    /// Moves from preDivision, read from the previous ranking, to curDivision, derived from the
    /// current score. The slider is shown while the button and description stay hidden until the
    /// end.
    /// </summary>
    private IEnumerator StartPresentation()
    {
        int curDivision = DivisionLeagueTable.Instance.GetDivisionGrade((int)prevProfileData.SCORE).DivisionGrade;
        int preDivision = DivisionLeagueManager.instance.prevRanking.MyData.DIVISION;

        _slider.SetActive(true);
        _button.SetActive(false);
        _desc.cachedGameObject.SetActive(false);

        this.RefreshEmblemSprite(preDivision);

        DivisionLeagueGrade grade = null;

        DivisionLeagueTable.Items.TryGetValue(preDivision, out grade);

        // When the previous division has no table entry, the per-division steps are skipped and
        // only the closing effect, summary and button appear.
        if (grade != null)
        {
            if (curDivision < preDivision)
            {
                // Each crossed division gets an equal share: 2 seconds dropping from 4 to 2 gives
                // 1 second per step. The loop visits 4, 3 and 2, so there can be three waits, 3
                // seconds in total.
                _sliderDuration = _sliderDuration / (preDivision - curDivision);

                for (int division = preDivision; division >= curDivision; division--)
                {
                    DivisionLeagueGrade curGrade = null;
                    DivisionLeagueTable.Items.TryGetValue(division, out curGrade);

                    // Taken when the division number equals the number of table entries; that band
                    // is handled without a next grade, and its top is extrapolated instead.
                    if (DivisionLeagueTable.Items.Count == division)
                    {
                        int adjustments = curGrade.StartScore * _adjustmentsToPersent / 100;

                        DivisionLeagueGrade prevGrade = null;

                        DivisionLeagueTable.Items.TryGetValue(division - 1, out prevGrade);
                        // Without the grade below, the upper bound cannot be extrapolated, so this
                        // step is skipped together with its effect and sound.
                        if (prevGrade == null)
                        {
                            continue;
                        }


                        _rightLabel.text = StringTable.Instance.GetItem("Scene_AwardsCeremony_EvaluateFlow_Trophy_LastGradeValue");
                        // The upper bound mirrors the width of the band below: starts of 3000 here
                        // and 2000 below give 2*3000-2000 = 4000. The bar runs from the stored
                        // score down to the previous division's start score.
                        PlayScoring(prevProfileData.SCORE, grade.StartScore, grade.StartScore, (curGrade.StartScore * 2) - prevGrade.StartScore, _sliderDuration);

                        yield return new WaitForSeconds(_sliderDuration);
                    }
                    else
                    { 
                        DivisionLeagueGrade nextGrade = null;
                        DivisionLeagueTable.Items.TryGetValue(division + 1, out nextGrade);

                        // A missing grade on either side ends the whole loop, not just this step,
                        // and control moves straight to the closing effect.
                        if(curGrade == null || nextGrade == null)
                            break;
                        
                        // The overshoot is only used on the first step; a 10 percent setting with
                        // a next start of 3000 gives 300.
                        int adjustments = nextGrade.StartScore * this._adjustmentsToPersent / 100;
                        this._rightLabel.text = StringTable.Instance.Format("Scene_AwardsCeremony_EvaluateFlow_Trophy_EndValue", nextGrade.StartScore - 1);

                        long from = 0;
                        long to = 0;
                        long min = 0;
                        long max = 0;

                        // First step: the bar starts at this band's start and sinks below it by
                        // the overshoot. A start of 2000 and a next start of 3000 give 2000 to
                        // 1700 on a 1700 to 2999 range.
                        if (division == preDivision)
                        {
                            from = curGrade.StartScore;
                            to = curGrade.StartScore - adjustments;
                            min = (curGrade.StartScore - adjustments);
                            max = nextGrade.StartScore -1;
                        }
                        else
                        {
                            // Later steps drain from the top of the band, ending at the actual
                            // score in the final division and at the band start otherwise.
                            from = nextGrade.StartScore -1;
                            to = division == curDivision ? prevProfileData.SCORE : curGrade.StartScore;
                            min = curGrade.StartScore;
                            max = nextGrade.StartScore - 1;
                        }

                        PlayScoring(from,to, min, max, _sliderDuration);
                        yield return new WaitForSeconds(_sliderDuration);


                        // Shows the emblem for this division, with the number held at 1 or above.
                        this.RefreshEmblemSprite(((division - 1) < 1) ? 1 : division);
                        this.RefreshDescription(curGrade.DivisionGrade, UIChampionGradeChangePopup.eLeagueState.Drop);
                    }
                    // Runs for every drop step that was not skipped, including the branch for the
                    // last table entry, so _effects needs an entry at division minus one.
                    this.CreateEffect(this._effects[division - 1].DownEffects, this._leagueEmblem.transform);
                    AudioController.Play(this._emblemChangeSounds[0]);
                }
            }
            else
            {
                // A maintained division divides by 1 rather than zero. Rising from 2 to 4 with 2
                // seconds gives 1 second per step over the three steps 2, 3 and 4.
                _sliderDuration = _sliderDuration / ((curDivision - preDivision == 0 ? 1 : curDivision - preDivision));

                for (int division = preDivision; division <= curDivision; division++)
                {
                    DivisionLeagueGrade curGrade = null;
                    DivisionLeagueTable.Items.TryGetValue(division, out curGrade);

                    DivisionLeagueGrade nextGrade = null;
                    DivisionLeagueTable.Items.TryGetValue(division + 1, out nextGrade);

                    this.RefreshEmblemSprite(division);

                    long from = 0;
                    long to = 0;
                    long min = 0;
                    long max = 0;

                    // A band with a next grade fills from its start to its top, or to the actual
                    // score in the final division.
                    if (curGrade != null && nextGrade != null)
                    {
                        from = curGrade.StartScore;
                        to = division == curDivision ? prevProfileData.SCORE : nextGrade.StartScore - 1;
                        min = curGrade.StartScore;
                        max = nextGrade.StartScore - 1;

                        this._rightLabel.text = StringTable.Instance.Format("Scene_AwardsCeremony_EvaluateFlow_Trophy_EndValue", nextGrade.StartScore - 1);
                    }
                    else
                    {
                        // The top band has no next grade. The bar runs from the previous
                        // division's start to the score, and max is twice this start minus the one
                        // below, raised to the score if the score is higher. Starts of 3000 and
                        // 2000 with a score of 4500 give 4500 instead of 4000.
                        DivisionLeagueGrade prevGrade = null;
                        DivisionLeagueTable.Items.TryGetValue(division - 1, out prevGrade);

                        _rightLabel.text = StringTable.Instance.GetItem("Scene_AwardsCeremony_EvaluateFlow_Trophy_LastGradeValue");
                        from = grade.StartScore;
                        to = prevProfileData.SCORE;
                        min =grade.StartScore;
                        max = (curGrade.StartScore * 2) - prevGrade.StartScore;
                        max = max <= prevProfileData.SCORE ? prevProfileData.SCORE : max;
                   
                    }
                    PlayScoring(from, to, min, max, _sliderDuration);
                    yield return new WaitForSeconds(_sliderDuration);


                    // Reaching the target, or not moving at all, plays the maintain effect and
                    // text for curDivision. Intermediate steps on the way up show the elevation
                    // text naming the next grade.
                    if (curDivision == preDivision || curDivision == division)
                    {
                        this.CreateEffect(this._effects[division - 1].MaintainEffects, this._leagueEmblem.transform);
                        this.RefreshDescription(curDivision, UIChampionGradeChangePopup.eLeagueState.Maintain);
                    }
                    else if (curDivision > preDivision)
                    {
                        this.CreateEffect(this._effects[division - 1].UpEffects, this._leagueEmblem.transform);
                        this.RefreshDescription(nextGrade.DivisionGrade, UIChampionGradeChangePopup.eLeagueState.Elevation);
                    }
                    // Index 2 is played on a rise and 1 when the division is kept; drops use index
                    // 0.
                    AudioController.Play(this._emblemChangeSounds[(preDivision < curDivision) ? 2 : 1]);
                }
            }
        }

        // The closing effect comes from slot 5 and follows the overall direction, not the
        // individual step.
        if (curDivision > preDivision)
        {
            this.CreateEffect(this._effects[5].UpEffects, this._leagueEmblem.transform);
        }
        else if (curDivision == preDivision)
        {
            this.CreateEffect(this._effects[5].MaintainEffects, this._leagueEmblem.transform);
        }
        else
        {
            this.CreateEffect(this._effects[5].DownEffects, this._leagueEmblem.transform);
        }

        // After a short pause the slider is hidden, the summary text for curDivision is set, and
        // the button is shown.
        yield return new WaitForSeconds(1.5f);
        _slider.SetActive(false);
        _desc.text = StringTable.Instance.Format(this.GetLeagueDesString(), new object[]{
            StringTable.Instance.GetItem(string.Format("Common_ChampionGradeLevel_{0}", curDivision))})+"\n";
        OnButton();

        yield return null;
    }
    /// <summary>
    /// The first request for a prefab name instantiates it under parent, or under this popup when
    /// parent is null, and resets its local position and scale. It also schedules ApplyRenderQueue
    /// 0.1 seconds later if an AdjustRenderQueue is present. Later requests with the same name only
    /// replay the stored particle system.
    /// </summary>
    private void CreateEffect(GameObject effectObj, Transform parent = null)
    {
        ParticleSystem particle = null;
        _effectList.TryGetValue(effectObj.name, out particle);
        if (particle == null)
        {
            GameObject effectInstance = GameObject.Instantiate<GameObject>(effectObj);
            effectInstance.transform.parent = parent != null ? parent : this.transform;
            effectInstance.transform.localPosition = Vector3.zero;
            effectInstance.transform.localScale = Vector3.one;
            particle = effectInstance.GetComponent<ParticleSystem>();

            _effectList.Add(effectObj.name, particle);
            AdjustRenderQueue rendQueuefilter = effectInstance.GetComponent<AdjustRenderQueue>();

            if (rendQueuefilter != null)
            {
                rendQueuefilter.Invoke("ApplyRenderQueue", 0.1f);
            }
        }
        particle.Play();
    }

    /// <summary>
    /// Plays each non-null prefab in the group and ignores a null group, so effect slots can be
    /// left unset.
    /// </summary>
    private void CreateEffect(GameObject[] effectObj, Transform parent = null)
    {
        if (effectObj == null)
        {
            return;
        }

        for (int i = 0; i < effectObj.Length; i++)
        {
            if (effectObj[i] == null)
            {
                continue;
            }
            this.CreateEffect(effectObj[i], parent);
        }
    }

    private void OnButton()
    {
        _button.SetActive(true);
    }
    
    private void RefreshEmblemSprite(int division)
    {
        _leagueEmblem.spriteName = Constants.GetDivisionGradeIconName(division);
        _leagueEmblem.ResetAspectRatio();
    }

    /// <summary>
    /// Builds the key from the state name, so Drop selects the key ending in _Drop, and fills it
    /// with the grade name for the given number. It also shows the description again after it was
    /// hidden at the start of the presentation.
    /// </summary>
    private void RefreshDescription(int curDivision, eLeagueState leagueState)
    {
        string gradeName = StringTable.Instance.GetItem(string.Format("Common_ChampionGradeLevel_{0}", curDivision));
        string descKey = string.Format("Scene_AwardsCeremony_EvaluateFlow_LeagueGradeChangeDesc_{0}", leagueState.ToString());
        _desc.cachedGameObject.SetActive(true);
        _desc.text = StringTable.Instance.Format(descKey, gradeName);
    }

    /// <summary>
    /// Picks the summary key by comparing the score's division with the profile's stored DIVISION:
    /// equal gives Maintain, higher gives Elevation and lower gives Drop.
    /// </summary>
    private string GetLeagueDesString()
    {
        int grade = DivisionLeagueTable.Instance.GetDivisionGrade((int)prevProfileData.SCORE).DivisionGrade;
        int divison = prevProfileData.DIVISION;
        if (grade == divison)
        {
            return "Scene_AwardsCeremony_EvaluateFlow_LeagueGradeChangeDesc_NewLeague_Maintain";
        }
        else if (grade > divison)
        {
            return "Scene_AwardsCeremony_EvaluateFlow_LeagueGradeChangeDesc_NewLeague_Elevation";
        }
        return "Scene_AwardsCeremony_EvaluateFlow_LeagueGradeChangeDesc_NewLeague_Drop";
    }

    public override void OnClose()
    {
    }

    /// <summary>
    /// Closes the popup, reapplies the equipped glove and costume, turns off the award camera,
    /// re-enables music and resets the sequence time scale to 1, then calls OnOK.
    /// </summary>
    public void FinishButton()
    {
        UIPopupManager.instance.ClosePopup();
        GameItemManager.instance.ApplyMyEquipGlove();
        GameItemManager.instance.ApplyMyEquipCostume();
        CameraExtension.instance.awardCamera.SetActive(false);
        AudioController.Instance.musicEnabled = true;
        TimeEx.sequenceTimeScale = 1f;
        OnOK();
    }

    /// <summary>
    /// Sets the display's start value and range, then animates it to the target over duration; does
    /// nothing when no display is assigned.
    /// </summary>
    private void PlayScoring(long from,long to, long min, long max, float duration)
    {
        if (scoring != null)
        {
            scoring.Init(from, min, max);
            scoring.Play(to, duration);
        }
    }
}
