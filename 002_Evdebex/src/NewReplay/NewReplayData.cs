/*
 * Holds a recorded match replay and moves it to and from disk: both fighters' profiles, stage and
 * intro names, and a list of record events. SaveReplayFile turns the object into a JSON string and
 * writes that string through BinaryFormatter. LoadReplayFile accepts either that binary form or a
 * plain JSON file and hands the text to LoadReplayJson. IsValid is a plain serialized field set
 * only by SetValidateFlag, so a loaded replay carries whatever value it had when it was saved.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

using TelteRex.LitJson;
using System.Xml.Serialization;


namespace Evdebex.NewReplay
{
    using System.Linq;
    using MatchBot;


    public class NewReplayData
    {
        [JsonAttrib(Name = "IS_VALID")]
        public bool IsValid;

        [JsonAttrib(Name = "PLAYER_PROFILE")]
        public MatchUserProfile playerProfile;

        [JsonAttrib(Name = "ENEMY_PROFILE")]
        public MatchUserProfile enemyProfile;

        [JsonAttrib(Name = "BACKGROUND_NAME")]
        public string backgroundName;

        [JsonAttrib(Name = "STAGE_INTRO")]
        public string stageIntroSequenceName;
        [JsonAttrib(Name = "INTRO_RINGGIRL")]
        public string introRinggirlName;
        [JsonAttrib(Name = "INTRO_PLAYER")]
        public string introPlayerName;
        [JsonAttrib(Name = "INTRO_NPC")]
        public string introNpcName;

        /// <summary>
        /// Only the three-argument constructor creates this list. After the parameterless
        /// constructor it stays null until JSON fills it, and Validate rejects a null or empty
        /// list.
        /// </summary>
        [JsonAttrib(Name = "RECORDS")]
        public List<NewReplayRecordEvent> records;

        public NewReplayData()
        {

        }

        public NewReplayData(MatchUserProfile playerProfile, MatchUserProfile enemyProfile, string backgroundName)
        {
            this.playerProfile = playerProfile;
            this.enemyProfile = enemyProfile;
            this.backgroundName = backgroundName;
            records = new List<NewReplayRecordEvent>();
        }

        // 리플레이 파일을 저장한다
        public static string SaveReplayFile(string filename, NewReplayData video)
        {
            BinaryFormatter binaryFormatter = new BinaryFormatter();
            // Returned status text is exactly "success" when the write finished, otherwise the
            // error prefix and the exception message, so callers tell the outcomes apart by
            // comparing strings.
            string errors = string.Empty;
            // JSON conversion runs before the try, so an exception from the mapper reaches the
            // caller instead of becoming the returned text.
            string jsonData = JsonMapper.ToJson(video);
            Stream outStream = null;
            try
            {
                outStream = new FileStream(filename, FileMode.Create);
                // The stream holds one serialized string object containing the whole JSON, not raw
                // JSON text. LoadReplayFile reverses this by checking the first character.
                binaryFormatter.Serialize(outStream, jsonData);
                errors += "success";
            }
            catch (System.Exception e)
            {
                errors += "[Error] Replay FileSaver: " + e.Message;
            }
            finally
            {
                // outStream stays null when the FileStream constructor throws, so Close is only
                // reached for a stream that was opened.
                if (outStream != null)
                {
                    outStream.Close();
                }
            }

            return errors;
        }

        // JSON 문자열을 객체로 변환한다
        public static NewReplayData LoadReplayJson(string jsonString, ref string errMsg)
        {
            // Parses into a JsonData tree and serializes it back before mapping to NewReplayData.
            // A parse failure throws here rather than setting errMsg; LoadReplayFile's catch turns
            // it into a message.
            JsonData jsonObject = JsonMapper.ToObject(jsonString);
            return JsonMapper.ToObject<NewReplayData>(jsonObject.ToJson());
        }

        // 리플레이 파일을 객체로 변환한다.
        public static NewReplayData LoadReplayFile(string filename, ref string errMsg)
        {
            string jsonString = null;
            try
            {
                // Reads the file as text first. A JSON file begins with "{" and is used directly;
                // anything else is reopened as a BinaryFormatter stream as written by
                // SaveReplayFile.
                jsonString = File.ReadAllText(filename);

                if (!jsonString.StartsWith("{"))
                {
                    using (FileStream inputStream = new FileStream(filename, FileMode.Open))
                    {
                        BinaryFormatter formatter = new BinaryFormatter();
                        formatter.Binder = new StringOnlyBinder();
                        jsonString = (string)formatter.Deserialize(inputStream);
                    }
                }
                return LoadReplayJson(jsonString, ref errMsg);
            }
            catch (System.Exception ex)
            {
                // Failures from I/O, deserialization, the binder or JSON mapping all end here,
                // with null returned and the exception message in errMsg.
                errMsg = ex.Message;
                return null;
            }
        }

        public void SetValidateFlag()
        {
            IsValid = Validate();
        }

        /// <summary>
        /// Requires a non-empty record list, both profiles, the player's Skills and the enemy's
        /// SkillSlots. Any missing piece yields false.
        /// </summary>
        bool Validate()
        {
            if (records == null || records.Count <= 0)
                return false;
            if (playerProfile == null || enemyProfile == null)
                return false;
            if (playerProfile.Skills == null || enemyProfile.SkillSlots == null)
                return false;
            return true;
        }

        // 문자열 외의 타입은 역직렬화하지 않는다
        sealed class StringOnlyBinder : SerializationBinder
        {
            /// <summary>
            /// Refuses every type the formatter asks it to resolve, so deserialization throws
            /// SerializationException instead of creating an object of that type.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                throw new SerializationException("Unexpected type in replay file: " + typeName);
            }
        }
    }
}
