/*
 * Turns raw server system-message text into a localized display string. ComposeMessage overwrites
 * the message in place with the result of ComposeMsg and reports whether anything displayable
 * remains. ComposeMsg splits the text on '#', parses the first part as an eSystemMessageType,
 * checks the part count that type needs, looks up the message template in the system message table
 * and formats it through the string table with the remaining parts. A wrong part count, a missing
 * template, an unhandled type or any parse failure yields an empty string.
 */
using Evdebex;
using Evdebex.GameItem;
using Evdebex.StringTable;
using Evdebex.SystemMessage;
using Evdebex.Xml;
using System;
using Dic = System.Collections.Generic.Dictionary<string, string>;

public static class SystemMessageExt
{
    public static bool ComposeMessage(this SystemMessage data)
    {
        // The original text is replaced even when composition fails, so a rejected message is left
        // with an empty Message and the method returns false.
        data.Message = ComposeMsg(data.Message);
        return false == string.IsNullOrEmpty(data.Message);
    }

    private static string ComposeMsg(String plainText)
    {
        try
        {
            // For example, "FindGoldGacha#name#7" splits into three parts: the type name, the user
            // name and the NPC id, which matches the count the FindGoldGacha case checks.
            var txtParts = plainText.Split('#');
            // Enum.Parse throws for an unknown type name, as do int.Parse on the numeric parts
            // below and Split on null text; the catch at the end turns every such failure into an
            // empty string.
            var systemMsgType = (eSystemMessageType)Enum.Parse(typeof(eSystemMessageType), txtParts[0]);
            switch (systemMsgType)
            {
                case eSystemMessageType.GachaNpcOrItem:
                    // GachaNpcOrItem needs exactly the type, user name and NPC id; the NPC's
                    // display name comes from the string key Common_Arcade_Npc_ followed by that
                    // id, e.g. id 7 gives Common_Arcade_Npc_7.
                    if (3 != txtParts.Length) return string.Empty;

                    var gachaUserName = txtParts[1];
                    var gachaNpcId = int.Parse(txtParts[2]);

                    var gachaMsgData = BaseTable<eSystemMessageType, SystemMessageData, SystemMessageContainer, SystemMessageTable>.Instance.GetMessageData(systemMsgType, gachaNpcId);
                    if (null == gachaMsgData) return string.Empty;
                    return BaseTable<LangId, Dic, StringContainer, StringTable>.Instance.Format(gachaMsgData.StringID, gachaUserName,
                        BaseTable<LangId, Dic, StringContainer, StringTable>.Instance.GetItem(string.Format("Common_Arcade_Npc_{0}", gachaNpcId)));

                // These three types share one layout: type, user name, NPC id and a fourth part
                // that is used as a string-table key, not inserted as literal text.
                case eSystemMessageType.ChallengeSuccess:
                case eSystemMessageType.FriendShipPop:
                case eSystemMessageType.ChampionShipPop:
                    if (4 != txtParts.Length) return string.Empty;

                    var userName = txtParts[1];
                    var npcId = int.Parse(txtParts[2]);
                    var pointStr = txtParts[3];

                    var challengeMsgData = BaseTable<eSystemMessageType, SystemMessageData, SystemMessageContainer, SystemMessageTable>.Instance.GetMessageData(systemMsgType, npcId);
                    if (null == challengeMsgData) return string.Empty;
                    return BaseTable<LangId, Dic, StringContainer, StringTable>.Instance.Format(challengeMsgData.StringID, userName, BaseTable<LangId, Dic, StringContainer, StringTable>.Instance.GetItem(pointStr));

                // Unlike the other cases, the NPC id is not parsed and goes into the format as raw
                // text, and the template comes from GoldGachaData rather than a lookup by type and
                // NPC id.
                case eSystemMessageType.FindGoldGacha:
                    if (3 != txtParts.Length) return string.Empty;

                    var goldUserName = txtParts[1];
                    var goldGachaNpcId = txtParts[2];

                    var goldMsgData = BaseTable<eSystemMessageType, SystemMessageData, SystemMessageContainer, SystemMessageTable>.Instance.GoldGachaData;
                    if (null == goldMsgData) return string.Empty;
                    return BaseTable<LangId, Dic, StringContainer, StringTable>.Instance.Format(goldMsgData.StringID, goldUserName, goldGachaNpcId);

                case eSystemMessageType.FindGear:
                    // FindGear needs six parts: type, user name, NPC id, gear option type, option
                    // key and a character string key.
                    if (6 != txtParts.Length) return string.Empty;

                    var gearUserName = txtParts[1];
                    var gaerNpcId = int.Parse(txtParts[2]);
                    var optionType = (GearOptionType)Enum.Parse(typeof(GearOptionType), txtParts[3]);
                    var optionKey = txtParts[4];
                    var getCharaKey = txtParts[5];
                    var optionStr = GearOptionTable.GetOptionName(optionType, optionKey);

                    var findGearMsgData = BaseTable<eSystemMessageType, SystemMessageData, SystemMessageContainer, SystemMessageTable>.Instance.GetMessageData(systemMsgType, gaerNpcId);
                    // An empty option name from GearOptionTable rejects the message just like a
                    // missing template does.
                    if (null == findGearMsgData || string.IsNullOrEmpty(optionStr))
                        return string.Empty;
                    return BaseTable<LangId, Dic, StringContainer, StringTable>.Instance.Format(findGearMsgData.StringID, gearUserName, BaseTable<LangId, Dic, StringContainer, StringTable>.Instance.GetItem(getCharaKey), optionStr);

                case eSystemMessageType.SendChampionTitle:
                    if (4 != txtParts.Length) return string.Empty;

                    var championUserName = txtParts[1];
                    var championNpcId = int.Parse(txtParts[2]);
                    // The level must parse as an int and then forms the key
                    // Common_ChampionGradeLevel_ plus the number, e.g. level 3 gives
                    // Common_ChampionGradeLevel_3.
                    var champioinLevel = int.Parse(txtParts[3]);

                    var champioinMsgData = BaseTable<eSystemMessageType, SystemMessageData, SystemMessageContainer, SystemMessageTable>.Instance.GetMessageData(systemMsgType, championNpcId);
                    if (null == champioinMsgData) return string.Empty;
                    return BaseTable<LangId, Dic, StringContainer, StringTable>.Instance.Format(champioinMsgData.StringID, championUserName, BaseTable<LangId, Dic, StringContainer, StringTable>.Instance.GetItem("Common_ChampionGradeLevel_" + champioinLevel));

                // Message types without a case here are dropped.
                default:
                    return string.Empty;
            }
        }
        catch (Exception)
        {
            // Swallowing every exception keeps malformed server text from propagating into the
            // polling loop; it simply becomes an empty, rejected message.
            return string.Empty;
        }

    }
}
