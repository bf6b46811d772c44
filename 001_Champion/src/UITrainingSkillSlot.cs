/*
 * Shows one skill slot in training results: its icon, a speech-bubble label, and an open or locked
 * state. Complete, Reward and Lock each switch between the _open and _lock objects and send a
 * state event to the optional PlayMaker FSM. Close hides the slot.
 */
using Evdebex;
using Evdebex.MatchRound;
using Evdebex.Skill;
using Evdebex.Xml;
using Evdebex.StringTable;
using UnityEngine;



/// <summary>
/// 경험과제 스킬의 개별 슬롯 관리
/// </summary>
public class UITrainingSkillSlot : MonoBehaviour
{
    [SerializeField]
    private UISprite _icon;

    [SerializeField]
    private UILabel _label;

    [SerializeField]
    private PlayMakerFSM _FSM;

    [SerializeField]
    private GameObject _open;

    [SerializeField]
    private GameObject _lock;

    private int skillId;

    public int Skill_ID { get { return skillId; } }

    public void SetSkillSlot(SkillItemData itemData, bool isComplete, int index, bool isForceOpen)
    {
    }


    void Complete()
    {
        _open.gameObject.SetActive(true);
        _lock.gameObject.SetActive(false);

        UpdateAnimation("open");
    }

    void Reward()
    {
        _open.gameObject.SetActive(true);
        _lock.gameObject.SetActive(false);

        // Reward shows the open object but sends the same "lock" event as Lock.
        UpdateAnimation("lock");
    }

    void Lock()
    {
        _open.gameObject.SetActive(false);
        _lock.gameObject.SetActive(true);

        UpdateAnimation("lock");
    }

    void UpdateAnimation(string state)
    {
        // Without an FSM, only the object toggling takes effect.
        if (_FSM != null)
        {
            _FSM.SendEvent(state);
        }
    }

    /// <summary>
    /// 스킬 xml 이미지 이름을 세팅
    /// </summary>
    public void SetImage(string iconName)
    {
        if (_icon != null)
        {
            _icon.spriteName = iconName;
        }
    }

    /// <summary>
    /// 게임 승리 횟수 텍스트 세팅
    /// </summary>
    public void SetLabel(bool isNextVision, int count = 0)
    { 
        // When isNextVision is true, the count is formatted into the NextVision string; otherwise
        // a fixed string is shown and count is ignored.
        if (_label != null)
        {
            _label.text = isNextVision ? Evdebex.StringTable.StringTable.Instance.Format("Popup_TrainingResult_SpeechBubble_NextVision", count) :
                                         Evdebex.StringTable.StringTable.Instance.GetItem("Popup_TrainingResult_SpeechBubble_2nd3rdVision");
        }
    }

    /// <summary>
    /// 스킬 슬롯은 한 번 세팅이 된 뒤에는 다시 사용하지 않음
    /// </summary>
    public void Close()
    {
        this.gameObject.SetActive(false);
    }

}
