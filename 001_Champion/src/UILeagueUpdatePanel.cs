/*
 * Runs the league award ceremony. The award list is sorted by rank, and a podium sequence shows up
 * to three winners. Each award entry is then walked onto the stage in turn and dressed in that
 * member's glove, costumes and ritual-tool belt effect, and it gets an info panel, a rank sound
 * and a pose. Two scene characters alternate, picked by the parity of a 0–3 stage position, so one
 * can walk in while the other stays; the idle one is hidden once the ceremony ends and after each
 * browse step. OnActionStart drives the timed run, SkipEvent cuts it short and jumps to the local
 * player, and the prev/next buttons then cycle through entries with forward or backward move
 * sequences. Each pose is followed by a self-rescheduling random gesture loop, which the panel
 * hands back to the game mode when the player moves on.
 */
using System.Collections;
using System.Collections.Generic;
using Evdebex.DivisionLeague;
using Evdebex.GameItem;
using Evdebex.LeagueAward;
using Evdebex.Rewards;
using Evdebex.StringTable;
using Evdebex.Xml;
using UnityEngine;
using JaltaVan;

public class UILeagueUpdatePanel : UIPanelActivity
{
	[UnityEngine.SerializeField]
	private GameObject[] _arrows;

	[UnityEngine.SerializeField]
	private Transform _leftSide;

	[UnityEngine.SerializeField]
	private Transform _rightSide;

	[UnityEngine.SerializeField]
	private GameObject _skipButton;

	[UnityEngine.SerializeField]
	private GameObject _fadeEffect;

	[UnityEngine.SerializeField]
	private GameObject _playerObject;

	[UnityEngine.SerializeField]
	private GameObject _shadowObject;

	/// <summary>
	/// Index 0 is the podium sequence, and indices 1 to 4 are the moves between stage positions;
	/// ChangeCharacter uses index 4 for the wrap between positions 3 and 0. OnActionStart also
	/// reads index j for each award entry j, so the array needs at least as many entries as the
	/// award list.
	/// </summary>
	[UnityEngine.SerializeField]
	private string[] sequencerStringList;

	/// <summary>
	/// Idle sequence per stage position or award index, read at the same index as the move that led
	/// there.
	/// </summary>
	[UnityEngine.SerializeField]
	private string[] idleSequencerStrings;

	[UnityEngine.SerializeField]
	private PlayMakerFSM _fsm;

	[UnityEngine.SerializeField]
	private List<string> _gestureList;

	[UnityEngine.SerializeField]
	private List<GameObject> _beltEffectObjests;

	/// <summary>
	/// Belt effect delay in seconds per rank, indexed by rank minus one; ranks outside the array
	/// get no delay.
	/// </summary>
	[UnityEngine.SerializeField]
	private float[] _effectActiveDelay;

	[UnityEngine.SerializeField]
	private BoxCollider _collider;

	[UnityEngine.SerializeField]
	private USSequencer[] _soundSequencers;

	private GameObject stageBounds;

	private GameObject _InfosObject;

	private UIDragView _dragView;

	private PlayMakerFSM fsm;

	/// <summary>
	/// Index into the sorted award list of the entry on stage; ShowBeltEffect reads it at the
	/// moment its Invoke fires.
	/// </summary>
	private int CurShowIndex;

	/// <summary>
	/// Stage slot from 0 to 3; its parity picks which of the two scene characters is CurrentTarget,
	/// so each step alternates them.
	/// </summary>
	private int CurPosition;

	/// <summary>
	/// Set once the ceremony has started or been skipped; after that, OnEnter only re-runs Init
	/// through Invoke to restore the stage instead of replaying the ceremony.
	/// </summary>
	private bool isAlreadyWorking;

	/// <summary>
	/// Belt effect instances keyed by prefab name, built lazily by GetEffect and reused across
	/// entries.
	/// </summary>
	private Dictionary<string, GameObject> effects;

	/// <summary>
	/// Transform of the shown character saved by ClickDetailButton and restored by Init when the
	/// panel is entered again.
	/// </summary>
	private Vector3 cachePos;

	private Quaternion cacheRotate;

    /// <summary>
    /// Odd positions use GameManager.enemy and even ones GameManager.player; OtherTarget is the
    /// opposite one.
    /// </summary>
    private Character CurrentTarget
    {
        get
        {
            return (CurPosition % 2 == 1) ? GameManager.enemy : GameManager.player;
        }
    }

    private Character OtherTarget
    {
        get
        {
            return (CurPosition % 2 == 0) ? GameManager.enemy : GameManager.player;
        }
    }

    protected DivisionLeagueAwardData curAward;

    /// <summary>
    /// Same list object as the manager's AwardList, so the sort in Init reorders the manager's list
    /// too.
    /// </summary>
    protected List<DivisionLeagueAwardData> awardList;

    public override void OnEnter()
    {
        base.OnEnter();
        // A repeat entry skips the ceremony and only restores the stage and the shown character.
        if (this.isAlreadyWorking)
        {
            base.Invoke("Init", 0f);
            return;
        }
        // Init must run first: it sorts the award list by rank, which OnActionStart relies on for
        // its order.
        this.Init();
        GameManager.player.cachedGameObject.SetActive(true);
        GameManager.enemy.cachedGameObject.SetActive(true);
        this.CurPosition = 0;
        this._collider.enabled = false;
        this._skipButton.SetActive(false);
        this._dragView = base.GetComponent<UIDragView>();
        // Adds each winner's ritual-tool reward as a costume before any character is dressed.
        this.AdjustCostumeList();
        // The game mode's own gesture loop is stopped while this panel drives the characters;
        // ClickNextButton starts it again.
        MonoSingleton<GameModeManager>.instance.curGameMode.CancelInvoke("RandomGesture");
        if (this.awardList != null && this.awardList.Count > 0)
        {
            base.StartCoroutine(this.OnActionStart());
        }
    }

    /// <summary>
    /// Requests each award member's profile thumbnail, all through one temporary UITexture.
    /// </summary>
    private void LoadProfileTextures()
    {
        UITexture temp = new UITexture();
        foreach (DivisionLeagueAwardData data in MonoSingleton<DivisionLeagueManager>.instance.AwardList)
        {
            DivisionRankingProfileData profileData = MonoSingleton<DivisionLeagueManager>.instance.GetProfileData(data.MemberIdx);
            TextureExtensions.DownloadTextureEncrypt(temp, this, profileData.THUMBNAIL_URL);
        }
    }

    /// <summary>
    /// For every award entry, looks up the reward items for the previous week and the member's
    /// division and rank. Each item-type reward that is a RITUAL_TOOL costume is appended to the
    /// entry's costumeList with serial 0 and value 0, so ApplyCostumes later puts it on the
    /// character. Entries with no profile data or no rewards are left unchanged.
    /// </summary>
    private void AdjustCostumeList()
    {
        if (!MonoSingleton<DivisionLeagueManager>.available)
        {
            return;
        }
        DivisionLeagueManager instance = MonoSingleton<DivisionLeagueManager>.instance;
        List<DivisionLeagueAwardData> awardList = instance.AwardList;
        if (awardList == null || awardList.Count == 0)
        {
            return;
        }
        for (int i = 0; i < awardList.Count; i++)
        {
            DivisionLeagueAwardData data = awardList[i];
            if (data != null)
            {
                int rank = instance.GetRank(data.MemberIdx, true);
                DivisionRankingProfileData profileData = instance.GetProfileData(data.MemberIdx);
                if (profileData != null)
                {
                    List<RewardItem> rewardItem = BaseTable<int, DivisionLeagueGrade, DivisionLeagueContainer, DivisionLeagueTable>.Instance.GetRewardItem(instance.PrevWeekIdx, profileData.DIVISION, rank, 0, false);
                    if (rewardItem != null && rewardItem.Count != 0)
                    {
                        for (int j = 0; j < rewardItem.Count; j++)
                        {
                            RewardItem reward = rewardItem[j];
                            if (reward.TYPE == "I")
                            {
                                CostumeItemData costumeItemData = GameItemTable.Instance.GetItemData(reward.ID) as CostumeItemData;
                                if (costumeItemData != null && costumeItemData.costumeType == CostumeType.RITUAL_TOOL)
                                {
                                    InventoryItem inventoryItem = new InventoryItem();
                                    inventoryItem.id = costumeItemData.itemID;
                                    inventoryItem.sn = 0L;
                                    inventoryItem.ItemValue = 0;
                                    data.costumeList.Add(inventoryItem);
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Undoes Init's scene changes: stage bounds back on, award camera off, music back on and the
    /// sequence time scale reset to 1.
    /// </summary>
    public override void OnExit()
    {
        this.stageBounds.SetActive(true);
        MonoSingleton<CameraExtension>.instance.awardCamera.SetActive(false);
        SingletonMonoBehaviour<AudioController>.Instance.musicEnabled = true;
        TimeEx.sequenceTimeScale = 1f;
        base.OnExit();
    }

    /// <summary>
    /// Sorts the award list, switches to the award camera and hides the stage bounds. On a repeat
    /// visit it also shows only the character for the current position and puts back the transform
    /// cached by ClickDetailButton.
    /// </summary>
    private new void Init()
    {
        this.awardList = MonoSingleton<DivisionLeagueManager>.instance.AwardList;
        if (this.awardList != null)
        {
            // Ascending rank puts rank 1 at index 0, so the podium winner comes first and the
            // others walk in after it in rank order.
            this.awardList.Sort((DivisionLeagueAwardData a, DivisionLeagueAwardData b) =>
            {
                return MonoSingleton<DivisionLeagueManager>.instance.GetRank(a.MemberIdx, true).CompareTo(MonoSingleton<DivisionLeagueManager>.instance.GetRank(b.MemberIdx, true));
            });
        }
        MonoSingleton<CameraExtension>.instance.anchorRotateCameraObject.SetActive(false);
        MonoSingleton<CameraExtension>.instance.awardCamera.SetActive(true);
        this.stageBounds = GameObject.FindWithTag("StageBounds");
        this.stageBounds.SetActive(false);
        if (!this.isAlreadyWorking)
        {
            return;
        }
        GameManager.player.cachedGameObject.SetActive(this.CurPosition % 2 != 1);
        GameManager.enemy.cachedGameObject.SetActive(this.CurPosition % 2 == 1);
        this.CurrentTarget.transform.localPosition = this.cachePos;
        this.CurrentTarget.transform.localRotation = this.cacheRotate;
    }

    /// <summary>
    /// Stops OnActionStart and any playing sequence, disables the skip button's collider so it
    /// cannot fire twice, starts the fade and hands over to SkipAnimation.
    /// </summary>
    public void SkipEvent()
    {
        GameObjectUtils.AttatchObject(base.transform, this._fadeEffect);
        base.StopAllCoroutines();
        this._skipButton.GetComponent<BoxCollider>().enabled = false;
        if (SequenceManager.isPlaying)
        {
            MonoSingleton<SequenceManager>.instance.Stop();
        }
        this._fsm.SendEvent("StartFade");
        base.StartCoroutine(this.SkipAnimation());
    }

    /// <summary>
    /// The first one-second wait covers the fade before the local player is shown. The second wait
    /// comes before arrows, info buttons, the reward popup and dragging are turned on, which
    /// matches the end state AwardActionEnd gives a full run.
    /// </summary>
    private IEnumerator SkipAnimation()
    {
        MonoSingleton<CameraExtension>.instance.anchorRotateCameraObject.SetActive(false);
        MonoSingleton<CameraExtension>.instance.awardCamera.SetActive(true);
        this.isAlreadyWorking = true;
        yield return YieldInstructionCache.WaitForSeconds(1f);
        this._skipButton.SetActive(false);
        this.ForceSettingMyInfo();
        yield return YieldInstructionCache.WaitForSeconds(1f);
        this.ControlActiveArrow(true);
        this.SendMessageToInfoObject("OnButton", true);
        this.SendMessageToInfoObject("ActiveColliders", true);
        this.ShowRewardPopup();
        this.OtherTarget.cachedGameObject.SetActive(false);
        this.OnDragEnable();
        yield break;
    }

    /// <summary>
    /// When the local player is not in awardList, data stays null and rank stays InvalidRank. The
    /// character then wears the player's own glove and costumes, and no belt effect is shown.
    /// </summary>
    private void ForceSettingMyInfo()
    {
        int rank = DivisionLeagueManager.InvalidRank;
        DivisionLeagueAwardData divisionLeagueAwardData = null;
        if (this.awardList != null)
        {
            long memberIdx = MonoSingleton<PCDataManager>.instance.MEMBER_IDX;
            for (int i = 0; i < this.awardList.Count; i++)
            {
                if (this.awardList[i].MemberIdx == memberIdx)
                {
                    divisionLeagueAwardData = this.awardList[i];
                    // CurShowIndex follows the local player, so the prev/next buttons continue
                    // from this entry and ShowBeltEffect finds it.
                    this.CurShowIndex = i;
                    rank = MonoSingleton<DivisionLeagueManager>.instance.GetRank(divisionLeagueAwardData.MemberIdx, true);
                    break;
                }
            }
        }
        this.CharacterSetting(this.CurrentTarget, divisionLeagueAwardData, true);
        this.PlayFirstGesture(rank);
        this.AttachInfos(divisionLeagueAwardData, rank, true, false);
        this.SendMessageToInfoObject("ActiveColliders", true);
    }

    private void StartSound(int rank)
    {
        // Ranks 1 to 3 each have their own sequencer at index rank minus one, and every rank from
        // 4 up shares index 3. For example, rank 2 plays index 1, rank 7 plays index 3, and ranks
        // below 1 play nothing.
        int sequencerIndex = (rank >= 4) ? 3 : (rank - 1);
        if (sequencerIndex >= 0)
        {
            // Stopping first makes a repeat of the same sound start again from the beginning.
            this._soundSequencers[sequencerIndex].Stop();
            this._soundSequencers[sequencerIndex].Play();
        }
    }

    /// <summary>
    /// Builds an extra podium character from _playerObject with a shadow child at a fixed offset.
    /// It returns false without creating anything when no prefab is set; the caller destroys the
    /// character it gets.
    /// </summary>
    private bool TryCreateCharacter(out Character character)
    {
        if (this._playerObject == null)
        {
            character = null;
            return false;
        }
        character = UnityEngine.Object.Instantiate<GameObject>(this._playerObject).GetComponent<Character>();
        character.Init();
        character.transform.localPosition = new Vector3(-16.23449f, -63.40168f, -0.2411795f);
        character.transform.localRotation = new Quaternion(0f, 0f, 0f, 0f);
        GameObject shadow = UnityEngine.Object.Instantiate<GameObject>(this._shadowObject);
        shadow.transform.parent = character.transform;
        shadow.transform.localPosition = new Vector3(0f, 0.3f, 0f);
        return true;
    }

    /// <summary>
    /// Plays the whole timed ceremony in order: the podium, each award entry in rank order, the
    /// local player if the last entry was someone else, and finally the browsing controls.
    /// </summary>
    private IEnumerator OnActionStart()
    {
        this.isAlreadyWorking = true;
        int rank = 0;
        this.curAward = null;
        this.ControlActiveArrow(false);
        string sequenceName = this.sequencerStringList[0];
        this.ShowSequence(sequenceName, true);
        Character thirdCharacter = null;
        // At most three characters stand on the podium. The third is only built when there are
        // three winners, and if it cannot be built the third award gets no character.
        int awardPlayerCount = Mathf.Min(this.awardList.Count, 3);
        List<Character> characters = new List<Character>();
        characters.Add(GameManager.player);
        characters.Add(GameManager.enemy);
        if (awardPlayerCount > 2 && this.TryCreateCharacter(out thirdCharacter))
        {
            characters.Add(thirdCharacter);
        }
        for (int i = 0; i < awardPlayerCount; i++)
        {
            if (i < characters.Count)
            {
                // Each podium character receives the award pose for its slot and gets its outfit
                // from CharacterSetting.
                characters[i].Idle(string.Format("Award_{0}st", i + 1));
                this.CharacterSetting(characters[i], this.awardList[i], false);
            }
        }
        float duration = MonoSingleton<SequenceManager>.instance.GetDuration(sequenceName);
        // The fade starts at five sixths of the podium sequence and lasts the remaining sixth; a
        // 6-second sequence gives 5 seconds of podium and a 1-second fade.
        float fadeTime = duration / 6f;
        yield return YieldInstructionCache.WaitForSeconds(duration - fadeTime);
        this._fsm.SendEvent("StartFade");
        yield return YieldInstructionCache.WaitForSeconds(fadeTime);
        MonoSingleton<SequenceManager>.instance.Stop();
        // Skipping is only offered once the podium part is over.
        this._skipButton.SetActive(true);
        yield return null;
        // The extra podium character is removed a frame after the sequence stops.
        if (null != thirdCharacter)
        {
            thirdCharacter.cachedGameObject.SetActive(false);
            GameObjectUtils.SafeDestroy(thirdCharacter.cachedGameObject);
        }
        if (this.awardList != null && this.awardList.Count > 0)
        {
            this.curAward = this.awardList[0];
            rank = MonoSingleton<DivisionLeagueManager>.instance.GetRank(this.curAward.MemberIdx, true);
            // With CurPosition still 0, this dresses GameManager.player as the first-ranked entry.
            this.CharacterSetting(this.CurrentTarget, this.curAward, true);
            this.AttachInfos(this.curAward, rank, false, true);
            this.PlayFirstGesture(rank);
        }
        sequenceName = this.idleSequencerStrings[0];
        MonoSingleton<SequenceManager>.instance.AwardIdleSequence(sequenceName);
        // The info panel's effect starts 0.4 seconds into the idle sequence, and the remaining
        // wait keeps the total equal to that sequence's length.
        yield return YieldInstructionCache.WaitForSeconds(0.4f);
        this.SendMessageToInfoObject("OnEffect");
        duration = MonoSingleton<SequenceManager>.instance.GetDuration(sequenceName);
        yield return YieldInstructionCache.WaitForSeconds(duration - 0.4f);
        MonoSingleton<SequenceManager>.instance.Stop();
        if (this.awardList != null && this.awardList.Count > 0)
        {
            for (int j = 1; j < this.awardList.Count; j++)
            {
                sequenceName = this.sequencerStringList[j];
                duration = MonoSingleton<SequenceManager>.instance.GetDuration(sequenceName);
                this.ShowSequence(sequenceName, true);
                // Advancing the position switches CurrentTarget to the other character. It is
                // dressed before the wait, so it already wears the right outfit while the move
                // plays.
                this.CurPosition++;
                this.curAward = this.awardList[j];
                rank = MonoSingleton<DivisionLeagueManager>.instance.GetRank(this.curAward.MemberIdx, true);
                this.CharacterSetting(this.CurrentTarget, this.curAward, true);
                this.CurShowIndex = j;
                yield return YieldInstructionCache.WaitForSeconds(duration);
                // The info panel, rank sound and pose change only after the move has finished.
                this.AttachInfos(this.curAward, rank, false, true);
                this.PlayFirstGesture(rank);
                MonoSingleton<SequenceManager>.instance.Stop();
                yield return null;
                sequenceName = this.idleSequencerStrings[j];
                duration = MonoSingleton<SequenceManager>.instance.GetDuration(sequenceName);
                MonoSingleton<SequenceManager>.instance.AwardIdleSequence(sequenceName);
                yield return YieldInstructionCache.WaitForSeconds(0.4f);
                this.SendMessageToInfoObject("OnEffect");
                yield return YieldInstructionCache.WaitForSeconds(duration - 0.4f);
                MonoSingleton<SequenceManager>.instance.Stop();
                yield return null;
            }
        }
        // When the last entry shown is not the local player, or nothing was shown, one more move
        // brings the local player on stage. ForceSettingMyInfo finds them in the list or falls
        // back to their own equipment.
        if (this.curAward == null || this.curAward.MemberIdx != MonoSingleton<PCDataManager>.instance.MEMBER_IDX)
        {
            this.CurPosition++;
            // Position wraps from 4 to 0. With three awards the position goes from 2 to 3 and uses
            // move index 3; with four it goes from 3 to 0 and uses index 0.
            this.CurPosition = ((this.CurPosition != 4) ? this.CurPosition : 0);
            sequenceName = this.sequencerStringList[this.CurPosition];
            duration = MonoSingleton<SequenceManager>.instance.GetDuration(sequenceName);
            this.ShowSequence(sequenceName, true);
            this.ForceSettingMyInfo();
            yield return YieldInstructionCache.WaitForSeconds(duration);
            MonoSingleton<SequenceManager>.instance.Stop();
            MonoSingleton<SequenceManager>.instance.AwardIdleSequence(this.idleSequencerStrings[this.CurPosition]);
        }
        this.AwardActionEnd();
        yield return null;
        // PlayFirstGesture has normally already scheduled the gesture loop, so it is only started
        // here when nothing is pending.
        if (!base.IsInvoking("RandomGesture"))
        {
            this.RandomGesture();
        }
        this._dragView.target = this.CurrentTarget.transform;
        this.ControlActiveArrow(true);
        this.OnDragEnable();
        yield break;
    }

    /// <summary>
    /// Puts the panel in its browsing state: arrows and info buttons on, skip button off, the local
    /// player's rewards queued as popups, and only the current character left visible.
    /// </summary>
    private void AwardActionEnd()
    {
        this.ControlActiveArrow(true);
        this._skipButton.SetActive(false);
        this.SendMessageToInfoObject("OnButton", true);
        this.SendMessageToInfoObject("ActiveColliders", true);
        this.ShowRewardPopup();
        this.OtherTarget.cachedGameObject.SetActive(false);
    }

    /// <summary>
    /// Queues one reward popup per item in the manager's RewardList. All popups share a title and a
    /// description filled with the local player's grade name, which is looked up by division
    /// number. Nothing is shown when the list is null.
    /// </summary>
    private void ShowRewardPopup()
    {
        List<RewardItem> rewardList = MonoSingleton<DivisionLeagueManager>.instance.RewardList;
        if (rewardList == null)
        {
            return;
        }
        long memberIdx = MonoSingleton<PCDataManager>.instance.MEMBER_IDX;
        DivisionRankingProfileData profileData = MonoSingleton<DivisionLeagueManager>.instance.GetProfileData(memberIdx);
        int division = profileData.DIVISION;
        string gradeName = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(string.Format("Common_ChampionGradeLevel_{0}", division));
        string title = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_AwardsCeremony_ChampionLeagueReward_Title");
        string desc = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_AwardsCeremony_ChampionLeagueReward_Desc", gradeName);
        for (int i = 0; i < rewardList.Count; i++)
        {
            UIPopupUtil.InsertRewardPopup(rewardList[i], title, desc, null, true);
        }
    }

    /// <summary>
    /// Dresses target as the award member, or in the local player's own equipped glove and costumes
    /// when data is null. With showBeltEffect, every cached belt effect is hidden and any pending
    /// ShowBeltEffect is cancelled, so a quick switch cannot show the previous entry's belt; a new
    /// one is scheduled only for non-null data.
    /// </summary>
    private void CharacterSetting(Character target, DivisionLeagueAwardData data, bool showBeltEffect)
    {
        float effectDelay = 0f;
        if (data != null)
        {
            MonoSingleton<GameItemManager>.instance.ApplyGlove(target, data.gloveItem);
            GameItemManager.ApplyCostumes(target, data.costumeList);
            // Rank 1 uses delay index 0; a rank outside the array leaves the delay at 0.
            int delayIndex = MonoSingleton<DivisionLeagueManager>.instance.GetRank(data.MemberIdx, true) - 1;
            if (0 <= delayIndex && delayIndex < this._effectActiveDelay.Length)
            {
                effectDelay = this._effectActiveDelay[delayIndex];
            }
        }
        else
        {
            MonoSingleton<GameItemManager>.instance.ApplyGlove(target, MonoSingleton<GameItemManager>.instance.GetMainGlove());
            GameItemManager.ApplyCostumes(target, MonoSingleton<GameItemManager>.instance.equipCostumeList);
        }
        if (showBeltEffect)
        {
            if (this.effects != null)
            {
                foreach (KeyValuePair<string, GameObject> keyValuePair in this.effects)
                {
                    keyValuePair.Value.SetActive(false);
                }
            }
            base.CancelInvoke("ShowBeltEffect");
            if (data != null)
            {
                // ShowBeltEffect reads CurShowIndex when it fires rather than this data, so
                // CurShowIndex must point to the same entry by then.
                base.Invoke("ShowBeltEffect", effectDelay);
            }
        }
    }

    /// <summary>
    /// Fetches the effect for the entry at CurShowIndex and attaches it to the current character's
    /// pelvis bone at a fixed offset and rotation. It does nothing when the manager is unavailable,
    /// the index is past the list or no effect matches.
    /// </summary>
    private void ShowBeltEffect()
    {
        if (!MonoSingleton<DivisionLeagueManager>.available)
        {
            return;
        }
        List<DivisionLeagueAwardData> awardList = MonoSingleton<DivisionLeagueManager>.instance.AwardList;
        if (awardList == null || this.CurShowIndex >= awardList.Count)
        {
            return;
        }
        DivisionLeagueAwardData data = awardList[this.CurShowIndex];
        GameObject effect = this.GetEffect(data);
        if (effect == null)
        {
            return;
        }
        effect.transform.parent = this.CurrentTarget.FindTransform("Bip001 Pelvis");
        effect.transform.localPosition = new Vector3(-1.035084f, 0.3145515f, -0.02344402f);
        effect.transform.localRotation = Quaternion.Euler(new Vector3(-85.00009f, 40.28526f, 49.85302f));
        effect.SetActive(true);
    }

    /// <summary>
    /// Hides every cached effect, then scans the item rewards for the member's division and rank in
    /// the previous week. The first RITUAL_TOOL costume whose partsName plus "effect" names a
    /// prefab in _beltEffectObjests decides the result; a costume with partsName X gives key
    /// "Xeffect". Each prefab is instantiated once and the instance is reused from the cache; null
    /// comes back when data is null or nothing matches.
    /// </summary>
    private GameObject GetEffect(DivisionLeagueAwardData data)
    {
        if (data == null)
        {
            return null;
        }
        if (this.effects == null)
        {
            this.effects = new Dictionary<string, GameObject>();
        }
        int division = MonoSingleton<DivisionLeagueManager>.instance.GetProfileData(data.MemberIdx).DIVISION;
        int rank = MonoSingleton<DivisionLeagueManager>.instance.GetRank(data.MemberIdx, true);
        Dictionary<string, GameObject>.Enumerator enumerator = this.effects.GetEnumerator();
        while (enumerator.MoveNext())
        {
            if (enumerator.Current.Value != null)
            {
                enumerator.Current.Value.SetActive(false);
            }
        }
        List<RewardItem> rewardItem = BaseTable<int, DivisionLeagueGrade, DivisionLeagueContainer, DivisionLeagueTable>.Instance.GetRewardItem(MonoSingleton<DivisionLeagueManager>.instance.PrevWeekIdx, division, rank, 0, false);
        for (int i = 0; i < rewardItem.Count; i++)
        {
            RewardItem reward = rewardItem[i];
            if (reward.TYPE == "I")
            {
                CostumeItemData costumeItemData = GameItemTable.Instance.GetItemData(reward.ID) as CostumeItemData;
                if (costumeItemData != null && costumeItemData.costumeType == CostumeType.RITUAL_TOOL)
                {
                    string effectKey = costumeItemData.partsName + "effect";
                    GameObject original = this._beltEffectObjests.Find((GameObject v) => v.name == effectKey);
                    if (original != null)
                    {
                        if (this.effects.ContainsKey(effectKey))
                        {
                            return this.effects[effectKey];
                        }
                        GameObject effect = GameObject.Instantiate(original);
                        this.effects.Add(effectKey, effect);
                        return effect;
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Passes 1 to the move sequence for a forward step and -1 for a backward one.
    /// </summary>
    private void ShowSequence(string name, bool isNext = true)
    {
        MonoSingleton<SequenceManager>.instance.AwardMoveSequence(name, (!isNext) ? -1f : 1f, null);
    }

    private void ControlActiveArrow(bool isActive)
    {
        for (int i = 0; i < this._arrows.Length; i++)
        {
            this._arrows[i].SetActive(isActive);
        }
    }

    /// <summary>
    /// The info panel is created under _rightSide on first use, with its colliders off and its
    /// appear event sent. Once ClickNextButton has hidden the panel, the call returns early and
    /// neither the panel nor the rank sound updates.
    /// </summary>
    private void AttachInfos(DivisionLeagueAwardData data, int rank, bool buttonActive, bool isOnEffect)
    {
        UILeagueUpdateInfos uileagueUpdateInfos = null;
        if (this._InfosObject == null)
        {
            string prefabPath = MonoSingleton<Constants>.instance.GetPrefabPath(eUISourceType.UIITEM, "UILeagueUpdateInfos");
            uileagueUpdateInfos = GameObjectUtils.AttatchObject<UILeagueUpdateInfos>(this._rightSide, prefabPath);
            this._InfosObject = uileagueUpdateInfos.gameObject;
            this._InfosObject.SendMessage("ActiveColliders", false);
            uileagueUpdateInfos.SendFsmEvent("appear");
        }

        if(!this._InfosObject.activeSelf)
        {
            return;
        }

        // On later calls the component is taken from the stored object.
        if(uileagueUpdateInfos == null)
        {
            uileagueUpdateInfos = this._InfosObject.GetComponent<UILeagueUpdateInfos>();
        }
        uileagueUpdateInfos.Init(this, data, rank, buttonActive, isOnEffect);
        this.StartSound(rank);
    }

    /// <summary>
    /// Steps back through the award list and the stage positions, both wrapping: index 0 goes to
    /// the last entry and position 0 goes to 3.
    /// </summary>
    public void ShowPrevRankPlayer()
    {
        this.CurShowIndex = ((0 < this.CurShowIndex) ? (this.CurShowIndex - 1) : (MonoSingleton<DivisionLeagueManager>.instance.AwardList.Count - 1));
        this.CurPosition = ((this.CurPosition - 1 >= 0) ? (this.CurPosition - 1) : 3);
        base.StartCoroutine(this.ChangeCharacter(false));
    }

    /// <summary>
    /// Steps forward with wrapping; with three awards, index 2 goes to 0, and position 3 goes to 0.
    /// </summary>
    public void ShowNextRankPlayer()
    {
        this.CurShowIndex = ((MonoSingleton<DivisionLeagueManager>.instance.AwardList.Count - 1 > this.CurShowIndex) ? (this.CurShowIndex + 1) : 0);
        this.CurPosition = ((this.CurPosition + 1 <= 3) ? (this.CurPosition + 1) : 0);
        base.StartCoroutine(this.ChangeCharacter(true));
    }

    /// <summary>
    /// Moving forward to position p plays move p, or move 4 when p is 0. Moving back to p plays
    /// move p+1, or move 4 when p is 3, with the backward flag. A step and its undo therefore share
    /// one sequence: next from 2 to 3 and prev from 3 to 2 both use move 3.
    /// </summary>
    private IEnumerator ChangeCharacter(bool isNext)
    {
        // Both characters are shown for the transition; the one left behind is hidden at the end.
        GameManager.player.cachedGameObject.SetActive(true);
        GameManager.enemy.cachedGameObject.SetActive(true);
        // Dragging and the arrows stay off until the move has finished.
        this._collider.enabled = false;
        this.ControlActiveArrow(false);
        string sequenceName = string.Empty;
        DivisionLeagueAwardData data = MonoSingleton<DivisionLeagueManager>.instance.AwardList[this.CurShowIndex];
        if (isNext)
        {
            sequenceName = this.sequencerStringList[(this.CurPosition != 0) ? this.CurPosition : 4];
        }
        else
        {
            sequenceName = this.sequencerStringList[(this.CurPosition != 3) ? (this.CurPosition + 1) : 4];
        }
        this.ShowSequence(sequenceName, isNext);
        int rank = MonoSingleton<DivisionLeagueManager>.instance.GetRank(data.MemberIdx, true);
        this.CharacterSetting(this.CurrentTarget, data, true);
        float duration = MonoSingleton<SequenceManager>.instance.GetDuration(sequenceName);
        yield return YieldInstructionCache.WaitForSeconds(duration);
        MonoSingleton<SequenceManager>.instance.Stop();
        // The info panel's button is only active on the local player's own entry.
        this.AttachInfos(data, rank, data.MemberIdx == MonoSingleton<PCDataManager>.instance.MEMBER_IDX, false);
        yield return YieldInstructionCache.WaitForSeconds(0.5f);
        MonoSingleton<SequenceManager>.instance.Stop();
        yield return null;
        this.OnDragEnable();
        this.ControlActiveArrow(true);
        this.OtherTarget.cachedGameObject.SetActive(false);
        this.PlayFirstGesture(rank);
        yield break;
    }

    /// <summary>
    /// Saves the shown character's transform before opening the last-week popup, so Init can put it
    /// back on the next OnEnter.
    /// </summary>
    public void ClickDetailButton()
    {
        this.cachePos = this.CurrentTarget.transform.localPosition;
        this.cacheRotate = this.CurrentTarget.transform.localRotation;
        MonoSingleton<DivisionLeagueManager>.instance.ShowLastWeekPopupInfo();
    }

    /// <summary>
    /// Leaves the ceremony. It stops this panel's gesture loop, hides both sides and the info
    /// panel, and gives the gesture loop back to the game mode after 3 seconds. It then opens the
    /// grade change popup and destroys the belt effect instances.
    /// </summary>
    public void ClickNextButton()
    {
        base.CancelInvoke("RandomGesture");
        this._leftSide.gameObject.SetActive(false);
        this._rightSide.gameObject.SetActive(false);
        this._InfosObject.SetActive(false);
        MonoSingleton<GameModeManager>.instance.curGameMode.Invoke("RandomGesture", 3f);
        UIPopupUtil.ShowPopup("LeagueGradeChangePopup", null, true);
        this.DestroyEffects();
    }

    /// <summary>
    /// Destroys each cached belt effect instance.
    /// </summary>
    private void DestroyEffects()
    {
        if (this.effects == null)
        {
            return;
        }
        Dictionary<string, GameObject>.ValueCollection.Enumerator enumerator = this.effects.Values.GetEnumerator();
        while (enumerator.MoveNext())
        {
            GameObject go = enumerator.Current;
            GameObjectUtils.SafeDestroy(go);
        }
    }

    /// <summary>
    /// Plays the rank pose, named "Award_" plus the rank plus "st", on the current character and
    /// schedules RandomGesture for when that clip ends. The clip length is read from
    /// GameManager.player's Animation component by the current animation name; if no such state is
    /// found there, 3 seconds is used.
    /// </summary>
    private void PlayFirstGesture(int rank)
    {
        base.CancelInvoke("RandomGesture");
        this.CurrentTarget.Idle(string.Format("Award_{0}st", rank.ToString()));
        AnimationState animationState = GameManager.player.GetComponent<Animation>()[this.CurrentTarget.curAnimName];
        if (animationState != null)
        {
            base.Invoke("RandomGesture", animationState.length);
        }
        else
        {
            base.Invoke("RandomGesture", 3f);
        }
    }

    /// <summary>
    /// Plays a random entry of _gestureList. Random.Range with int bounds excludes the upper bound,
    /// so any index from 0 to Count-1 can be picked. An empty or null list leaves the current
    /// animation playing.
    /// </summary>
    private void Gesture()
    {
        if (this._gestureList == null || this._gestureList.Count == 0)
        {
            return;
        }
        int index = UnityEngine.Random.Range(0, this._gestureList.Count);
        string name = this._gestureList[index];
        this.CurrentTarget.Idle(name);
    }

    /// <summary>
    /// Self-repeating loop: after each gesture it schedules itself again for the gesture's length,
    /// or 3 seconds when the clip is not found. It runs until a CancelInvoke stops it, as
    /// PlayFirstGesture and ClickNextButton do.
    /// </summary>
    private void RandomGesture()
    {
        this.Gesture();
        AnimationState animationState = GameManager.player.GetComponent<Animation>()[this.CurrentTarget.curAnimName];
        if (animationState != null)
        {
            base.Invoke("RandomGesture", animationState.length);
        }
        else
        {
            base.Invoke("RandomGesture", 3f);
        }
    }

    /// <summary>
    /// Points the drag view at the current character and turns on the collider that receives drags.
    /// </summary>
    private void OnDragEnable()
    {
        this._dragView.target = this.CurrentTarget.transform;
        this._collider.enabled = true;
    }

    /// <summary>
    /// Does nothing until AttachInfos has created the info panel. This overload uses Unity's
    /// default SendMessage options, which require a receiver.
    /// </summary>
    private void SendMessageToInfoObject(string message)
    {
        if (this._InfosObject == null)
        {
            return;
        }
        this._InfosObject.SendMessage(message);
    }

    /// <summary>
    /// Same guard, but a missing receiver is allowed here.
    /// </summary>
    private void SendMessageToInfoObject(string message, object value)
    {
        if (this._InfosObject == null)
        {
            return;
        }
        this._InfosObject.SendMessage(message, value, SendMessageOptions.DontRequireReceiver);
    }
}
