/*
 * Serializable data holder for an ID, icon text, icon name and animation names.
 */
using System;

[Serializable]
public class NewIconData
{
    public string ID;
    public string iconText;
    public string iconName;
    public string[] animNames;
}
