/*
 * Forwards marketing actions to Firebase Analytics as logged events. Awake fills the inherited
 * Actions list with the three supported actions, and UserAction routes Login, Nickname and
 * TutorialEnd to static loggers that build an optional parameter array from the first argument.
 * Any other action falls through the switch and is logged nowhere.
 */
using System.Collections.Generic;
using Firebase.Analytics;

public class FirebaseAnalyticsTool : MarketingBase
{
    public FirebaseAnalyticsTool()
    {

    }

    #region Life Cycle
    void Awake()
    {
        InitActions();
    }
    #endregion

    #region Common Method
    public void InitActions()
    {
        // Until Awake has run, Actions is null and the inherited IsValidAction answers false for
        // every action.
        Actions = new ActionName[] { ActionName.Login, ActionName.Nickname, ActionName.TutorialEnd };
    }

    public override void UserAction(ActionName actionName, params object[] args)
    {
        switch (actionName)
        {
            case ActionName.Login:
                LogLoginEvent(args);
                break;
            case ActionName.Nickname:
                LogNicknameEvent(args);
                break;
            case ActionName.TutorialEnd:
                LogTutorialCompleteEvent(args);
                break;
            default:
                break;
        }
    }

    #endregion

    #region Firebase Login
    public static void LogLoginEvent(params object[] args)
    {
        List<Parameter> parameters = new List<Parameter>();
        // args[0] must be a string or the cast throws; with no arguments the login event is logged
        // with an empty parameter array.
        if (args.Length > 0)
            parameters.Add(new Parameter(FirebaseAnalytics.UserPropertySignUpMethod, (string)args[0]));

        FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventLogin, parameters.ToArray());
    }
    #endregion

    #region Firebase Nickname
    public static void LogNicknameEvent(params object[] args)
    {
        List<Parameter> parameters = new List<Parameter>();
        if (args.Length > 0)
            parameters.Add(new Parameter("nickname", (string)args[0]));

        FirebaseAnalytics.LogEvent("nickname", parameters.ToArray());
    }
    #endregion

    public static void LogTutorialCompleteEvent(params object[] args)
    {
        FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventTutorialComplete);
    }
}
