/*
 * Popup that offers up to two staff missions for the staff mission id passed in the Intent and
 * also plays that entry's storytelling scene. OnCreate fills the buttons and starts Load, which
 * queues NPC and costume asset paths in loadings; OnLoadDone stores each prefab by actor id, and
 * when loadings empties OnLoadFinished fades the panel in and plays the current node. Picking a
 * mission checks currency, then sends a start request; declining, cancelling or missing data sends
 * a cancel request. Both requests guard on Waiting and end by closing and calling onSelect.
 */
using System;
using UnityEngine;
using Champion.UI;
using Evdebex;
using Evdebex.Rewards;
using Evdebex.StringTable;
using Evdebex.Xml;
using Evdebex.UserData;
using Evdebex.SuperRich;
using Evdebex.Npc;
using System.Collections.Generic;
using TelteRex;
using TelteRex.LitJson;
using Evdebex.Storytelling;
using DG.Tweening;

public class UISuperRichMissionPopup : UIPopupActivity, Champion.IResponse
{
    [SerializeField]
    private MissionButtonUI[] missionButtons;

    [Header("Storytelling")]
    [SerializeField]
    private UIPanel _panel;

    /// <summary>
    /// Only element 0 is read, as the shared prefab for every id at or above
    /// Constants.ArcadeCharStartIndex; lower ids use prefabs loaded into prefabTable.
    /// </summary>
    [SerializeField]
    private GameObject[] _actorPrefab;              
    [SerializeField]
    private GameObject _actorParents;
    [SerializeField]
    private GameObject _illustParents;
    [SerializeField]
    private UITexture _scenarioIllusts;

    /// <summary>
    /// Parent for actors not on stage: newly created actors start here and swapped-out ones are
    /// moved back here.
    /// </summary>
    [SerializeField]
    private GameObject _objPool;
    [SerializeField]
    private GameObject _nameObjs;

    [SerializeField]
    private GameObject _balloonObj;                 
    [SerializeField]
    private GameObject _scriptLabelObj; 

    /// <summary>
    /// Off-stage position: GetCharacter snaps the illustration parent to it and exit entries tween
    /// the parent's x toward it.
    /// </summary>
    [SerializeField]
    private GameObject _outPoint;              

    /// <summary>
    /// Actors retired by SuspendCharcter; GetCharacter reuses one whose id matches, or any
    /// multipart actor when a multipart id is wanted.
    /// </summary>
    private List<UIStorytelling.StorytellingActor> actorPool = new List<UIStorytelling.StorytellingActor>();

    private Color _deemedColor = new Color(0.5f, 0.5f, 0.5f, 1f);
    private Color _normColor = new Color(1f, 1f, 1f, 1f);

    private SuperRichMissionData staffMissionData;
    /// <summary>
    /// Optional callback from the Intent, invoked after the popup closes on both the start and the
    /// cancel responses.
    /// </summary>
    private UIPopupActivity.OnClickAction onSelect;
    /// <summary>
    /// Missions of the staff entry, sorted by Order in SetMissionButtons; indices 0 and 1 map to
    /// the first and second button.
    /// </summary>
    private List<SuperRichMission> missions;

    /// <summary>
    /// Without STAFF_MISSION_ID, or when that id has no staff data, the popup declines at once,
    /// resetting the mission and sending a cancel request.
    /// </summary>
    public override void OnCreate(Intent it)
    {
        if (it.Contains("STAFF_MISSION_ID"))
        {
            int staffMissionId = (int)it["STAFF_MISSION_ID"];
            staffMissionData = BaseTable<int, SuperRichMissionData, SuperRichMissionContainer, SuperRichMissionTable>.Instance.GetSuperRichStaffData(staffMissionId);
        }

        if (it.Contains("ON_SELECT"))
        {
            onSelect = (UIPopupActivity.OnClickAction)it["ON_SELECT"];
        }

        if (staffMissionData != null)
        {
            missions = BaseTable<int, SuperRichMissionData, SuperRichMissionContainer, SuperRichMissionTable>.Instance.GetSuperRichMissionList(staffMissionData.Id);
            SetMissionButtons();
            PlayStorytelling(staffMissionData.StorytellingID);
        }
        else
        {
            OnDecline();
        }
    }

    /// <summary>
    /// Shows as many buttons as missions when there are one or two; a null list, an empty list or
    /// more than two missions hides both.
    /// </summary>
    private void SetMissionButtons()
    {
        if (missions == null)
        {
            missionButtons[0].gameObject.SetActive(false);
            missionButtons[1].gameObject.SetActive(false);
            return;
        }

        // Sorting in place by ascending Order fixes which mission each button and each
        // OnSelectMission index refers to, e.g. Orders 2 and 1 put the Order-1 mission on the
        // first button.
        missions.Sort((SuperRichMission m1, SuperRichMission m2) =>
        {
            return (m1.Order.CompareTo(m2.Order));
        });

        if (missions.Count == 1)
        {
            missionButtons[0].gameObject.SetActive(true);
            missionButtons[1].gameObject.SetActive(false);

            SetMissionButton(0);
        }
        else if (missions.Count == 2)
        {
            missionButtons[0].gameObject.SetActive(true);
            missionButtons[1].gameObject.SetActive(true);

            SetMissionButton(0);
            SetMissionButton(1);
        }
        else
        {
            missionButtons[0].gameObject.SetActive(false);
            missionButtons[1].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Fills one button from the mission at the same index. Bet type N shows the no-bet variant;
    /// any other type shows its bet icon and amount, with a zero or negative amount replaced by a
    /// localized text.
    /// </summary>
    private void SetMissionButton(int index)
    {
        MissionButtonUI missionButtonUi = missionButtons[index];
        SuperRichMission mission = missions[index];

        missionButtonUi.missionText.DoRefresh(SuperrichMissionManager.GetMissionDesc(mission));

        missionButtonUi.rewardIcon.Set(new RewardItem(mission.RewardType, 0, mission.Reward));
        missionButtonUi.rewardValue.DoRefresh(mission.Reward.ToString());

        if (mission.BetType.Equals("N"))
        {
            missionButtonUi.betButtonObject.SetActive(false);
            missionButtonUi.nobetButtonObject.SetActive(true);
            missionButtonUi.betButton.enabled = true;
        }
        else
        {
            missionButtonUi.betButtonObject.SetActive(true);
            missionButtonUi.nobetButtonObject.SetActive(false);

            missionButtonUi.betIcon.Set(new RewardItem(mission.BetType, 0, mission.BetValue));
            if (mission.BetValue > 0)
            {
                missionButtonUi.betValue.DoRefresh(mission.BetValue.ToString());
            }
            else
            {
                missionButtonUi.betValue.DoRefresh(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Tutorial_TutorialBoxCost"));
            }

            // Only bet type B is checked against the player's SCoin here, disabling the button
            // when SCoin is below the bet; G and C are checked on click in OnSelectMission.
            if (mission.BetType.Equals("B") && MonoSingleton<PCDataManager>.instance.SCoin < mission.BetValue)
            {
                missionButtonUi.betButton.enabled = false;
            }
            else
            {
                missionButtonUi.betButton.enabled = true;
            }
        }
    }

    public void OnSelectMission1()
    {
        OnSelectMission(0);
    }

    public void OnSelectMission2()
    {
        OnSelectMission(1);
    }

    /// <summary>
    /// Routes by bet type: G goes through the soft currency check, whose two callbacks request with
    /// isCash false or true; C goes through the hard currency check with isCash true; any other
    /// type requests directly with isCash false.
    /// </summary>
    private void OnSelectMission(int index)
    {
        SuperRichMission mission = missions[index];

        if (mission == null)
        {
            OnDecline();
            return;
        }

        if (mission.BetType.Equals("G"))
        {
            ResourceShortage.CheckSoftCurrency(mission.BetValue,
                () =>
                {
                    RequestStartMission(mission, false);
                },
                () =>
                {
                    RequestStartMission(mission, true);
                });
        }
        else if (mission.BetType.Equals("C"))
        {
            ResourceShortage.CheckHardCurrency(mission.BetValue, () =>
            {
                RequestStartMission(mission, true);
            }
            );
        }
        else
        {
            RequestStartMission(mission, false);
        }
    }

    /// <summary>
    /// Setting true registers this popup with UIWaitResponse and setting false removes it, so each
    /// true must be matched by a false in the response callback.
    /// </summary>
    private bool Waiting
    {
        get { return wating; }
        set
        {
            wating = value;
            if (value)
            {
                UIWaitResponse.instance.Add(this, false);
            }
            else
            {
                UIWaitResponse.instance.Remove(this);
            }
        }
    }

    /// <summary>
    /// Sends the mission id and cash flag, returning early while a request is pending. On success
    /// the profile and wealth are refreshed from the ack when present and the mission starts; on
    /// failure it is reset. Either way the popup closes and onSelect runs.
    /// </summary>
    private void RequestStartMission(SuperRichMission mission, bool isCash)
    {
        if (Waiting)
            return;

        JsonData packet = new JsonData();
        packet["STAFF_MISSION_ID"] = mission.Id;
        packet["PRICE_IS_CASH"] = isCash;

        Waiting = true;

        TelteRexController.Instance.SendPacket("ChallengerMatch/requestStaffMission", packet, (TelteRex.MaldivesResult req_result, JsonData req, JsonData ack) =>
        {
            Waiting = false;

            if (req_result.isSuccess)
            {
                if (ack.ContainsKey("USER_DATA"))
                {
                    MonoSingleton<PCDataManager>.instance.RefreshProfile(ack, true);
                }

                if (ack.ContainsKey("WEALTH_DATA"))
                {
                    PlayerWealth playerWealth = JsonMapper.ToObject<PlayerWealth>(ack["WEALTH_DATA"].ToJson());
                    MonoSingleton<PCDataManager>.instance.InitPlayerWealth(playerWealth);
                }

                MonoSingleton<SuperrichMissionManager>.instance.StartMission(mission);
            }
            else
            {
                MonoSingleton<SuperrichMissionManager>.instance.ResetMission();
            }

            OnOK();

            if (onSelect != null)
            {
                onSelect.Invoke();
            }
        });
    }

    /// <summary>
    /// Resets the local mission state before sending the cancel request, and closes when the server
    /// answers whatever the result; it does nothing while another request is pending.
    /// </summary>
    public void OnDecline()
    {
        if (Waiting)
            return;

        Waiting = true;

        MonoSingleton<SuperrichMissionManager>.instance.ResetMission();

        JsonData packet = new JsonData();
        packet["cancel"] = true;

        TelteRexController.Instance.SendPacket("ChallengerMatch/requestStaffMission", packet, (TelteRex.MaldivesResult req_result, JsonData req, JsonData ack) =>
        {
            Waiting = false;

            OnOK();

            if (onSelect != null)
            {
                onSelect.Invoke();
            }
        });
    }

    public override void OnClose()
    {
    }

    /// <summary>
    /// Inspector-wired widgets for one mission button; betButtonObject and nobetButtonObject are
    /// alternatives, only one active at a time.
    /// </summary>
    [System.Serializable]
    private struct MissionButtonUI
    {
        public GameObject gameObject;
        public UILabelHelper missionText;
        public UITexture rewardIcon;
        public UILabelHelper rewardValue;
        public UILabelHelper betValue;
        public UITexture betIcon;
        public UIButton betButton;
        public GameObject betButtonObject;
        public GameObject nobetButtonObject;
    }
   
    #region Storytelling
    private bool wating;
    private Evdebex.Storytelling.Storytelling currentStorytelling;

    /// <summary>
    /// Asset path to actor id for loads still pending; OnLoadDone removes each entry and treats an
    /// empty map as the end of loading.
    /// </summary>
    private Dictionary<string, int> loadings = new Dictionary<string, int>();
    /// <summary>
    /// Loaded prefab per actor id, read by getActorPrefab for ids below the multipart threshold.
    /// </summary>
    private Dictionary<int, GameObject> prefabTable = new Dictionary<int, GameObject>();

    private bool isPlaying = false;
    private UIStorytelling.StorytellingActor _actorInstance;
    private WaitResponseItem waitLoading;

    /// <summary>
    /// Returns without loading anything when the id is not in the table, the storytelling cannot be
    /// created or it has no current node; otherwise starts loading the assets its actors need.
    /// </summary>
    public void PlayStorytelling(int storytellingId)
    {
        // Table에 스토리텔링 데이터가 존재하는지 확인
        if (!BaseTable<int, List<Evdebex.Storytelling.StorytellingNode>, StorytellingContainer, StorytellingTable>.Items.ContainsKey(storytellingId))
        {
            return;
        }

        // 스토리텔링 클래스 생성
        currentStorytelling = BaseTable<int, List<Evdebex.Storytelling.StorytellingNode>, StorytellingContainer, StorytellingTable>.Instance.CreateStorytelling(storytellingId);

        // 스토리텔링 클래스 생성 확인
        if (currentStorytelling == null)
        {
            return;
        }

        // 스토리텔링 노드 확인
        StorytellingNode nodeData = currentStorytelling.GetCurrentNode();
        if (nodeData == null)
        {
            return;
        }
   

        // 스토리텔링에서 사용하는 리소스 로드 시작
        Load();
    }
    #endregion

    /// <summary>
    /// Plays each entry of a node in order, skipping nulls. Exit and FadeOutThenMove entries hide
    /// the balloon, dim the illustration and slide it to the out point's x over 0.5 s; every other
    /// entry sets the NPC and description and plays its audio when named.
    /// </summary>
    private void OnPlayStorytellingNode(List<StorytellingData> nodeDatas)
    {
        for (int i = 0; i < nodeDatas.Count; i++)
        {
            StorytellingData nodeData = nodeDatas[i];
            if (nodeData == null) continue;

            if (nodeData.TransformType == Evdebex.Storytelling.StorytellingTransformType.Exit ||
                nodeData.TransformType == Evdebex.Storytelling.StorytellingTransformType.FadeOutThenMove)
            {
                GameObject obj = _illustParents;
                _balloonObj.SetActive(false);

                obj.GetComponentInChildren<UITexture>().color = _deemedColor;
                _illustParents.transform.DOLocalMoveX(_outPoint.transform.localPosition.x, 0.5f)
                              .SetEase(Ease.OutQuad).OnComplete(OnRetreatComplete);
            }
            else
            {
                SetNpc(nodeData);
                SetDesciption(nodeData);

                if (!string.IsNullOrEmpty(nodeData.AudioName))
                {
                    AudioController.Play(nodeData.AudioName);
                }
            }
        }
    }

    private void OnRetreatComplete()
    {
    }

    /// <summary>
    /// The name label changes only when the entry has a description. The actor is fetched or
    /// created, given Shop_Idle as default idle, and any named animation plays through Character,
    /// else AnimationHelper, else the legacy Animation component.
    /// </summary>
    private void SetNpc(StorytellingData storytellingData)
    {
        if (!string.IsNullOrEmpty(storytellingData.DescriptionID))
        {
            _nameObjs.GetComponentInChildren<UILabel>().text = Evdebex.Xml.BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(string.Format("Common_ArcadeNpcName_{0}", storytellingData.NpcID));
        }

        _actorInstance = GetCharacter(storytellingData.NpcID, storytellingData.TransformType);

        Character chr = null;
        if (_actorInstance != null)
        {
            chr = _actorInstance.ActorGameObject.GetComponentInChildren<Character>();
        }

        UIStorytelling.StorytellingActor _actorInstance_ = _actorInstance;
        GameObject _illustParents_ = _illustParents;

        if (chr)
        {
            chr.defaultIdleAnimName = "Shop_Idle";
        }

        if (!string.IsNullOrEmpty(storytellingData.AnimationName))
        {
            if (chr)
            {
                chr.Idle(storytellingData.AnimationName);
            }
            else if (_actorInstance_ != null)
            {
                AnimationHelper animHelper = _actorInstance_.ActorGameObject.GetComponentInChildren<AnimationHelper>();
                if (animHelper != null)
                {
                    animHelper.Play(storytellingData.AnimationName, false);
                }
                else
                {
                    Animation anim = _actorInstance_.ActorGameObject.GetComponentInChildren<Animation>();
                    if (anim != null)
                    {
                        anim.cullingType = AnimationCullingType.BasedOnRenderers;
                        anim.Play(storytellingData.AnimationName);
                    }
                }
            }
        }


        if (_actorInstance_ != null)
        {
            _actorInstance_.ActorGameObject.SetActive(true);
        }

        // Reactivates the illustration parent that GetCharacter hid when it swapped actors, and
        // restores its full-brightness tint.
        _illustParents.SetActive(true);

        _illustParents_.GetComponentInChildren<UITexture>().color = _normColor;
    }

    /// <summary>
    /// Keeps the current actor when the id matches. Otherwise the current actor is pooled, the
    /// illustration parent moves to the out point and is hidden, and a pooled actor of the same
    /// type, or a newly created one, is placed under _actorParents; null when no prefab exists.
    /// </summary>
    private UIStorytelling.StorytellingActor GetCharacter(int id, Evdebex.Storytelling.StorytellingTransformType storytellingDataDir)
    {
        UIStorytelling.StorytellingActor actor = _actorInstance;
        if (actor != null)
        {
            if (actor.id == id)
                return actor;

            SuspendCharcter(actor);
            _actorInstance = null;
        }

        _illustParents.transform.position = _outPoint.transform.position;
        _illustParents.SetActive(false);

        foreach (var item in actorPool)
        {
            if (isSameTypePrefab(id, item) == true)
            {
                item.ActorGameObject.transform.SetParent(_actorParents.transform, false);
                return item;
            }
        }

        UIStorytelling.StorytellingActor chr = CreateNpcCharacters(id, storytellingDataDir);
        if (chr == null)
        {
            return null;
        }

        chr.ActorGameObject.transform.SetParent(_actorParents.transform, false);

        return chr;
    }


    /// <summary>
    /// Deactivates the actor, adds it to actorPool and reparents it under _objPool, keeping its
    /// local transform.
    /// </summary>
    private void SuspendCharcter(UIStorytelling.StorytellingActor actor)
    {
        actor.ActorGameObject.SetActive(false);
        actorPool.Add(actor);
        actor.ActorGameObject.transform.SetParent(_objPool.transform, false);
    }
    /// <summary>
    /// Any two multipart ids match, since they all share _actorPrefab[0]; e.g. with a threshold of
    /// 1000, ids 1001 and 1050 match each other, while 12 matches only 12.
    /// </summary>
    private bool isSameTypePrefab(int wannaPrefabID, UIStorytelling.StorytellingActor actorPrefab)
    {
        if (isMultipartsCharacter(actorPrefab.id) && isMultipartsCharacter(wannaPrefabID))
        {
            return true;
        }

        if (actorPrefab.id == wannaPrefabID)
        {
            return true;
        }

        return false;
    }
    private bool isMultipartsCharacter(int nCharID)
    {
        return nCharID >= MonoSingleton<Constants>.instance.ArcadeCharStartIndex;
    }

    /// <summary>
    /// Instantiates the prefab under _objPool with NGUITools.AddChild, applies the new object's
    /// layer to all its children, then reapplies the prefab's local position, rotation and scale;
    /// null when no prefab exists.
    /// </summary>
    private UIStorytelling.StorytellingActor CreateNpcCharacters(int id, Evdebex.Storytelling.StorytellingTransformType storytellingDataDir)
    {
        GameObject actorPrefab = getActorPrefab(id);
        if (actorPrefab == null)
        {
            return null;
        }

        UIStorytelling.StorytellingActor storytellingActor = new UIStorytelling.StorytellingActor();

        storytellingActor.ActorGameObject = NGUITools.AddChild(_objPool, actorPrefab);
        NGUITools.SetChildLayer(storytellingActor.ActorGameObject.transform, storytellingActor.ActorGameObject.layer);
        storytellingActor.ActorGameObject.transform.SetParent(_objPool.transform, false);
        storytellingActor.ActorGameObject.transform.localPosition = actorPrefab.transform.localPosition;
        storytellingActor.ActorGameObject.transform.localRotation = actorPrefab.transform.localRotation;
        storytellingActor.ActorGameObject.transform.localScale = actorPrefab.transform.localScale;
        storytellingActor.id = id;

        return storytellingActor;
    }

    /// <summary>
    /// Ids at or above ArcadeCharStartIndex get _actorPrefab[0]; others get what OnLoadDone stored
    /// in prefabTable, or null when no GameObject has been stored for that id.
    /// </summary>
    private GameObject getActorPrefab(int nCharID)
    {
        GameObject actorPrefab = null;
        if (isMultipartsCharacter(nCharID))
        {
            actorPrefab = _actorPrefab[0];
        }
        else
        {
            prefabTable.TryGetValue(nCharID, out actorPrefab);
        }
        return actorPrefab;
    }

    /// <summary>
    /// The balloon is hidden first and shown again only when the description id exists in the
    /// string table, so a missing or unknown id leaves it hidden.
    /// </summary>
    private void SetDesciption(StorytellingData storytellingData)
    {
        _balloonObj.SetActive(false);

        if (string.IsNullOrEmpty(storytellingData.DescriptionID))
        {
            return;
        }

        if (BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.IsExist(storytellingData.DescriptionID))
        {
            _balloonObj.SetActive(true);
            _scriptLabelObj.GetComponent<UILabel>().text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(storytellingData.DescriptionID);
        }
    }


    /// <summary>
    /// For each actor of the current storytelling, registers its costume part prefab paths and,
    /// unless prefabTable already holds the actor, its own prefab path. Each new path goes into
    /// loadings with the actor id and into loadedAssets, which drives the LoadAsync calls; with
    /// nothing pending, OnLoadFinished runs at once.
    /// </summary>
    private void Load()
    {
        // Check Waiting
        waitLoading = new WaitResponseItem();

        HashSet<int> npcDataSet = new HashSet<int>();
        HashSet<string> loadedAssets = new HashSet<string>();

        // 현재 진행중인 Sequence에서 사용하는 Actor(NPC) 리스트
        StorytellingNode nodeData = currentStorytelling.GetCurrentNode();
        List<ActorData> actorDatas = BaseTable<int, List<Evdebex.Storytelling.StorytellingNode>, StorytellingContainer, StorytellingTable>.Instance.GetActorList(nodeData.storytellingId);
        if (actorDatas != null)
        {
            foreach (ActorData actorData in actorDatas)
            {
                ArcadeNpcData arcadeNpcData = BaseTable<int, ArcadeNpcData, ArcadeNpcContainer, ArcadeNpcTable>.Instance.Get(actorData.Id);
                if (arcadeNpcData != null)
                {
                    List<Evdebex.GameItem.InventoryItem> costumeInven = arcadeNpcData.GetCostumeItems();
                    if (costumeInven != null)
                    {
                        foreach (Evdebex.GameItem.InventoryItem itemdata in costumeInven)
                        {
                            List<string> prefab = PartsAsset.instance.CompilePrefabFileNames(costumeInven);
                            foreach (string p in prefab)
                            {
                                if (!string.IsNullOrEmpty(p) && !loadings.ContainsKey(p))
                                {
                                    loadings.Add(p, actorData.Id);
                                    loadedAssets.Add(p);
                                }
                            }
                        }
                    }
                }

                if (prefabTable.ContainsKey(actorData.Id))
                {
                    continue;
                }

                string path = BaseTable<int, List<Evdebex.Storytelling.StorytellingNode>, StorytellingContainer, StorytellingTable>.Instance.GetPrefabName(actorData.Id);
                if (!string.IsNullOrEmpty(path) && !loadings.ContainsKey(path))
                {
                    loadings.Add(path, actorData.Id);
                    loadedAssets.Add(path);
                }
            }
        }

        if (loadings.Count == 0)
        {
            OnLoadFinished();
        }
        else
        {
            foreach (string path in loadedAssets)
            {
                ResourceManager.LoadAsync(path, OnLoadDone);
            }
        }
    }

    private void OnLoadFinished()
    {
        if (waitLoading != null)
        {
            waitLoading.Dispose();
            waitLoading = null;
        }

        this.gameObject.SetActive(true);

        // 팝업 등장 효과
        _panel.FadeIn(null);

        isPlaying = true;

        StorytellingNode nodeData = currentStorytelling.GetCurrentNode();
        //# play dialog list
        OnPlayStorytellingNode(nodeData.storytellingDataList);
    }

    /// <summary>
    /// Ignores paths no longer pending. A loaded GameObject is stored under the path's actor id,
    /// replacing any earlier one; a null or non-GameObject result is still removed from loadings,
    /// so it does not hold up the finish but leaves that id without a prefab.
    /// </summary>
    private void OnLoadDone(string path, UnityEngine.Object obj)
    {
        // Check path
        if (!loadings.ContainsKey(path))
            return;

        // checked
        int idx = 0;
        GameObject go = obj as GameObject;
        // save actor table-key then set actor
        if (go != null && loadings.TryGetValue(path, out idx))
        {
            prefabTable[idx] = go;
        }
        loadings.Remove(path);
        if (loadings.Count == 0)
        {
            // 로딩완료
            OnLoadFinished();
        }
    }

    /// <summary>
    /// Cancelling the popup is handled as declining the offer.
    /// </summary>
    public override void OnCancel()
    {
        OnDecline();
    }

}
