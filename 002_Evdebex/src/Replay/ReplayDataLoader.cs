/*
 * Records a match as two player profiles and a list of timed actions, then saves and loads it as
 * JSON. Record appends events only when the action list exists, which the match-id constructor
 * ensures. SetValidateFlag stores whether both profiles carry skills and slots and at least one
 * event has a positive time. SaveReplayFile wraps the JSON string in a BinaryFormatter file and
 * SaveReplayJson writes it as plain text; LoadReplayFile accepts either form and maps the JSON
 * back through LoadReplayJson.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections.Generic;

using Evdebex;
using Evdebex.MatchRound;
using Evdebex.MatchBot;
using TelteRex.LitJson;

namespace Evdebex.Replay
{
    #region ReplayData
    public class ReplayEvent
    {
        [TelteRex.LitJson.JsonAttrib(Name = "PLAYER")]
        public long ActionPlayer = 0;

        [TelteRex.LitJson.JsonAttrib(Name = "TYPE")]
        public ACTION_TYPE ActionType = ACTION_TYPE.IDLE;

        [TelteRex.LitJson.JsonAttrib(Name="PARAM")]
        public string ActionParam = "";

        [TelteRex.LitJson.JsonAttrib(Name = "TIME")]
        public float FireTime;

        public ReplayEvent(long player_member_idx, ACTION_TYPE action_type, string action_param, float fire_time)
        {
            ActionPlayer = player_member_idx;
            ActionType = action_type;
            ActionParam = action_param;
            FireTime = fire_time;
        }

        public ReplayEvent()
        {
            // Defaults of -1 mark a player and fire time that were never set, and a FireTime of -1
            // also fails the positive-time test in Validate.
            ActionPlayer = -1;
            ActionType = ACTION_TYPE.IDLE;
            ActionParam = "";
            FireTime = -1f;
        }
    }

    public class ReplayVideo
    {
        [TelteRex.LitJson.JsonAttrib(Name = "IS_VALID")]
        public bool IsValid = false;

        [TelteRex.LitJson.JsonAttrib(Name = "MATCH_ID")]
        public long MatchID = 0;

        [TelteRex.LitJson.JsonAttrib(Name = "PLAYER_1")]
        public MatchUserProfile Player1 = null;

        [TelteRex.LitJson.JsonAttrib(Name = "PLAYER_2")]
        public MatchUserProfile Player2 = null;

        [TelteRex.LitJson.JsonAttrib(Name = "ACTIONS")]
        public List<ReplayEvent> ActionList = null;

        private eModeType _modeType;
        public bool IsPlayed
        {
            get
            {
                // A null list and an empty list both count as not played.
                return (ActionList != null && 0 < ActionList.Count);
            }
        }

        /// <summary>
        /// Leaves ActionList null, so Record ignores events until a list is assigned.
        /// </summary>
        public ReplayVideo()
        {

        }

        public ReplayVideo(long matchId)
        {
            MatchID = matchId;
            ActionList = new List<ReplayEvent>();
        }

        public void WriteActor(MatchUserProfile actor_1, MatchUserProfile actor_2)
        {
            Player1 = actor_1;
            Player2 = actor_2;
        }

        public void WriteVideoLabel(eModeType type, long match_id)
        {
            MatchID = match_id;
            _modeType = type;
        }

        public string GetVideoLabel()
        {
            // Gives the mode as its integer value, then the match id: mode 2 and match 12345 give
            // "2_12345". _modeType is set only by WriteVideoLabel and holds its default value
            // before that call.
            return string.Format("{0}_{1}", (int)_modeType, MatchID);
        }

        public void Record(ReplayEvent action)
        {
            if (ActionList == null)
                return;

            ActionList.Add(action);
        }

        public void Record(long member_idx, ACTION_TYPE type, string action_param, float fire_time)
        {
            Record(new ReplayEvent(member_idx, type, action_param, fire_time));
        }

        public void SetValidateFlag()
        {
            IsValid = Validate();
        }

        /// <summary>
        /// ActionList must not be null here. A replay in which every event has a FireTime of 0 or
        /// less is invalid even when both profiles are complete.
        /// </summary>
        private bool Validate()
        {
            bool play_valid = false;
            foreach (ReplayEvent e in ActionList)
            {
                if (0f < e.FireTime)
                {
                    play_valid = true;
                    break;
                }
            }

            if (Player1 == null || Player2 == null)
                return false;

            if (Player2.Skills == null || Player2.SkillSlots == null)
                return false;

            if (Player1.Skills == null || Player1.SkillSlots == null)
                return false;

            if (Player2.Skills == null || Player2.SkillSlots == null)
                return false;

            return play_valid;
        }


        /// <summary>
        /// Overwrites any existing file. The JSON conversion runs before the try, so its exceptions
        /// reach the caller, while file errors come back as an "[Error]" string instead of
        /// "success".
        /// </summary>
        public static string SaveReplayFile(string filename, ReplayVideo video)
        {
            string ret = string.Empty;
            Stream stream = null;

            var json_str = TelteRex.LitJson.JsonMapper.ToJson(video);

            try
            {
                stream = new FileStream(filename, FileMode.Create);
                BinaryFormatter bin_formatter = new BinaryFormatter();
                
                bin_formatter.Serialize(stream, json_str);

                ret += "success";
            }
            catch (System.Exception ex)
            {
                ret += "[Error] Replay FileSaver: " + ex.Message;
            }
            finally
            {
                if (null != stream)
                    stream.Close();
            }

            return ret;
        }

        public static ReplayVideo LoadReplayFile(string filename, ref string errMsg)
        {
            try
            {
                string json = System.IO.File.ReadAllText(filename);

                // Files written by SaveReplayJson start with a brace and are used as they are.
                // Otherwise the file is reopened as a BinaryFormatter stream holding the JSON
                // string. Any exception puts its message in errMsg and the method returns null.
                if (!json.StartsWith("{")) {
                    using (FileStream stream = new FileStream(filename, FileMode.Open))
                    {
                        BinaryFormatter formatter = new BinaryFormatter();
                        formatter.Binder = new StringOnlyBinder();
                        json = (string)formatter.Deserialize(stream);
                    } 
                }

                return LoadReplayJson(json, ref errMsg);
            }
            catch (System.Exception ex)
            {
                errMsg = ex.Message;
            }

            return null;
        }

        public static string SaveReplayJson(string filename, ReplayVideo video)
        {
            // Returns null in every case, and unlike SaveReplayFile it throws write errors rather
            // than reporting them.
            string ret = null;
            var json = TelteRex.LitJson.JsonMapper.ToJson(video);

            System.IO.File.WriteAllText(filename, json);
            return ret;
        }

        public static ReplayVideo LoadReplayJson(string jsonString, ref string errMsg)
        {
            ReplayVideo Ret = null;
            // The text is parsed into a generic JSON tree and written back out before the typed
            // mapping. errMsg is not set here, so parse errors surface as exceptions.
            var json = TelteRex.LitJson.JsonMapper.ToObject(jsonString).ToJson();

            Ret = TelteRex.LitJson.JsonMapper.ToObject<ReplayVideo>(json);
            return Ret;
        }

        // 리플레이 파일에는 문자열만 저장되므로 다른 타입의 역직렬화는 거부한다.
        private sealed class StringOnlyBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                throw new SerializationException("Unexpected type in replay file: " + typeName);
            }
        }

    }
    #endregion ReplayData
}
