/*
 * Renders one game message as a reusable list row. SetGameMessage builds the text and picks the
 * substring that acts as a link. It then lays out the label and starts a coroutine that refreshes
 * the elapsed-time label every 60 seconds. LabelReposition inserts line breaks into
 * originalBuiltMessage and calls itself until the link can get a substring collider and the text
 * plus the time label fit the label width. It then places the time label after the last character
 * and sizes the box collider to the row height. HideItem stops the coroutine and resets the
 * collider to one cell, and clicks open a popup chosen by message type.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Evdebex;
using Evdebex.GameItem;
using Evdebex.StringTable;
using Evdebex.SystemMessage;
using Evdebex.Vip;
using Evdebex.Xml;

using TelteRex.Util;

using UnityEngine;

public class GameMessageListItem : MonoBehaviour
{
    [SerializeField]
    private UILabel _label;

    [SerializeField]
    private UILabel _timeLabel;

    [SerializeField]
    private GameObject _offsetObject;

    [SerializeField]
    private BoxCollider _collider;

    [SerializeField]
    private float baseHeight;

    [SerializeField]
    private UISubstringCollider _substringCollider;

    /// <summary>
    /// Working copy of the built text; LabelReposition inserts newlines into it, so it can differ
    /// from what MessageManager.BuildMessage returned.
    /// </summary>
    private string originalBuiltMessage;

    /// <summary>
    /// Text of the link inside the message; when it is empty, LabelReposition skips the
    /// substring-collider step.
    /// </summary>
    private string buttonTargetString;
    /// <summary>
    /// Message shown by this row, or null while hidden; OnClickItem checks it before opening a
    /// popup.
    /// </summary>
    private GameMessage gameMessage;

    /// <summary>
    /// Loops until StopAllCoroutines in SetGameMessage or HideItem; elapsed time is
    /// CommonUtil.UTCNow minus sendDate.
    /// </summary>
    private IEnumerator UpdateTime()
    {
        while (true)
        {
            TimeSpan timeSpan = CommonUtil.UTCNow - gameMessage.sendDate;

            float period = 60.0f;    // 1분단위로 갱신

            if (timeSpan < new TimeSpan(0, 1, 0)) // 1분 보다 적으면 1분으로 표시한다.
            {
                timeSpan = new TimeSpan(0, 1, 0);
            }

            // The label is rewritten only once per period, so the shown value can be up to 60
            // seconds old.
            _timeLabel.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_ChatMessage_MessageRegisterTiming", timeSpan.ToString(StringTableExtension.TimeFormat.MININUTE));

            // 시간 업데이트는 코루틴으로
            yield return YieldInstructionCache.WaitForSeconds(period);
        }
    }

    public void SetGameMessage(GameMessage message)
    {
        // Rows are reused for different messages, so the time coroutine of the previous message is
        // stopped here; otherwise two coroutines would write the same label.
        this.StopAllCoroutines();

        _offsetObject.SetActive(true);
        gameMessage = message;

        // The text and the link target are both set before the label is laid out, because
        // LabelReposition reads both.
        this.originalBuiltMessage = MessageManager.BuildMessage(message);
        SetTargetString(message);
        _label.text = this.originalBuiltMessage;

        LabelReposition();

        this.StartCoroutine(UpdateTime());
    }

    /// <summary>
    /// The collider is reset to one cell height, centred at 0, and the substring collider is
    /// cleared so a hidden row keeps no link area.
    /// </summary>
    public void HideItem(float cellHeight)
    {
        this.StopAllCoroutines();

        _offsetObject.SetActive(false);
        gameMessage = null;
        originalBuiltMessage = string.Empty;
        this._collider.center = new Vector3(_collider.center.x, 0.0f);
        this._collider.size = new Vector3(_collider.size.x, cellHeight, 1.0f);
        _substringCollider.SetCollider(string.Empty);
    }

    /// <summary>
    /// Label height minus one line's font size plus baseHeight; e.g. two lines of 24-size text with
    /// localSize.y 48 give 24 + baseHeight, and one line gives baseHeight.
    /// </summary>
    public float GetHeight()
    {
        return _label.localSize.y - _label.fontSize + baseHeight;
    }

    /// <summary>
    /// trial counts recursive relayouts; lastVectorX carries the previous pass's last-character x,
    /// and a pass that ends at the same x stops breaking lines.
    /// </summary>
    public void LabelReposition(int trial = 0, float lastVectorX = 0f)
    {
        // The label is shifted down by half of its extra height beyond the first line.
        float centerY = (_label.localSize.y - _label.fontSize) * 0.5f;
        _label.transform.localPosition = new Vector3(_label.transform.localPosition.x, -centerY);

        // Read before any relayout; each recursive call reads the text again after _label.text
        // changes.
        var substring = _label.processedText;

        // substring collider를 우선 넣어보고 실패하면 기준 문자열 앞에서 줄바꿈 후 재시도
        if (!string.IsNullOrEmpty(buttonTargetString))
        {
            // Only the first pass (trial == 0) may insert this break, and only if the label
            // contains the link text; the recursive call then goes on to the width check.
            var success = _substringCollider.SetCollider(buttonTargetString);

            if (!success && _label.text.Contains(buttonTargetString) && trial == 0)
            {
                // At trial 0 originalBuiltMessage equals the label text, so this index puts the
                // newline right before the link.
                int index = this.originalBuiltMessage.IndexOf(buttonTargetString);
                originalBuiltMessage = this.originalBuiltMessage.Insert(index, "\n");
                _label.text = originalBuiltMessage;
                LabelReposition(trial + 1);
                return;
            }
        }

        // Loads this label's font and size settings into NGUIText so PrintExactCharacterPositions
        // measures with them.
        _label.UpdateNGUIText();
        BetterList<Vector3> vertices = new BetterList<Vector3>();
        BetterList<int> chars = new BetterList<int>();

        // PrintExactCharacterPositions : 문자열 전체에 대한 어휘 배치
        NGUIText.PrintExactCharacterPositions(substring, vertices, chars);

        // The x span from the first to the last character position is checked against the label
        // width below; final also anchors the time label.
        Vector3 first = vertices[0];
        Vector3 final = vertices[vertices.size - 1];

        // 문자열 전체를 출력해 보았을때 _label의 전체 가로길이 보다 넓으면(아래의 timelabel 의 길이를 포함하여)
        if ((final.x - first.x + _timeLabel.localSize.x) > _label.localSize.x && lastVectorX != final.x)  // 마지막 체크는 무한루프 방지체크
        {
            // Scans backwards from the second-to-last character for a space and breaks after it,
            // moving the tail word down; each pass adds one newline and recurses. If no space is
            // found at index 1 or above, layout goes on with the text as it is.
            for (int i = originalBuiltMessage.Length - 2; i > 0; i--)
            {
                if (this.originalBuiltMessage[i] == ' ')
                {
                    // 뒤에서부터 찾은 공백문자 다음에 \n 을 넣는다.
                    originalBuiltMessage = this.originalBuiltMessage.Insert(i + 1, "\n");
                    _label.text = originalBuiltMessage;
                    LabelReposition(trial + 1, final.x);
                    return;
                }
            }
        }

        // Puts the time label 10 units right of the last character, offset by the label's own x.
        _timeLabel.transform.localPosition = final + new Vector3(_label.transform.localPosition.x + 10.0f, 0.0f, 0.0f);

        // The collider follows the label's vertical shift and covers the full row height.
        _collider.center = new Vector3(_collider.center.x, -centerY);
        _collider.size = new Vector3(_collider.size.x, GetHeight(), 1.0f);
    }

    public void OnClickItem()
    {
        if (gameMessage != null)
            OpenDetailPopup();
    }

    /// <summary>
    /// Gear-related types open the gear detail popup for GearItem. The two VIP types open the
    /// sponsor popup keyed by Value, and level-up also adds the grade looked up from that value.
    /// Other types do nothing.
    /// </summary>
    void OpenDetailPopup()
    {
        switch (this.gameMessage.Type)
        {
            case Evdebex.SystemMessage.eSystemMessageType.Upgrade:
            case Evdebex.SystemMessage.eSystemMessageType.Rare:
            case Evdebex.SystemMessage.eSystemMessageType.Normal:
            case Evdebex.SystemMessage.eSystemMessageType.Legendary:
            case Evdebex.SystemMessage.eSystemMessageType.Lucky:
            case Evdebex.SystemMessage.eSystemMessageType.Mission:
            case Evdebex.SystemMessage.eSystemMessageType.Weekly:
            case Evdebex.SystemMessage.eSystemMessageType.Piece:
            case Evdebex.SystemMessage.eSystemMessageType.PieceGrand:
            case Evdebex.SystemMessage.eSystemMessageType.Nest:
            case Evdebex.SystemMessage.eSystemMessageType.Sale:
                UIPopupShortcut.ShowGearDetailPopup(this.gameMessage.GearItem, Champion.UI.Gear.UIGearDetailPopup.FlowType.GameMessage);
                break;

            case Evdebex.SystemMessage.eSystemMessageType.VipAchievement:
                Intent intent = new Intent();
                intent.AddIntentData("SPONSOR_ID", this.gameMessage.Value);
                UIPopupUtil.ShowPopup("SponsorDetailPopup", intent);
                break;

            case Evdebex.SystemMessage.eSystemMessageType.VipLevelUP:
                intent = new Intent();
                intent.AddIntentData("SPONSOR_ID", this.gameMessage.Value);

                VipGradeType gradeType = VipTable.Instance.GetVipGradeByAchvId(this.gameMessage.Value);

                intent.AddIntentData("SPONSOR_GRADE", gradeType);

                UIPopupUtil.ShowPopup("SponsorDetailPopup", intent);
                break;
        }
    }

    /// <summary>
    /// Uses the same type groups as OpenDetailPopup: the link is the gear or VIP name formatted
    /// with Common_ItemNameLink, and otherwise empty.
    /// </summary>
    void SetTargetString(GameMessage message)
    {
        switch (message.Type)
        {
            case Evdebex.SystemMessage.eSystemMessageType.Upgrade:
            case Evdebex.SystemMessage.eSystemMessageType.Rare:
            case Evdebex.SystemMessage.eSystemMessageType.Normal:
            case Evdebex.SystemMessage.eSystemMessageType.Legendary:
            case Evdebex.SystemMessage.eSystemMessageType.Lucky:
            case Evdebex.SystemMessage.eSystemMessageType.Mission:
            case Evdebex.SystemMessage.eSystemMessageType.Weekly:
            case Evdebex.SystemMessage.eSystemMessageType.Piece:
            case Evdebex.SystemMessage.eSystemMessageType.PieceGrand:
            case Evdebex.SystemMessage.eSystemMessageType.Nest:
            case Evdebex.SystemMessage.eSystemMessageType.Sale:
                GameItem baseItem = message.GearItem;
                BaseTable<int, GearItemData, GearItemContainer, GearItemTable> gearTable = GearItemTable.Instance;
                GearItemData gearData = gearTable.Get(baseItem.id);
                this.buttonTargetString = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Common_ItemNameLink", StringTable.Instance.GetItem(gearData.nameID));
                break;

            case Evdebex.SystemMessage.eSystemMessageType.VipAchievement:
            case Evdebex.SystemMessage.eSystemMessageType.VipLevelUP:
                VipData vip = VipTable.Instance.GetVipDataByAchvId(message.Value);
                this.buttonTargetString = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Common_ItemNameLink", StringTable.Instance.GetItem(vip.Name));
                break;

            default:
                this.buttonTargetString = string.Empty;
                break;
        }
    }
}
