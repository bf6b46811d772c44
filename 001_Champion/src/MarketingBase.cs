/*
 * Declares the action identifiers shared by the marketing integrations and a base component whose
 * UserAction does nothing. A subclass overrides UserAction and lists the actions it handles in
 * Actions, which IsValidAction then tests by linear search.
 */
using UnityEngine;
/// <summary> ///////////////////////////////////////////////////////////
/// Marketing 관련 모든 행위는 이 클래스를 통해서 상속해서 사용합니다.
/// </summary>
public class MarketingBase : MonoBehaviour
{
    public enum ActionName
    {
        /// <summary>
        /// Values are set explicitly, so inserting a member does not shift existing numbers.
        /// </summary>
        Invalid = -1,
        Login = 0,
        Nickname = 1,
        Purchase = 2,
        TutorialStart = 3,
        TutorialEnd = 4,
        RESOURCE_CHECK = 5,
        RESOURCE_DOWNLOAD = 6,
        TUTORIAL_CONTROL = 7,
        League_01 = 8,
        League_02 = 9,
        League_03 = 10,
        League_04 = 11,
        League_05 = 12,
        League_06 = 13,
        League_07 = 14,
        League_08 = 15,
        League_09 = 16,
        Story_1_1 = 17,
        Story_2_1 = 18,
        Adclick_First = 19,
        Adclick = 20,
        Story6_5_clear = 21,
        Story7_5_clear = 22,
        Story8_5_clear = 23,
    }

    public ActionName[] Actions;

    public virtual void UserAction(ActionName actionName, params object[] args)
    {

    }

    public virtual bool IsValidAction(ActionName actionName)
    {
        // A null Actions array means no action is valid.
        if (Actions != null)
        {
            for (int i = 0; i < Actions.Length; i++)
            {
                if (Actions[i] == actionName) return true;
            }
        }

        return false;
    }
}
