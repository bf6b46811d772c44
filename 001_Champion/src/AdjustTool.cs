/*
 * Reports in-game actions to Adjust. Awake builds an AdjustConfig from the AdjustSettings asset
 * and starts the SDK. UserAction then looks up the Adjust event token for an ActionName and tracks
 * one event, adding revenue for purchases. IsValidAction answers from the same token table, so an
 * action counts as valid only when it has a non-empty token here.
 */
using Champion;
using com.adjust.sdk;
using System;
using System.Collections.Generic;
using UnityEngine;

public class AdjustTool : MarketingBase
{
    /// <summary>
    /// Fixed map from ActionName to Adjust event token. An action missing from this table is not
    /// valid and gets no token, and adding an entry is enough to start reporting it.
    /// </summary>
    private Dictionary<ActionName, string> eventTokens = new Dictionary<ActionName, string>()
    {
        { ActionName.Login, "<LOGIN_EVENT_TOKEN>" },
        { ActionName.Nickname, "<NICKNAME_EVENT_TOKEN>" },
        { ActionName.TutorialStart, "<TUTORIAL_START_EVENT_TOKEN>" },
        { ActionName.TutorialEnd, "<TUTORIAL_END_EVENT_TOKEN>" },
        { ActionName.Purchase, "<PURCHASE_EVENT_TOKEN>" },
        { ActionName.Adclick, "<ADCLICK_EVENT_TOKEN>" },
        { ActionName.Adclick_First, "<ADCLICK_FIRST_EVENT_TOKEN>" },
        { ActionName.RESOURCE_CHECK, "<RESOURCE_CHECK_EVENT_TOKEN>"},
        { ActionName.RESOURCE_DOWNLOAD, "<RESOURCE_DOWNLOAD_EVENT_TOKEN>"},
        { ActionName.TUTORIAL_CONTROL, "<TUTORIAL_CONTROL_EVENT_TOKEN>"},
        { ActionName.League_01, "<LEAGUE_01_EVENT_TOKEN>"},
        { ActionName.League_02, "<LEAGUE_02_EVENT_TOKEN>"},
        { ActionName.League_03, "<LEAGUE_03_EVENT_TOKEN>"},
        { ActionName.League_04, "<LEAGUE_04_EVENT_TOKEN>"},
        { ActionName.League_05, "<LEAGUE_05_EVENT_TOKEN>"},
        { ActionName.League_06, "<LEAGUE_06_EVENT_TOKEN>"},
        { ActionName.League_07, "<LEAGUE_07_EVENT_TOKEN>"},
        { ActionName.League_08, "<LEAGUE_08_EVENT_TOKEN>"},
        { ActionName.League_09, "<LEAGUE_09_EVENT_TOKEN>"},
        { ActionName.Story_1_1, "<STORY_1_1_EVENT_TOKEN>"},
        { ActionName.Story_2_1, "<STORY_2_1_EVENT_TOKEN>"},
        { ActionName.Story6_5_clear, "<STORY6_5_CLEAR_EVENT_TOKEN>"},
        { ActionName.Story7_5_clear, "<STORY7_5_CLEAR_EVENT_TOKEN>"},
        { ActionName.Story8_5_clear, "<STORY8_5_CLEAR_EVENT_TOKEN>"},
    };

    private void Awake()
    {
        var settings = AdjustSettings.Instance;
        AdjustEnvironment adjustEnvironment = AdjustEnvironment.Production;
        AdjustLogLevel logLevel = AdjustLogLevel.Info;

        var config = new AdjustConfig(settings.AppToken, adjustEnvironment);
        config.setLogLevel(logLevel);
        // Events go out at once rather than being buffered, and nothing is sent while the app is
        // in the background.
        config.setSendInBackground(false);
        config.setEventBufferingEnabled(false);
        config.setLaunchDeferredDeeplink(true);

        // The app secret and its four info values are applied only when the settings enable them.
        // This has to happen before Adjust.start, which takes the finished config.
        if (settings.UseAppSecret) { config.setAppSecret(settings.SecretId, settings.Info1, settings.Info2, settings.Info3, settings.Info4); }
        Adjust.start(config);
    }

    public override bool IsValidAction(ActionName actionName)
    {
        var eventToken = GetEventToken(actionName);

        return !string.IsNullOrEmpty(eventToken);
    }

    public override void UserAction(ActionName actionName, params object[] args)
    {
        AdjustEvent adjEvent = new AdjustEvent(GetEventToken(actionName));
        if (adjEvent != null)
        {
            if (actionName == ActionName.Purchase)
            {
                try
                {
                    // Purchase args are read by position as (string product name, float price,
                    // string currency). For example, ("gem_pack", 1.99f, "USD") gives revenue 1.99
                    // USD plus a ProductName partner parameter. A boxed double or int in slot 1
                    // throws on the cast, the catch swallows it, and the event is still tracked
                    // without revenue.
                    if (args != null && args.Length >= 3)
                    {
                        string productName = (string)args[0];
                        float price = (float)args[1];
                        string currency = (string)args[2];
                        adjEvent.setRevenue(price, currency);
                        adjEvent.addPartnerParameter("ProductName", productName);
                    }
                }
                catch (Exception)
                {
                }
            }

            Adjust.trackEvent(adjEvent);
        }
    }

    private string GetEventToken(ActionName actionName)
    {
        string eventToken = string.Empty;
        // TryGetValue sets the string to null for an unmapped action, so callers get null rather
        // than the empty string assigned above.
        eventTokens.TryGetValue(actionName, out eventToken);

        return eventToken;
    }
}
