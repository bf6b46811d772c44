/*
 * One serializable production step: its type and name.
 */
using UnityEngine;

[System.Serializable]
public class MegaPunchProductionInfo
{
    public MegaPunchProductionType type ;
    public string productionName ;
}
