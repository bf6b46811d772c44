/*
 * Talks to the server about a match: it fetches the opponent profile before a game and reports the
 * outcome afterward. GameResult reads the live player, enemy and GameManager state, builds a
 * MatchAnalytics snapshot and sends it with both sides' battle points, so it must run after the
 * match ends and before that state is reset. Each reply is passed to the caller's optional
 * callback.
 */
using UnityEngine;
using TelteRex;
using TelteRex.Core;
using TelteRex.LitJson;

using Evdebex.MatchBot;
using Evdebex.MatchRound;

public class PhotoMatchService
{
    public delegate void OnRequestMatchPlayerData(MaldivesResult result, MatchUserProfile searchData);

    public static void RequestMatchPlayerData(OnRequestMatchPlayerData result)
    {
        TelteRexController.Instance.SendPacket("BaseMatch/requestMatchPlayerData", null, delegate (MaldivesResult req_result, JsonData req, JsonData ack)
        {
                // The profile is read from PICKED_NPC_DATA only on success. On failure the
                // callback gets null.
                var profile = !req_result.isSuccess ? null : JsonMapper.ToObject<MatchUserProfile>(ack["PICKED_NPC_DATA"].ToJson());

                if (result != null)
                {
                    result(req_result, profile);
                }
        });
    }

    public delegate void OnRequestMatchResult(MaldivesResult result);

    public static void GameResult(OnRequestMatchResult result)
    {
        var game = GameManager.player;
        var enemy = GameManager.enemy;
        
        var jsondata = new JsonData();

        eWinnerType winner = eWinnerType.PLAYER;
        // Surrender is checked before the win flag, so a surrendered match is reported as
        // Surrender whatever isPlayerWin says.
        if (game.gameResultAttribute.isSurrender == true)
        {
            winner = eWinnerType.Surrender;
        }
        else
        {
            winner = (GameManager.instance.isPlayerWin == true) ? eWinnerType.PLAYER : eWinnerType.ENEMY;
        }

        MatchAnalytics snapshot = new MatchAnalytics {
            PlayerLevel = PCDataManager.instance.level,
            EnemyLevel = GameManager.instance.searchedData.level,
            PlayerCurrentHP = (int)game.curHP,
            EnemyCurrentHP = (int)enemy.curHP,
            PlayerMaxHP = (int)game.maxHP,
            EnemyMaxHP = (int)enemy.maxHP,
            Winner = winner,
            PlayedRoundTime = Mathf.CeilToInt(GameTime.totalRoundTime),
            CurrentRoundCount = GameManager.instance.currentRoundCount,
            PlayerAnalytics = GameManager.player.gameResultAttribute,
            EnemyAnalytics = GameManager.enemy.gameResultAttribute,
            isPerfectKo = GameManager.instance.isPerfect,
            isCleanKo = GameManager.instance.isCleanKO
        };

        // The snapshot is serialized and then parsed back, so it is embedded as a nested JSON
        // object rather than as a string.
        jsondata["MATCH_ANALYTICS"] = JsonMapper.ToObject(JsonMapper.ToJson(snapshot));
        jsondata["USER_BATTLE_POINT"] = game.stats.levelTotal;
        jsondata["NPC_BATTLE_POINT"] = enemy.stats.levelTotal;

        TelteRexController.Instance.SendPacket("BaseMatch/requestGameResult", jsondata, delegate (MaldivesResult game_result, JsonData req, JsonData ack)
        {
                if (result != null)
                {
                    result(game_result);
                }
            });
    }
}
