using Marlboro.Character;
using Evdebex.GameItem;
using Evdebex.StringTable;
using Evdebex.Xml;
using Marlboro.ZBase;
using MarlboroZBase;
using UnityEngine;

/// <summary>
/// Adds nothing to UIPanelActivity yet.
/// </summary>
public class CharacterModePanel : UIPanelActivity
{
    public override void OnEnter()
    {
        base.OnEnter();
    }
}
