/*
 * Plays a scripted dialogue sequence over the UI. A static entry loads and attaches the panel
 * prefab on first use, then the instance builds the story from StorytellingTable, asynchronously
 * loads the prefabs for the actors listed for its current node, fades in and plays the node's
 * entries. Each entry targets a left (0) or right (1) slot, either showing an NPC with name,
 * speech balloon, animation and dimming of the other side, or sliding an illustration out.
 * Replaced actors are parked in a pool for reuse. Running out of nodes fades out, fires the finish
 * callback, may change scene and destroys the whole object.
 */
using System.Collections.Generic;
using DG.Tweening;
using Champion;
using Champion.UI;
using Evdebex.GameItem;
using Evdebex.Npc;
using Evdebex.Storytelling;
using Evdebex.StringTable;
using Evdebex.Xml;
using UnityEngine;

public class UIStorytelling : MonoBehaviour, IResponse, IBackable
{
    /// <summary>
    /// Numeric values match the slot indices used elsewhere: Left is 0 and Right is 1, the same
    /// order as prevNpcIds and the per-side arrays.
    /// </summary>
    private enum eDirection
    {
        Left = 0,
        Right,
    }

    // 강제 인 아웃 중복 호출 방지용.    
    private enum eAppearInOut
    {
        Invalid = 0,
        In,
        Out,
    }

    /// <summary>
    /// Set only when the prefab load in Play attaches a panel, and cleared in OnDestroy, so after
    /// teardown the next Play loads a fresh panel.
    /// </summary>
    public static UIStorytelling Instance { get; private set; }

    /// <summary>
    /// Backed by one shared WaitResponseItem: setting true creates it only if none exists, so
    /// repeated true calls do not stack, and setting false disposes and drops it.
    /// </summary>
    public static bool IsLoading
    {
        get
        {
            return loadingItem != null;
        }

        set
        {
            if (value)
            {
                if (loadingItem == null)
                {
                    loadingItem = new WaitResponseItem();
                }
            }
            else
            {
                if (loadingItem != null)
                {
                    loadingItem.Dispose();
                    loadingItem = null;
                }
            }
        }
    }

    private static WaitResponseItem loadingItem = null;

    /// <summary>
    /// An unknown story id calls finished at once and loads nothing. Without a live instance the
    /// prefab is loaded first and Play re-enters itself; that second pass reaches PlayStorytelling
    /// because Instance is then set.
    /// </summary>
    public static void Play(int storyId, System.Action finished)
    {
        if (StorytellingTable.Items.ContainsKey(storyId) == false)
        {
            if (finished != null)
            {
                finished();
            }

            return;
        }

        if (Instance == null)
        {
            var endParent = UIManager.instance.Root;
            var path = MonoSingleton<Constants>.instance.GetPrefabPath(eUISourceType.PANEL, "Storytelling");

            IsLoading = true;

            ResourceManager.LoadAsync(path, (assetPathName, asset) =>
            {
                var go = asset as GameObject;
                if (go != null)
                {
                    Instance = GameObjectUtils.AttatchObject<UIStorytelling>(endParent, go);
                }
                // The wait state is cleared before the null check, so a failed load still releases
                // it and falls through to calling finished.
                IsLoading = false;

                if (Instance == null)
                {
                    if (finished != null)
                    {
                        finished();
                    }

                    return;
                }

                Play(storyId, finished);
            });
        }
        else
        {
            Instance.PlayStorytelling(storyId, finished);
        }
    }

    [SerializeField]
    private UIPanel _panel;

    [SerializeField]
    private GameObject[] _actorPrefab;

    [SerializeField]
    private GameObject[] _actorParents;

    [SerializeField]
    private GameObject[] _illustParents;

    [SerializeField]
    private UITexture[] _scenarioIllusts;

    /// <summary>
    /// Tint for the side that is not speaking; _normColor restores full brightness.
    /// </summary>
    private Color _deemedColor = new Color(0.5f, 0.5f, 0.5f, 1.0f);
    private Color _normColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);

    [SerializeField]
    private GameObject _objPool;

    [SerializeField]
    private GameObject[] _nameObjs;

    [SerializeField]
    private GameObject[] _balloonObj;

    [SerializeField]
    private GameObject[] _scriptLabelObj;

    [SerializeField]
    private GameObject[] _inPoint;                          // Element0 : 왼쪽, Element1 : 오른쪽    

    /// <summary>
    /// Per-side off-screen positions, indexed like _inPoint; illustration parents are moved here
    /// when reset or slid out.
    /// </summary>
    [SerializeField]
    private GameObject[] _outPoint;

    [SerializeField]
    private GameObject _skipBtn;

    private Storytelling currentStorytelling;
    /// <summary>
    /// NPC id last shown on each side, 0 after Reset; SetNpc compares against it to tell whether
    /// the actor changed.
    /// </summary>
    private int[] prevNpcIds = new int[2];
    private int[] prevIllustIds = new int[2];

    /// <summary>
    /// Deactivated actors kept for reuse by GetCharacter instead of instantiating again; destroyed
    /// and emptied in OnPlayFinished.
    /// </summary>
    private List<StorytellingActor> actorPool = new List<StorytellingActor>();

    /// <summary>
    /// Actor currently occupying each side slot, or null.
    /// </summary>
    private StorytellingActor[] _actorInstance = new StorytellingActor[2];

    private eAppearInOut leftAppear = eAppearInOut.Invalid;
    private eAppearInOut rightAppear = eAppearInOut.Invalid;

    public bool isPlaying { get; protected set; }

    private string leftAnimationName;   // 왼쪽 액터의 출현, 퇴장 애니메이션 명.
    private string rightAnimationName;  // 오른쪽 액터의 출현, 퇴장 애니메이션 명.

    /// <summary>
    /// Scene name to go to after playback; an empty value leaves the current scene.
    /// </summary>
    private string endMoveGameScene = string.Empty;
    private System.Action onFinishedAction;

    public bool isEnableAutoTalkNextBtn { get; set; }

    /// <summary>
    /// loadings maps each pending prefab path to the actor id it was requested for and doubles as
    /// the count of outstanding loads; prefabTable keeps the loaded prefab per actor id and is not
    /// cleared by Reset.
    /// </summary>
    private Dictionary<string, int> loadings = new Dictionary<string, int>();
    private Dictionary<int, GameObject> prefabTable = new Dictionary<int, GameObject>();

    /// <summary>
    /// Hides skip until an appear animation ends and registers as a back-button handler; OnDestroy
    /// undoes the registration.
    /// </summary>
    private void Awake()
    {
        _skipBtn.SetActive(false);

        if (UIManager.available)
        {
            UIManager.instance.Add((IBackable)this);
        }
    }

    private void OnDestroy()
    {
        Instance = null;

        if (UIManager.available)
        {
            UIManager.instance.Remove(this);
        }
    }

    /// <summary>
    /// Every id at or above ArcadeCharStartIndex is built from parts and shares one base prefab,
    /// _actorPrefab[0]; lower ids each need their own loaded prefab.
    /// </summary>
    private bool isMultipartsCharacter(int nCharID)
    {
        return nCharID >= MonoSingleton<Constants>.instance.ArcadeCharStartIndex;
    }

    public class StorytellingActor
    {
        public int id;
        public GameObject ActorGameObject;
    }

    #region Method

    /// <summary>
    /// 인 애니메이션이 끝났을때 불림.    
    /// </summary>
    public void OnAppearEnd()
    {
        _skipBtn.SetActive(true);
    }

    /// <summary>
    /// Pool matching rule: any two multipart ids are interchangeable because they share a base
    /// prefab, otherwise the ids must be equal. For example, with a start index of 1000, a pooled
    /// 1003 can serve 1010, but a pooled 5 can only serve 5.
    /// </summary>
    private bool isSameTypePrefab(int wannaPrefabID, StorytellingActor actorPrefab)
    {
        if (isMultipartsCharacter(actorPrefab.id) && isMultipartsCharacter(wannaPrefabID))
        {
            return true;
        }
        else if (actorPrefab.id == wannaPrefabID)
        {
            return true;
        }

        return false;
    }
    
    /// <summary>
    /// Returns null for a non-multipart id whose prefab never reached prefabTable, which makes
    /// CreateNpcCharacters and so GetCharacter return null.
    /// </summary>
    private GameObject getActorPrefab(int nCharID)
    {
        GameObject prefabObj = null;

        if (isMultipartsCharacter(nCharID))
        {
            prefabObj = _actorPrefab[0];
        }
        else
        {
            prefabTable.TryGetValue(nCharID, out prefabObj);
        }

        return prefabObj;
    }

    /// <summary>
    /// Instantiated under the side's actor parent and then moved under _objPool, where actors live
    /// regardless of side.
    /// </summary>
    private StorytellingActor CreateNpcCharacters(int id, StorytellingTransformType storytellingDataDir)
    {
        GameObject prefabObj = this.getActorPrefab(id);

        if (prefabObj == null)
        {
            return null;
        }

        int idx = GetIndexFromDirdata(storytellingDataDir);

        var actor = new StorytellingActor();
        actor.ActorGameObject = NGUITools.AddChild(_actorParents[idx], prefabObj);
        actor.ActorGameObject.transform.parent = _objPool.transform;
        actor.id = id;
        return actor;
    }

    /// <summary>
    /// Parks an actor: hidden and added to actorPool with its id kept, so isSameTypePrefab can
    /// match it later.
    /// </summary>
    private void SuspendCharcter(StorytellingActor actor)
    {
        actor.ActorGameObject.SetActive(false);
        actorPool.Add(actor);
    }

    /// <summary>
    /// Resolves the actor for one side. The same id already in that slot is returned untouched.
    /// Otherwise the old actor is pooled, the side's illustration is reset off-screen and hidden,
    /// then a matching pooled actor is reused or a new one created, and either is placed at the
    /// side's actor parent. The caller stores the result in _actorInstance.
    /// </summary>
    private StorytellingActor GetCharacter(int id, StorytellingTransformType storytellingDataDir)
    {
        int idx = GetIndexFromDirdata(storytellingDataDir);

        var actor = _actorInstance[idx];
        if (actor != null)
        {
            if (actor.id == id)
            {
                return actor;
            }
            else
            {
                // 액터를 가져왔는데 level_id가 다를 수 있으므로 비활성화하고
                SuspendCharcter(actor);
                _actorInstance[idx] = null;
            }
        }

        // 캐릭터를 교체했을수도 있으므로 IllustParent는 비활성화 시킴.
        _illustParents[idx].transform.position = _outPoint[idx].transform.position;
        _illustParents[idx].SetActive(false);

        foreach (StorytellingActor cre in actorPool)
        {
            // 메모리 pool에 있으면 일단 다시 스토리 테링용 오브젝트 풀에다가 가져오자.
            if (isSameTypePrefab(id, cre))
            {
                // Returning right after Remove leaves the foreach before the changed list is
                // enumerated again.
                actorPool.Remove(cre);
                // The reused object takes the new id; SetNpc sees the changed id and reapplies
                // costumes.
                cre.id = id;
                cre.ActorGameObject.transform.position = _actorParents[idx].transform.position;
                return cre;
            }
        }

        var newNpc = this.CreateNpcCharacters(id, storytellingDataDir);
        if (newNpc == null)
        {
            return null;
        }

        newNpc.ActorGameObject.transform.position = _actorParents[idx].transform.position;
        return newNpc;
    }

    #endregion

    /// <summary>
    /// Reset runs first so actors from a previous story are pooled and per-side state cleared. An
    /// unknown id, a failed build or a missing first node goes straight to OnPlayFinished, which
    /// still fires the callback and scene move.
    /// </summary>
    public void PlayStorytelling(int storytellingId, System.Action finishAction)
    {
        this.Reset();

        this.endMoveGameScene = StorytellingTable.Instance.GetStorytellingEndMove(storytellingId);
        this.onFinishedAction = finishAction;

        if (StorytellingTable.Items.ContainsKey(storytellingId) == false)
        {
            this.OnPlayFinished();
            return;
        }

        currentStorytelling = StorytellingTable.Instance.CreateStorytelling(storytellingId);
        if (currentStorytelling == null)
        {
            this.OnPlayFinished();
            return;
        }

        StorytellingNode node = currentStorytelling.GetCurrentNode();
        if (node == null)
        {
            this.OnPlayFinished();
            return;
        }
            
        this.Load();
    }

    /// <summary>
    /// Gathers prefab paths for the actors listed for the current node's story: the costume part
    /// prefabs of each arcade NPC, plus the actor's own prefab unless prefabTable already has it. A
    /// path already pending is not requested again, and a shared path keeps the first actor id that
    /// asked for it.
    /// </summary>
    private void Load()
    {
        IsLoading = true;

        var prefabNames = new HashSet<string>();
        var prefabHashSet = new HashSet<int>();
        var currentNode = this.currentStorytelling.GetCurrentNode();

        var actors = StorytellingTable.Instance.GetActorList(currentNode.storytellingId);
        if (actors != null)
        {
            foreach (var actor in actors)
            {
                var item = ArcadeNpcTable.Instance.Get(actor.Id);
                if (item != null)
                {
                    var costumeItems = item.GetCostumeItems();
                    if (costumeItems != null)
                    {
                        foreach (var costumeItem in costumeItems)
                        {
                            var resourceList = PartsAsset.instance.CompilePrefabFileNames(costumeItems);

                            foreach (var pf in resourceList)
                            {
                                if (!string.IsNullOrEmpty(pf))
                                {
                                    if (!this.loadings.ContainsKey(pf))
                                    {
                                        this.loadings.Add(pf, actor.Id);
                                        prefabNames.Add(pf);
                                    }
                                }
                            }
                        }
                    }
                }

                if (this.prefabTable.ContainsKey(actor.Id))
                {
                    continue;
                }

                var prefabName = StorytellingTable.Instance.GetPrefabName(actor.Id);
                if (!string.IsNullOrEmpty(prefabName))
                {
                    if (!this.loadings.ContainsKey(prefabName))
                    {
                        this.loadings.Add(prefabName, actor.Id);
                        prefabNames.Add(prefabName);
                    }
                }
            }
        }

        // With nothing to load, playback starts synchronously inside this call.
        if (loadings.Count == 0)
        {
            this.OnLoadFinished();
            return;
        }

        // Each newly added path is requested once; OnLoadDone counts them down.
        foreach (var item in prefabNames)
        {
            ResourceManager.LoadAsync(item, this.OnLoadDone);
        }
    }

    /// <summary>
    /// Completion callback for each request. Unknown paths are ignored. A result that is not a
    /// GameObject is not stored, but its path is still removed, so a failed load does not stall
    /// playback; the last removal starts it.
    /// </summary>
    private void OnLoadDone(string path, UnityEngine.Object obj)
    {
        if (this.loadings.ContainsKey(path) == false)
        {
            return;
        }

        var actorId = 0;
        var prefab = obj as GameObject;
        if (prefab != null && this.loadings.TryGetValue(path, out actorId))
        {
            this.prefabTable[actorId] = prefab;
        }

        this.loadings.Remove(path);

        if (this.loadings.Count == 0)
        {
            this.OnLoadFinished();
        }
    }

    /// <summary>
    /// Clears the wait state, shows and fades in the panel, and plays the current node's entries.
    /// </summary>
    private void OnLoadFinished()
    {
        IsLoading = false;
        gameObject.SetActive(true);

        UIPanelExtension.FadeIn(this._panel);

        isPlaying = true;
        var currentNode = this.currentStorytelling.GetCurrentNode();
        OnPlayStorytellingNode(currentNode.storytellingDataList);
    }

    /// <summary>
    /// Final teardown: callback first, then the optional scene change, then slot actors, pooled
    /// actors and this object are destroyed. OnDestroy then clears Instance, so every later Play
    /// loads the prefab anew.
    /// </summary>
    private void OnPlayFinished()
    {
        this.isPlaying = false;

        gameObject.SetActive(false);

        if (this.onFinishedAction != null)
        {
            this.onFinishedAction();
        }

        if (string.IsNullOrEmpty(this.endMoveGameScene) == false)
        {
            MonoSingleton<GameManager>.instance.Goto(this.endMoveGameScene);
        }

        foreach (var actorInstance in _actorInstance)
        {
            if (actorInstance != null)
            {
                Destroy(actorInstance.ActorGameObject);
            }
        }

        foreach (var pool in this.actorPool)
        {
            if (pool != null)
            {
                Destroy(pool.ActorGameObject);
            }
        }
        this.actorPool.Clear();

        Destroy(gameObject);
    }

    /// <summary>
    /// 스트텔링 큐를 재생하는 함수.
    /// </summary>
    private void OnPlayStorytellingNode(List<StorytellingData> nodeDatas)
    {
        // Skip stays hidden for each new node until OnAppearEnd shows it again.
        _skipBtn.SetActive(false);

        // Entries of a node run in order within one call, so a later entry on the same side
        // overrides an earlier one's name, balloon and dimming.
        for (int i = 0; i < nodeDatas.Count; ++i)
        {
            var currentData = nodeDatas[i];
            if (currentData == null)
            {
                continue;
            }

            // 일러스트의 경우 npc를 핸들링하는 것이 아님으로 별도의 처리.
            int idx = GetIndexFromDirdata(currentData.TransformType);
            // Illustration entries dim this side's illustration, restore the other (idx ^ 1 turns
            // 0 into 1 and 1 into 0), hide this side's balloon, then slide the illustration to its
            // out point over 0.5 s; the audio plays and the parent is hidden only after the slide
            // completes.
            if ((currentData.TransformType == StorytellingTransformType.eINSERT_ILLUST_LEFT)
                || currentData.TransformType == StorytellingTransformType.eINSERT_ILLUST_RIGHT)
            {
                var prevNpc = _illustParents[idx];
                var nextNpc = _illustParents[idx ^ 1];


                _balloonObj[idx].SetActive(false);
                prevNpc.GetComponentInChildren<UITexture>().color = _deemedColor;
                nextNpc.GetComponentInChildren<UITexture>().color = _normColor;

                _illustParents[idx].transform.DOLocalMoveX(_outPoint[idx].transform.localPosition.x, 0.5f)
                    .SetEase(Ease.OutQuad)
                    .OnComplete(() =>
                    {
                        if (string.IsNullOrEmpty(currentData.AudioName) == false)
                        {
                            AudioController.Play(currentData.AudioName);
                        }

                        _illustParents[idx].SetActive(false);
                    });
            }
            // 스토리텔링 캐릭터 로직.
            else
            {
                this.SetNpc(currentData);
                this.SetDesciption(currentData);

                // Audio for NPC entries plays immediately, unlike illustration audio which waits
                // for the slide to end.
                if (string.IsNullOrEmpty(currentData.AudioName) == false)
                {
                    AudioController.Play(currentData.AudioName);
                }
            }
        }
    }

    /// <summary>
    /// 다음 스트텔링 노드로 진입시킴.
    /// </summary>
    public void OnNextStorytelling()
    {
        // Without a story, or once OnNext runs past the last node, the panel closes through a
        // fade-out instead of playing.
        if (this.currentStorytelling == null)
        {
            this.CloseStorytelling();
            return;
        }

        this.currentStorytelling.OnNext();
        StorytellingNode nextNode = this.currentStorytelling.GetCurrentNode();
        if (nextNode == null)
        {
            this.CloseStorytelling();
            return;
        }

        this.OnPlayStorytellingNode(nextNode.storytellingDataList);
    }

    /// <summary>
    /// Reports whether any entry of the given node shows, on the given side, the NPC id last shown
    /// there; entries with an id of 0 or less never match.
    /// </summary>
    private bool IsSameObject(StorytellingNode nextNode, eDirection dir)
    {
        for (int i = 0; i < nextNode.storytellingDataList.Count; ++i)
        {
            var storytellingData = nextNode.storytellingDataList[i];
            if (storytellingData == null)
            {
                continue;
            }

            if (storytellingData.NpcID > 0)
            {
                if ((dir == eDirection.Left && prevNpcIds[0] == storytellingData.NpcID) ||
                    (dir == eDirection.Right && prevNpcIds[1] == storytellingData.NpcID))
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Pools every slot actor rather than destroying it and hides all scenario illustrations;
    /// called from Reset.
    /// </summary>
    private void OnAllDeactive()
    {
        if (_actorInstance != null)
        {
            for (int i = 0; i < _actorInstance.Length; ++i)
            {
                if (_actorInstance[i] != null)
                {
                    // 액터 비활성화 처리.
                    SuspendCharcter(_actorInstance[i]);
                    _actorInstance[i] = null;
                }
            }
        }

        for (int i = 0; i < _scenarioIllusts.Length; ++i)
        {
            if (_scenarioIllusts[i] != null)
            {
                _scenarioIllusts[i].cachedGameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// All balloons are hidden first, so at most one is visible after this call. An entry with no
    /// DescriptionID, or one missing from the string table, leaves every balloon hidden.
    /// </summary>
    private void SetDesciption(StorytellingData storytellingData)
    {
        int idx = GetIndexFromDirdata(storytellingData.TransformType);

        foreach (var go in _balloonObj)
        {
            go.SetActive(false);
        }

        // NPC쪽에는 대사가 없으니 여기서 바로 리턴.
        if (string.IsNullOrEmpty(storytellingData.DescriptionID))
        {
            return;
        }

        if (StringTable.Instance.IsExist(storytellingData.DescriptionID))
        {
            _balloonObj[idx].SetActive(true);
            _scriptLabelObj[idx].GetComponent<UILabel>().text = StringTable.Instance.GetItem(storytellingData.DescriptionID);
        }
    }

    private void OnNextSpeechSprite()
    {

    }

    /// <summary>
    /// Only the two LEFT transform types map to slot 0; every other type maps to 1.
    /// </summary>
    private int GetIndexFromDirdata(StorytellingTransformType storytellingDataDir)
    {
        if (storytellingDataDir == StorytellingTransformType.eSHOW_NPC_LEFT ||
            storytellingDataDir == StorytellingTransformType.eINSERT_ILLUST_LEFT)
        {
            return 0;
        }

        return 1;
    }

    /// <summary> scriptData와 actorId를 참조해서 npc출력물의 상태를 변경. </summary>    
    private void SetNpc(StorytellingData storytellingData)
    {
        // Every later step of this method works on the side index derived from the entry's
        // transform type.
        int idx = GetIndexFromDirdata(storytellingData.TransformType);
        // Despite its name, true when the NPC id on this side differs from the previous one, for
        // example 0 after Reset versus 12; it gates costume reapplication below.
        bool isSameObject = prevNpcIds[idx] != storytellingData.NpcID;
        bool isLeft = (idx == 0);

        prevNpcIds[idx] = storytellingData.NpcID;

        // A speaking entry shows only its own side's name plate, labelled from the key
        // Common_ArcadeNpcName_ plus the id, e.g. Common_ArcadeNpcName_12.
        if (string.IsNullOrEmpty(storytellingData.DescriptionID) == false)
        {
            OnActiveNameObject(isLeft, !isLeft);

            _nameObjs[idx].GetComponentInChildren<UILabel>().text = StringTable.Instance.GetItem("Common_ArcadeNpcName_" + storytellingData.NpcID);
        }

        // May be null when no prefab was loaded for this id; the steps below check for that.
        this._actorInstance[idx] = GetCharacter(storytellingData.NpcID, storytellingData.TransformType);
        var characterInstance = this._actorInstance[idx] == null ? null : this._actorInstance[idx].ActorGameObject.GetComponentInChildren<Character>();
        // Costumes and glove are applied only when the id changed, so a slot actor kept with the
        // same id keeps its look without being reinitialised.
        if (isSameObject && characterInstance != null)
        {
            var data = ArcadeNpcTable.Items[storytellingData.NpcID];
            characterInstance.Init();
            var costumes = data.GetCostumeItems();
            GameItemManager.ApplyCostumes(characterInstance, costumes);
            MonoSingleton<GameItemManager>.instance.ApplyGlove(characterInstance, data.outfitGear);
        }

        var prevNpc = this._actorInstance[idx];
        var illustParent = _illustParents[idx];
        var nextIllustParent = _illustParents[isLeft ? 1 : 0];

        if (characterInstance)
        {
            // The idle name is set on every call, including for reused actors.
            characterInstance.defaultIdleAnimName = "Shop_Idle";
        }

        if (prevNpc != null)
        {
            prevNpc.ActorGameObject.SetActive(true);
        }

        _illustParents[idx].SetActive(true);

        // Animation lookup falls back in order: the Character's Idle, then an AnimationHelper
        // played looping, then a legacy Animation set to loop and cull by renderers.
        if (string.IsNullOrEmpty(storytellingData.AnimationName) == false)
        {
            if (characterInstance)
            {
                characterInstance.Idle(storytellingData.AnimationName);
            }
            else if (prevNpc != null)
            {
                var normalAnim = prevNpc.ActorGameObject.GetComponentInChildren<AnimationHelper>();
                if (normalAnim != null)
                {
                    normalAnim.Play(storytellingData.AnimationName, true);
                }
                else
                {
                    var simpleAnim = prevNpc.ActorGameObject.GetComponentInChildren<Animation>();
                    if (simpleAnim != null)
                    {
                        simpleAnim.cullingType = AnimationCullingType.BasedOnRenderers;
                        simpleAnim.wrapMode = WrapMode.Loop;
                        simpleAnim.Play(storytellingData.AnimationName);
                    }
                }
            }
        }

        // Dim 처리.
        nextIllustParent.GetComponentInChildren<UITexture>().color = _deemedColor;
        illustParent.GetComponentInChildren<UITexture>().color = _normColor;
    }

    #region UI EVENT

    /// <summary>
    /// Skip only advances to the next node; the story ends only when no node remains.
    /// </summary>
    public void OnSkip()
    {
        this.OnNextStorytelling();
    }

    /// <summary> 네임 오브젝트 활성화. </summary>    
    private void OnActiveNameObject(bool leftActive, bool rightActive)
    {
        // Needs both name objects; with fewer than two, nothing is toggled.
        if (_nameObjs == null || _nameObjs.Length < 2)
        {
            return;
        }

        _nameObjs[0].SetActive(leftActive);
        _nameObjs[1].SetActive(rightActive);
    }

    #endregion

    /// <summary>
    /// 다음 대사가 없이 끝났을 때 호출.
    /// </summary>
    private void CloseStorytelling()
    {
        // Actors are pooled before the fade-out starts; OnCloseFadeOut then hides the panel and
        // runs the full teardown.
        this.Reset();

        UIPanelExtension.FadeOut(this._panel, this.OnCloseFadeOut);
    }

    /// <summary>
    /// Returns per-side tracking to its initial state: NPC ids 0, illustration ids -1, appear
    /// states Invalid, and not playing.
    /// </summary>
    private void Reset()
    {
        // will be reset state
        this.OnAllDeactive();
        this.isPlaying = false;

        for (int i = 0; i < prevNpcIds.Length; ++i)
        {
            prevNpcIds[i] = 0;
        }

        for (int i = 0; i < prevIllustIds.Length; ++i)
        {
            prevIllustIds[i] = -1;
        }

        // 초기 출현, 퇴장 방식은 인 / 아웃 아님.
        leftAppear = eAppearInOut.Invalid;
        rightAppear = eAppearInOut.Invalid;
    }

    private void OnCloseFadeOut()
    {
        _panel.cachedGameObject.SetActive(false);
        OnPlayFinished();
    }

    #region IBackable interface

    /// <summary>
    /// While playing, a back press advances one node and returns true; otherwise it returns false
    /// without acting.
    /// </summary>
    public bool Back()
    {
        if (isPlaying == false)
        {
            return false;
        }

        OnSkip();
        return true;
    }

    public void Pause()
    {
        // pass
    }

    public void Resume()
    {
        // pass
    }

    public void Stop()
    {
        // pass
    }

    #endregion IBackable interface
}
