using System.Collections;
using System.Collections.Generic;
using Champion.UI;
using Evdebex;
using Evdebex.StringTable;
using UnityEngine;

/// <summary>
/// Single-line preview that cycles through game messages every waitTime seconds. When there are
/// none it cycles system notices, and a click opens the full message popup.
/// </summary>
public class UIMessagePreview : MonoBehaviour
{
    [SerializeField] private UILabel _label;
    [SerializeField] private UILabelEllipsis _ellipsis;
    [SerializeField] UINotificationIcon _newIcon;

    int currentSystemMessageIndex = 0;
    int currentIndex = 0;

    float waitTime = 10.0f;
    void Awake()
    {
        // 1. 시간설정
        waitTime = Constants.instance.LastChatMessageMaintainTime;

        // 2. 내용 비우기
        _label.text = string.Empty;

        // 3. 인덱스 설정
        currentIndex = MessageManager.instance.GetLastMessageIndex() - 1;
    }

    #region MonoBehavior Functions

    void OnEnable()
    {
        UpdateMessage();
        RefreshNewMark();
        
        // 새로운 신규 체팅 이벤트가 들어왔을때
        if (MessageManager.available)
            MessageManager.instance.onSystemMessageReceived += RefreshNewMark;
    }

    void OnDisable()
    {
        // 해당 이벤트가 남을경우 문제가 되므로 꼭 제거 해줘야 한다.
        if (MessageManager.available)
        {
            MessageManager.instance.onGameMesageReceived -= OnNewGameMessage;
            MessageManager.instance.onSystemMessageReceived -= RefreshNewMark;
        }
    }

    #endregion

    // Message 를 세팅해준다.
    void UpdateMessage()
    {
        // 1. 게임 메세지가 1개도 없으면
        if (MessageManager.instance.gameMessage.Count <= 0)
        {
            //SystemMessage : 해당 메세지는 받을 수 있는 것이 있으면 받아오므로 시간 또한 계속 흐를 수 있도록 코루틴 호출.
            SetSystemMessage();
            StartCoroutine(WaitForNextUpdate());
            return;
        }

        // 게임 메세지 감지 필요 : 게임 메세지가 있으므로
        int next = MessageManager.instance.GetNextMessageIndex(currentIndex);

        // 다음 메세지가 없으면 새로운 Message 가 들어올 때까지 기다린다.
        if (next < 0)
        {
            // Waits for the next game message instead of polling. OnNewGameMessage unsubscribes
            // itself before it runs.
            MessageManager.instance.onGameMesageReceived += OnNewGameMessage; // 새로운 게임 체팅 이벤트 생성
            return;
        }

        currentIndex = next;
        _label.text = MessageManager.BuildMessage(MessageManager.instance.gameMessage[currentIndex]);

        // 색상 or 이펙트, 축약
        _ellipsis.SetStringFormat("Common_AbbreviationColor_AccomplishmentSystemMessage");
        _ellipsis.Ellipsis();
        StartCoroutine(WaitForNextUpdate());
    }

    // 메세지 지속시간 설정.
    IEnumerator WaitForNextUpdate()
    {
        yield return YieldInstructionCache.WaitForSeconds(waitTime);
        UpdateMessage();
    }

    // 해당 매서드는 새로운 체팅이 있을 시 해당매서드를 호출하고 해당 이벤트를 삭제한다. 

    void OnNewGameMessage()
    {
        // 해당 이벤트를 삭제한다.
        MessageManager.instance.onGameMesageReceived -= OnNewGameMessage;

        UpdateMessage();
    }

    // New를 체크를 한다.
    void RefreshNewMark()
    {
        if (_newIcon != null)
            _newIcon.Refresh();
    }

    public void OnClick()
    {
        UIPopupUtil.ShowPopup("MessagePopup", null); // Message Popup을 실행시켜 보여준다.
    }

    void SetSystemMessage() // SystemMessage 를 변환시켜준다.
    {
        // 1. SystemMessage 수가 1개 이상 있는 경우
        if (MessageManager.instance.systemMessage.Count > 0)
        {
            // 2. 현재 설정된 index 값이 범위를 벗어난 경우.
            if (currentSystemMessageIndex >= MessageManager.instance.systemMessage.Count)
            {
                // 넘어간 경우 다시 0
                currentSystemMessageIndex = 0;
            }

            _label.text = MessageManager.instance.systemMessage[currentSystemMessageIndex].Message;

            _ellipsis.SetStringFormat("Common_AbbreviationColor_WebNoticeMessag");
            _ellipsis.Ellipsis();

            // 변경한 텍스트를 다음 시스템 메세지 텍스트에서 실행 할 수 있도록 변경해준다.
            currentSystemMessageIndex++;
        }
    }

}
