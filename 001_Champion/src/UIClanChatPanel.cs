/*
 * Shows the clan chat list in a recycling scroll view and sends new messages through ClanManager.
 * Input length is measured in Encoding.Default bytes against the CLAN_CHAT_LIMIT_SIZE constant.
 * Sending trims the input at once, while submit trims it in a deferred coroutine. A successful
 * send repopulates the list from the list the server returns and clears the input.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Evdebex;
using Evdebex.Clan;
using Evdebex.Xml;
using Evdebex.Constants;
using TelteRex;

/// <summary>
/// 클랜 채팅 패널
/// </summary>
public class UIClanChatPanel : MonoBehaviour
{
    [SerializeField]
    private UIInput chatInput;
    [SerializeField]
    private UIRecyclingScrollView scrollView;
    [SerializeField]
    private GameObject targetPanel;

    void Start()
    {
        // Validation is handed to the UIInputFilter on the same object when one is present;
        // otherwise onValidate is left as it was.
        UIInputFilter inputFilter = chatInput.gameObject.GetComponent<UIInputFilter>();
        if (inputFilter != null)
        {
            chatInput.onValidate = inputFilter.CustomValidate;
        }
    }

    void OnDisable()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 채팅리스트 UI 초기화
    /// </summary>
    public void Initalization(List<ClanChatInfo> clanChatList)
    {
        // A null or empty list, or a missing scroll view, leaves the current rows untouched rather
        // than clearing them.
        if (clanChatList == null || clanChatList.Count <= 0 || scrollView == null)
            return;

        scrollView.Initialization(clanChatList.Count
            , (item, index) =>
            {
                UIClanChatListItem clanChatInfo = item.target.GetComponent<UIClanChatListItem>();

                if (clanChatInfo != null)
                {
                    clanChatInfo.Initialization(clanChatList[index]);
                }            
            });
        scrollView.ResetPosition();
    }

    /// <summary>
    /// 채팅 전송 버튼 클릭
    /// </summary>
    public void OnSendChatClick()
    {
        if (chatInput == null || string.IsNullOrEmpty(chatInput.value))
            return;

        // The input is trimmed before sending, so the request carries at most the byte limit.
        OnCharacterLimit(true);
        ClanManager.instance.RequestSendClanChat(chatInput.value,
            (result, clanChatList) =>
            {
                if (result.isSuccess)
                {
                    Initalization(clanChatList);
                    chatInput.value = string.Empty;
                    // Runs only on success, so a failed send keeps the typed text.
                    ClanManager.instance.UpdateLastClanChatTimeTick();
                }
            });
    }

    /// <summary>
    /// 클랜 채팅 Submit
    /// </summary>
    public void OnChatSubmit()
    {
        OnCharacterLimit(false);
    }

    /// <summary>
    /// 입력한 글자 검사
    /// </summary>
    private void OnCharacterLimit(bool immediatelySubString)
    {
        if (chatInput == null || string.IsNullOrEmpty(chatInput.value))
            return;

        int limitByte = System.Text.Encoding.Default.GetByteCount(chatInput.value);
        // The constant table holds doubles, and the cast truncates them, e.g. 100.0 becomes 100
        // bytes.
        if (limitByte > (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.CLAN_CHAT_LIMIT_SIZE])
        {
            if (immediatelySubString)
            {
                chatInput.value = GetWordByByte(chatInput.value);
            }
            else
            { 
                // Started by name, so the string must match the OnSubstring method name. The trim
                // then waits for the end of the frame.
                StartCoroutine("OnSubstring");
            }
        }
    }

    /// <summary>
    /// Delay Substring
    /// </summary>
    private IEnumerator OnSubstring()
    {
        yield return new WaitForEndOfFrame();
        chatInput.value = GetWordByByte(chatInput.value);
    }

    /// <summary>
    /// Target Word를 정의된 Byte까지만 리턴
    /// </summary>
    private string GetWordByByte(string source)
    {
        // Only reached when the byte count exceeds the limit, so the first limit bytes are in
        // range. Those bytes are decoded back into the returned string.
        return System.Text.Encoding.Default.GetString(System.Text.Encoding.Default.GetBytes(source), 0, (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.CLAN_CHAT_LIMIT_SIZE]);
    }

    public void OnCloseClick()
    {
        gameObject.SetActive(false);
    }
}
