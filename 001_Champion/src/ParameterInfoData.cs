/*
 * Attaches an inspector-set game type, costume type, string and integer to its object.
 */
using UnityEngine;
using Evdebex.GameItem;

public class ParameterInfoData : MonoBehaviour
{
    public GameType gameType;
    public string str;
    public CostumeType costumeType;
    public int arg1;
}
