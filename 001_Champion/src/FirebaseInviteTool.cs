/*
 * Handles friend invites through Firebase Dynamic Links in both directions. For outgoing invites,
 * CreateAndDisplayUnguessableShortLinkAsync builds a link that carries the player's escaped name
 * and member index as ID and MemberIdx query values, shortens it, and passes it to the native
 * share sheet. For incoming invites, Registeration subscribes OnDynamicLink once FirebaseTool
 * reports Firebase as usable, and the ID and MemberIdx of each received link are stored in
 * m_dicInvite and in local prefs. GetInviter reads the dictionary first and falls back to the
 * saved prefs, so an inviter survives restarts.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using Firebase;
using TelteRex.Util;
using Firebase.DynamicLinks;
using Evdebex.Xml;
using Evdebex.StringTable;
using Evdebex.GameCustomData;

public class FirebaseInviteTool : UnityEngine.MonoBehaviour
{

    public bool firebaseInitialized = false;
    private DependencyStatus dependencyStatus = DependencyStatus.UnavailableOther;
    #region OLD
    //Firebase App 에 등록되어있는 DynamicLinksDomain Key 
    private static FirebaseInviteTool _instance = null;
    private readonly string m_sDynamicLinksDomain = "invite.game.example";

    public string m_sFriendNickName = string.Empty;
    public string m_sFriendMemberIdx = string.Empty;
    public DateTime m_expireTime;

    public readonly string m_inviterKey = "Inviter";
    public readonly string m_inviterIdxKey = "InviterIdx";
    /// <summary>
    /// Holds the in-memory inviter name and index under m_inviterKey and m_inviterIdxKey.
    /// GetInviter indexes it directly, so a key must be added by Init(Intent) or by a received link
    /// before it is read; otherwise the indexer throws KeyNotFoundException.
    /// </summary>
    public Dictionary<string, string> m_dicInvite = new Dictionary<string, string>();

    /// <summary>
    /// Reads only the saved prefs, not m_dicInvite, and returns an empty string when nothing was
    /// saved.
    /// </summary>
    public string getinviterName { get { return CommonUtil.LocalHasKey(m_inviterKey) ? CommonUtil.GetLocalPrefs(m_inviterKey) : string.Empty; } }
    public string getinviterIdx { get { return CommonUtil.LocalHasKey(m_inviterIdxKey) ? CommonUtil.GetLocalPrefs(m_inviterIdxKey) : string.Empty; } }
    #endregion

    public static FirebaseInviteTool instance
    {
        get
        {
            // The first access creates a GameObject marked DontDestroyOnLoad and attaches the
            // component, so one instance persists across scene loads.
            if (_instance == null)
            {
                GameObject singleton = new GameObject(typeof(FirebaseInviteTool).ToString());
                DontDestroyOnLoad(singleton);
                _instance = singleton.AddComponent<FirebaseInviteTool>();
            }
            return _instance;
        }
    }

    public void Init(Intent it)
    {
        if (it.Contains("FI_EVENT_END_TIME"))
        {
            System.Object endTime = it["FI_EVENT_END_TIME"];
            // DateTime.Parse throws a FormatException if the value's text is not a recognised
            // date.
            m_expireTime = DateTime.Parse(endTime.ToString());
        }

        // Resets both entries to empty, so GetInviter falls back to the saved prefs until a new
        // link arrives in this session.
        InviteDicAdd(m_inviterKey, string.Empty);
        InviteDicAdd(m_inviterIdxKey, string.Empty);
    }

    public void Init()
    {
        Registeration();
    }

    #region NEW FIREBASE 330 ~
    public void Registeration()
    {
        if (this.firebaseInitialized)
        {
            return; // Already initialized.
        }

        FirebaseTool.CheckAvailability(() =>
        {
            DynamicLinks.DynamicLinkReceived += OnDynamicLink;
            firebaseInitialized = true;
        });
    }

    // Display the dynamic link received by the application.
    private void OnDynamicLink(object sender, EventArgs args)
    {
        var dynamicLinkEventArgs = args as ReceivedDynamicLinkEventArgs;
        if (dynamicLinkEventArgs == null || dynamicLinkEventArgs.ReceivedDynamicLink == null || dynamicLinkEventArgs.ReceivedDynamicLink.Url == null)
            return;
        string sDynamicLink = dynamicLinkEventArgs.ReceivedDynamicLink.Url.OriginalString;

        string[] temp = sDynamicLink.Split('/');
        int templen = temp.Length;

        // For example, a query of ?ID=Player%20One&MemberIdx=42 yields sName "Player%20One" and
        // sIdx "42". Pairs without '=' are skipped, a repeated key keeps its last value, and any
        // text after a second '=' in a pair is dropped.
        string[] queryPairs = dynamicLinkEventArgs.ReceivedDynamicLink.Url.Query.TrimStart('?').Split('&');
        string sName = null;
        string sIdx = null;
        for (int i = 0; i < queryPairs.Length; i++)
        {
            string[] sValue = queryPairs[i].Split('=');
            if (sValue.Length < 2)
                continue;
            if (sValue[0] == "ID")
                sName = sValue[1];
            else if (sValue[0] == "MemberIdx")
                sIdx = sValue[1];
        }

        // A link missing either value is ignored and leaves earlier inviter data unchanged.
        if (string.IsNullOrEmpty(sName) || string.IsNullOrEmpty(sIdx))
            return;

        // Only the name is unescaped, undoing the EscapeURL applied when the link was built, so
        // the example name becomes "Player One".
        m_sFriendNickName = WWW.UnEscapeURL(sName);
        m_sFriendMemberIdx = sIdx;
        InviteDicAdd(m_inviterKey, m_sFriendNickName);
        InviteDicAdd(m_inviterIdxKey, m_sFriendMemberIdx);
        inviterSaveLoad(m_sFriendNickName, m_sFriendMemberIdx);
    }

    void InviteDicAdd(string sKey, string sValue)
    {
        if (m_dicInvite.ContainsKey(sKey)) m_dicInvite[sKey] = sValue;
        else m_dicInvite.Add(sKey, sValue);
    }

    private DynamicLinkComponents CreateDynamicLinkComponents()
    {
        string MEMBER_NAME = WWW.EscapeURL(MonoSingleton<PCDataManager>.instance.userName);
        string MEMBER_IDX = MonoSingleton<PCDataManager>.instance.MEMBER_IDX.ToString();
        string sDeeplinkURL = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("FriendInvite_DeepLink_URL");
        // The query keys ID and MemberIdx must match the ones OnDynamicLink looks for on the
        // receiving device.
        string link = sDeeplinkURL + "/?ID=" + MEMBER_NAME + "&MemberIdx=" + MEMBER_IDX;
        string sURL= WWW.EscapeURL(link);

        var components = new DynamicLinkComponents(
            // The base Link.
            new Uri(link), m_sDynamicLinksDomain)
        {
            IOSParameters = new IOSParameters("com.example.game.ios"),
            AndroidParameters = new AndroidParameters("com.example.game.aos"),
        };
        return components;
    }

    // Creates and shares a shorter, unguessable dynamic link.
    public Task<ShortDynamicLink> CreateAndDisplayUnguessableShortLinkAsync()
    {
        var options = new DynamicLinkOptions
        {
            PathLength = DynamicLinkPathLength.Unguessable
        };
        return CreateAndDisplayShortLinkAsync(options);
    }

    // Shares the Dynamic Link
    private Task<ShortDynamicLink> CreateAndDisplayShortLinkAsync(DynamicLinkOptions options)
    {
        var components = CreateDynamicLinkComponents();

        // Create the short Dynamic Link.
        return DynamicLinks.GetShortLinkAsync(components, options).ContinueWith(task => {
            // A cancelled or faulted task returns the default value without sharing. Only a
            // successful result is logged as INVITE_LINK_SEND and passed to shareLink.
            if (task.IsCanceled)
            {
                Debug.LogError("GetShortLinkAsync was canceled.");
                return default(ShortDynamicLink);
            }
            else if (task.IsFaulted)
            {
                Debug.LogError("GetShortLinkAsync encountered an error: " + task.Exception);
                return default(ShortDynamicLink);
            }
            else
            {
                LogManager.instance.UserAction("INVITE_LINK_SEND");
                shareLink(task.Result.Url.ToString());
            }
            return task.Result;
        });
    }

    public void shareLink(string sShareLink)
    {
        string subject = "";
        string shareUser = "";
        string mimeType = "text/html";
        string url = "";

        Evdebex.GameCustomData.GameCustomTable game = Evdebex.GameCustomData.GameCustomTable.Instance;
        string title = game.GetStringValue("SHARE_TITLE_ID");

        string message = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("FriendInvite_DeepLink_DefaultMassage", MonoSingleton<PCDataManager>.instance.userName);
        // The share text is the localized message, built with the player's name, followed by a
        // space and the short link.
        string sendMSG = string.Format("{0} {1}", message, sShareLink);
        try
        {
            // Any exception thrown by the native share call is swallowed, so a share failure
            // leaves no trace.
            NativeShare.ShareInvite(subject, null, sendMSG, mimeType);
        }
        catch (Exception)
        {
        }
    }

    void inviterSaveLoad(string Namevalue, string MemberIdx)
    {
        CommonUtil.SetLocalPrefs(m_inviterKey, Namevalue);
        CommonUtil.SetLocalPrefs(m_inviterIdxKey, MemberIdx);
    }
    #endregion

    public string GetInviter(string InviteKey)
    {
        if (!string.IsNullOrEmpty(m_dicInvite[InviteKey]))
            return m_dicInvite[InviteKey];
        else if (CommonUtil.LocalHasKey(InviteKey))
            return CommonUtil.GetLocalPrefs(InviteKey);
        else return string.Empty;
    }

    void OnDestroy()
    {
        // DynamicLinkReceived is a static event, so the handler must be removed here or the
        // destroyed component would keep receiving links.
        DynamicLinks.DynamicLinkReceived -= OnDynamicLink;
    }


}
