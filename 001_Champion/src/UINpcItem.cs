/*
 * One NPC entry. It shows the NPC's name and image, its locked or open state (button, lock and
 * open roots, image tint), a boss mark, a speech balloon and, once cleared, a grade mark. A
 * PlayMakerFSM drives the entry's modes; SendEvent and IsStartsWith forward to it and do nothing
 * or return false when none is bound. TweenRestart replays DOTween tweens for lock, unlock and
 * clear. Clear picks the grade child using ArcadeRewardData.
 */
using DG.Tweening;
using UnityEngine;
using Evdebex.Xml;

public class UINpcItem : MonoBehaviour
{
    public enum TweenType
    {
        None,
        Lock,
        UnLock,
        Clear
    }

    // Data / Mode Fsm
    [SerializeField] private PlayMakerFSM _FSM;
    /// <summary>
    /// label // root
    /// </summary>
    [SerializeField] private GameObject _labelRoot;
    /// <summary>
    /// Clear TweenPlayer
    /// </summary>
    [SerializeField] private GameObject _clearTween;
    /// <summary>
    /// Npc Image Texture 
    /// </summary>
    [SerializeField] private UITexture _npcImage;
    [SerializeField] private AnimatedColor _npcImageColor;
    /// <summary>
    /// Npc Lock Root
    /// </summary>
    [SerializeField] private GameObject _locked;
    [SerializeField] private UILabel _labelLocked;

    /// <summary>
    /// MatchResultGrade
    /// </summary>
    [SerializeField] private GameObject _clearMark;
    
    public GameObject clearmark { get; private set; }
    public GameObject tutorialMark { get; private set; }
    
    [SerializeField] private GameObject _tutorialMark;
    /// <summary>
    /// Npc Button Root
    /// </summary>
    [SerializeField] private GameObject _open;
    /// <summary>
    /// 보스마크
    /// </summary>
    [SerializeField] private GameObject _BossMark;
    /// <summary>
    /// Npc Button Event
    /// </summary>
    [SerializeField] private TCImageButton _btn;
    /// <summary>
    /// Npc Name
    /// </summary>
    [SerializeField] private UILabel _labelNpcName;

    public void SendEvent(string eventName)
    {
        if (_FSM != null)
            _FSM.SendEvent(eventName);
    }

    /// <summary>
    /// Without an FSM this returns false. Otherwise it checks whether the active state's name
    /// begins with str.
    /// </summary>
    public bool IsStartsWith(string str)
    {
        if (_FSM == null)
            return false;

        return _FSM.ActiveStateName.StartsWith(str);
    }

    /// <summary>
    /// Each type replays the tweens on a different target: the clear tween object, the FSM's own
    /// GameObject, or the lock root. None does nothing.
    /// </summary>
    public void TweenRestart(TweenType type)
    {
        switch (type)
        {
            case TweenType.Clear:
                DG.Tweening.DOTween.Restart(_clearTween, true);
                break;
            case TweenType.Lock:
                DG.Tweening.DOTween.Restart(_FSM.gameObject, true);
                break;
            case TweenType.UnLock:
                DG.Tweening.DOTween.Restart(_locked, true);
                break;
			default:
				break;
        }
    }

    public void Unlock(bool unlock, string color = null)
    {
        // Applies the button and lock state with null checks first. The lines below then repeat it
        // and also toggle the open root, which UnlockAnimationFinish leaves alone.
        UnlockAnimationFinish(unlock);

        _btn.isEnabled = unlock;
        _locked.SetActive(!unlock);
        _open.SetActive(unlock);

        // UI Image Fill
        // tint 색상을 계속 변경해줌. 주의!
        if (unlock == true)
        {
            // 하얀색으로 만들기.
            _npcImageColor.color = Color.white;
        }
        else
        {
            // The color string is only parsed when locked; an unlocked NPC always gets plain
            // white.
            _npcImageColor.color = ColorExtensions.ParseFromIntValues(color);
        }
    }
    /// <summary>
    /// 캐릭터 UI 변경
    /// </summary>
    /// <param name="unlocked"></param>
    public void UnlockAnimationFinish(bool unlocked)
    {
        if (_btn != null)
            _btn.isEnabled = unlocked;

        if (_locked != null)
            _locked.SetActive(!unlocked);

        if (_npcImage != null)
            _npcImage.Invalidate(true);
    }
    /// <summary>
    /// 캐릭터 이름,이미지 변경
    /// </summary>
    /// <param name="str"></param>
    /// <param name="img"></param>
    public void SetNpcUI(string str, Texture img)
    {
        if (_labelNpcName != null)
            _labelNpcName.text = str;
        
        if (_npcImage != null)
            _npcImage.mainTexture = img;
    }
    /// <summary>
    /// 보스 마크
    /// </summary>
    /// <param name="isBoss"></param>
    public void SetBossMark(bool isBoss)
    {
        if (_BossMark != null)
            _BossMark.SetActive(isBoss);
    }
    /// <summary>
    /// Npc 대화 말풍선
    /// </summary>
    /// <param name="str"></param>
    public void SetLabelBalloon(string str)
    {
        // Returns before touching the root when no label is bound, even when str is empty.
        if (_labelLocked == null) return;

        // An empty string hides the whole balloon root. str must not be null, since CompareTo is
        // called on it.
        if (str.CompareTo(string.Empty) == 0)
        {
            _labelRoot.SetActive(false);
        }
        else
        {
            _labelRoot.SetActive(true);
            _labelLocked.text = str;
        }
    }
    /// <summary>
    /// Npc Match Clear
    /// </summary>
    /// <param name="isClear"></param>
    /// <param name="npcData"></param>
    public void Clear(bool isClear, NpcCharacterData npcData)
    {
        if (_clearMark == null) return;
        // The balloon first gets the unlock text for this NPC id. On a clear it is emptied again
        // below, so only uncleared NPCs keep it.
        SetLabelBalloon(npcData.npcID.GetContentsUnlockStringFromNPCID());
        _clearMark.SetActive(isClear);
        if(isClear)
        {
            // All grade children are hidden, so only the one for the current grade shows.
            for (int i = 0; i < _clearMark.transform.childCount; ++i)
            {
                var child = _clearMark.transform.GetChild(i);
                if(child != null)
					child.gameObject.SetActive(false);
            }
            
            Evdebex.MatchRound.MatchResultGradeData data = ArcadeRewardData.GetMatchResultGrade(npcData.npcID);
            // The child is found by a name equal to the grade's string form. If none matches, the
            // mark shows with no grade child.
            var target = _clearMark.transform.Find(data.Grade.ToString());
            if (target != null)
                target.gameObject.SetActive(true);

            SetLabelBalloon (string.Empty);
        }
    }
}
