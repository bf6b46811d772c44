/*
 * Drives the arcade world map: one NPC group is shown at a time, with previous and next buttons,
 * and a queue of win and unlock presentations runs on entry. OnEnter sets the match type, prepares
 * the NPC list, navigates to the relevant group and fills the queue. PlayArcadeSequence runs one
 * queued step per call, and each step advances by calling it again, directly or through a callback
 * from navigation, storytelling, a popup, or OnNpcClearEnd and OnNpcUnlockEnd. When the queue is
 * empty, inputs unlock, the serial task finishes and the game mode is told. The static locked flag
 * makes group browsing ignore clicks while steps run.
 */
using UnityEngine;
using System.Collections;
using Evdebex;
using Evdebex.Npc;

public class UIArcadeWorldMap : UIPanelActivity
{
	/// <summary>
	/// A step receives the NPC it presents and must lead back to PlayArcadeSequence, or the queue
	/// stops.
	/// </summary>
	private delegate void ArcadeSequenceFunc( ArcadeNpcData npc );
	
	private struct ArcadeSequence
	{
		public ArcadeSequenceFunc func;
		public ArcadeNpcData target;
		
		public ArcadeSequence( ArcadeSequenceFunc f, ArcadeNpcData npc )
		{
			func = f;
			target = npc;
		}
	}
	
	[SerializeField]
	private UINPCList _npcList;
	
	[SerializeField]
	private GameObject _blockInput;
	
	[SerializeField]
    private GameObject _prevBtn;
	
	[SerializeField]
	private GameObject _nextBtn;

    [SerializeField]
    private GameObject loadingSprite;
    private UIStorytelling _storytelling;
	
	/// <summary>
	/// Static, so the lock is shared by every instance and outlives this panel until LockInputs
	/// clears it.
	/// </summary>
	public static bool locked { get; private set; }
	
	private NpcGroupData currentGroup;
	/// <summary>
	/// 0 when no group has been navigated to yet.
	/// </summary>
	private int currentGroupId
	{
		get
		{
			return currentGroup != null ? currentGroup.GroupID : 0;
		}
	}

    /// <summary>
    /// Setting true blocks panel input and shows the sprite; false reverses both.
    /// </summary>
    private bool showLoading
    {
        set
        {
            if (value)
            {
                MonoSingleton<UIPanelManager>.instance.BlockInput();
            }
            else
            {
                MonoSingleton<UIPanelManager>.instance.UnblockInput();
            }
            if(loadingSprite != null)
            {
                loadingSprite.SetActive(value);
            }
        }
    }

	/// <summary>
	/// Falls back to the table's lowest difficulty before any group is set.
	/// </summary>
	private int currentDifficulty
	{
		get
		{
			return currentGroup != null ? currentGroup.Difficult : ArcadeNpcTable.Instance.difficultyMin;
		}
	}
	
	/// <summary>
	/// NPC id that SelectTargetOpponent selects once a navigation finishes.
	/// </summary>
	private int targetOpponent;
	
	//UI가 돌면서 보여주는 특수 연출들
	private System.Collections.Generic.Queue<ArcadeSequence> defeatSequences = new System.Collections.Generic.Queue<ArcadeSequence>();
	/// <summary>
	/// Kept so PlayArcadeSequence can finish the serial task when the queue drains.
	/// </summary>
	private CustomTask _arcadeSequenceTask;
	
	public override string panelName
	{
		get { return "ArcadeWorldMap"; }
	}

    void Awake()
    {
        showLoading = false;
    }

	public override void OnEnter()
	{
		base.OnEnter();
		
		GameManager.instance.SetMatchType( Evdebex.MatchRound.MatchType.MT_DOJANG );
		
		// The list is initialised before InitGroup, because Navigate passes the group to it.
		_npcList.Init(this);

		InitGroup();
		InitArcadeSequence();
		
		//이펙트 연출들!
		if(defeatSequences.Count > 0)
		{
			// The task only starts the queue; it stays open until PlayArcadeSequence finishes it.
			_arcadeSequenceTask = new CustomTask(
				new ImmediateTrigger(), SerialTaskPriority.ArcadeSequence,
				() => PlayArcadeSequence(), null, null );
			
			MonoSingleton<SerialTaskManager>.instance.AddSerialTask( _arcadeSequenceTask );
		}
		
		else
		{
			//보낼게 없으면 넘겨주고 있던걸로.
			MonoSingleton<SerialTaskManager>.instance.AddSerialTask(new InstantTask(new ImmediateTrigger(), SerialTaskPriority.Default,
				() =>
				{
					//클리어 했던 캐릭터!
					if(PCDataManager.instance.nextOpponent != null)
					{
						SelectOpponent(PCDataManager.instance.nextOpponent.NpcID, true);
					}

					OnFinishedAllSequences();
				}));
		}
	}
	
	private void InitGroup()
	{
		ArcadeNpcData npc = null;
		// The group shown first is chosen from the first-clear opponent, then the unlocked one,
		// then the next one; with none of them, index 0 at the lowest difficulty is used.
		if ( MonoSingleton<PCDataManager>.instance.firstClearOpponent != null )
		{
			npc = MonoSingleton<PCDataManager>.instance.firstClearOpponent;
		}
		else if ( MonoSingleton<PCDataManager>.instance.unlockOpponent != null )
		{
			npc = MonoSingleton<PCDataManager>.instance.unlockOpponent;
		}
		else
		{
			npc = MonoSingleton<PCDataManager>.instance.nextOpponent;
		}
		
		NpcGroupData group = null;
		if ( npc != null )
		{
			group = ArcadeNpcTable.Instance.GetOpponentGroup( npc.NpcID );
		}
		else
		{
			group = ArcadeNpcTable.Instance.GetGroupDataByIndex( ArcadeNpcTable.Instance.difficultyMin, 0 );
		}
		
		// Navigates at once with no callback; the group looked up above is used without a null
		// check.
		Navigate( group.Difficult, group.GroupID, null, true );
	}
	
	//다른이의 대전상대를 선택함 - 그룹이 바뀔 수도 있으니까 Immediate가 필요함.
	public void SelectOpponent( int npcID, bool immediately = false )
	{
		// An id with no group leaves the target and the view unchanged.
		NpcGroupData group = ArcadeNpcTable.Instance.GetOpponentGroup( npcID );
		if(group == null)
		{
			return;
		}
		
		targetOpponent = npcID;
		Navigate( group.Difficult, group.GroupID, SelectTargetOpponent, immediately );
	}
	
	public override void OnExit()
	{
		// Clears the static lock so it does not stay set after leaving.
		LockInputs( false );
		base.OnExit();
	}

	public override void Refresh ()
	{
	}
	
	#region Defeat Effects
	//승리 혹은 언락 연출
	void InitArcadeSequence()
	{
		// Example: a first clear with storytelling and a level clear, plus an unlock without
		// storytelling, queues PlayDefeat, PlayStorytelling, PlayDefeatGroup, FinishSequence for
		// the cleared NPC, then PlayUnlock, FinishSequence, PlaySelectOpponent for the unlocked
		// one, and last PlaySelectOpponent for the cleared NPC.
		bool waitAnimation = false;
		
		//첫 승리의 경우 이펙트와 NPC 그룹 교류가 완료되어야 다음단계로 넘어간다.
		var lastNpc = MonoSingleton<PCDataManager>.instance.firstClearOpponent;
		if ( lastNpc !=  null )
		{
			AddArcadeSequence( PlayDefeat, lastNpc );

            if (MonoSingleton<PCDataManager>.instance.HasStorytelling(lastNpc))
            {
                AddArcadeSequence(PlayStorytelling, lastNpc);
            }

			//스테이지 마지막단계 넘어가는 경우 검은화면 정보가 바로 확인되게 해둠.
			if ( MonoSingleton<PCDataManager>.instance.hasClearLevel )
			{
				AddArcadeSequence( PlayDefeatGroup, lastNpc );
			}
			
			AddArcadeSequence( FinishSequence, lastNpc );
			
			waitAnimation = true;
		}
		
		//언락연출은 Npc가 없다면 안보임.
		var unlockNpc = MonoSingleton<PCDataManager>.instance.unlockOpponent;
		if ( unlockNpc != null )
		{
			AddArcadeSequence( PlayUnlock, unlockNpc );
			if (MonoSingleton<PCDataManager>.instance.HasStorytelling(unlockNpc))
			{
				AddArcadeSequence(PlayStorytelling, unlockNpc);
			}
			AddArcadeSequence(FinishSequence, unlockNpc);
			
			//첫승리에서 레벨 업이 되면, 연출 NPC와 그 다음 NPC가 선택되어 있어야 한다.
			AddArcadeSequence( PlaySelectOpponent, unlockNpc );
			waitAnimation = true;
		}
		
		if ( lastNpc != null )
		{
			if ( MonoSingleton<PCDataManager>.instance.hasClearLevel )
			{
				AddArcadeSequence( PlaySelectOpponent, lastNpc );
			}
		}
		
		// Inputs lock only when at least one presentation was queued.
		if ( waitAnimation )
		{
			LockInputs( true );
		}
	}
	
	void AddArcadeSequence( ArcadeSequenceFunc func, ArcadeNpcData npc )
	{
		defeatSequences.Enqueue( new ArcadeSequence( func, npc ) );
	}
	
	public void PlayArcadeSequence()
	{
		if ( defeatSequences.Count == 0 )
		{
			LockInputs( false );
			
			if(_arcadeSequenceTask != null)
			{
				_arcadeSequenceTask.Finish();
				_arcadeSequenceTask = null;
			}

			OnFinishedAllSequences();
			return;
		}
		
		// Runs one step; the next runs only when that step calls back here.
		ArcadeSequence seq = defeatSequences.Dequeue();
		seq.func( seq.target );
	}
	
	private void PlayNavigate( ArcadeNpcData npc )
	{
		NpcGroupData group = ArcadeNpcTable.Instance.GetOpponentGroup( npc.NpcID );
		Navigate( group.Difficult, group.GroupID, PlayArcadeSequence );
	}
	
	private void PlayStorytelling(ArcadeNpcData npc)
	{
		int id = MonoSingleton<PCDataManager>.instance.GetStorytellingId(npc);
		UIStorytelling.Play(id, PlayArcadeSequence);
	}
	
	private void PlayDefeatGroup( ArcadeNpcData npc )
	{
		NpcGroupData group = ArcadeNpcTable.Instance.GetOpponentGroup( npc.NpcID );
		
		// The popup's OK action advances the queue.
		UIPopupActivity.OnClickAction onOk = PlayArcadeSequence;
		Intent intent = new Intent();
		intent["GROUP_DATA"] = group;
		intent["ON_OK"] = onOk;
		UIPopupUtil.ShowPopup("ArcadeLevelClearPopup", intent, true);
	}

	private void FinishSequence(ArcadeNpcData npc)
	{
		// Marks the shown presentation against whichever pending role the NPC holds, then advances
		// at once.
		if ( MonoSingleton<PCDataManager>.instance.firstClearOpponent == npc )
		{
			MonoSingleton<PCDataManager>.instance.OnShowOpponentFirstClear();
		}
		
		else if ( MonoSingleton<PCDataManager>.instance.unlockOpponent == npc )
		{
			MonoSingleton<PCDataManager>.instance.OnShowUnlockOpponent();
		}
		
		PlayArcadeSequence();
	}
	
	private void PlayDefeat( ArcadeNpcData npc )
	{
		NpcGroupData group = ArcadeNpcTable.Instance.GetOpponentGroup( npc.NpcID );
		// Does not advance by itself; the queue moves on when OnNpcClearEnd calls
		// PlayArcadeSequence.
		Navigate( group.Difficult, group.GroupID, _npcList.PlayNpcClear );
	}
	
	private void PlayUnlock( ArcadeNpcData npc )
	{
		NpcGroupData group = ArcadeNpcTable.Instance.GetOpponentGroup( npc.NpcID );
		Navigate( group.Difficult, group.GroupID, _npcList.PlayNpcUnlock );
	}
	
	private void PlaySelectOpponent( ArcadeNpcData npc )
	{
		// Selection is synchronous, so the queue advances immediately.
		_npcList.SelectNpc( npc.NpcID );
		PlayArcadeSequence();
	}
	#endregion
	
	//플레이 끝 이벤트
	public void OnNpcClearEnd()
	{
		PlayArcadeSequence();
	}
	
	
	public void OnNpcUnlockEnd()
	{
		PlayArcadeSequence();
	}
	
	public void LockInputs( bool isLock )
	{
		locked = isLock;
		
		if(_blockInput != null)
		{
			_blockInput.SetActive(isLock);
		}
	}
	
	protected void OnFinishedAllSequences()
	{
		// Only an ArcadeWorldMapMode game mode is notified.
		var mode = GameModeManager.instance.curGameMode as ArcadeWorldMapMode;
		if ( mode == null )
		{
			return;
		}
		
		mode.OnFinishedAllSequences();
	}
	
	#region Delegate Actions
	private void SelectTargetOpponent()
	{
		_npcList.SelectNpc( targetOpponent );
	}
	#endregion
	
	#region Group Navigation
	public void Navigate( int difficulty, int groupId, System.Action onDone = null, bool immediately = false )
	{
		//현재 그룹의 NPC들
		currentGroup = ArcadeNpcTable.Instance.GetGroupData( difficulty, groupId );
		
		//앞뒤 버튼 보일지 여부
		bool hasPrevGroup = ArcadeNpcTable.Instance.GetPrevGroup( difficulty, groupId ) != null;
		bool hasNextGroup = ArcadeNpcTable.Instance.GetNextGroup( difficulty, groupId ) != null;
		
		_prevBtn.SetActive(hasPrevGroup);
		_nextBtn.SetActive(hasNextGroup);
		
		_npcList.Navigate( currentGroup, onDone, immediately );
	}
	
	public void NextGroup()
	{
		// Ignored while a presentation holds the lock.
		if ( locked )
		{
			return;
		}
		
		NpcGroupData nextGroup = ArcadeNpcTable.Instance.GetNextGroup( currentDifficulty, currentGroupId );
		
		if ( nextGroup == null )
		{
			return;
		}
		
		_npcList.Deselect( true );
		
		// The new group's opponent is chosen by PCDataManager and selected after navigation; the
		// difficulty stays the same.
		targetOpponent = MonoSingleton<PCDataManager>.instance.FindOpponent( nextGroup );
		
		Navigate( currentDifficulty, nextGroup.GroupID, new System.Action(SelectTargetOpponent) );
	}
	
	public void PrevGroup()
	{
		if ( locked )
		{
			return;
		}
		
		NpcGroupData prevGroup = ArcadeNpcTable.Instance.GetPrevGroup( currentDifficulty, currentGroupId );
		
		if ( prevGroup == null )
		{
			return;
		}
		
		_npcList.Deselect( true );
		
		targetOpponent = MonoSingleton<PCDataManager>.instance.FindOpponent( prevGroup );
		
		Navigate( currentDifficulty, prevGroup.GroupID, new System.Action(SelectTargetOpponent) );
	}
	#endregion
}
