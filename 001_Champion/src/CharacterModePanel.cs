/*
 * Panel activity that only defers its entry step to the base panel.
 */
using Evdebex.GameItem;
using Evdebex.StringTable;
using Evdebex.Xml;
using UnityEngine;

public class CharacterModePanel : UIPanelActivity
{
    public override void OnEnter()
    {
        base.OnEnter();
    }
}
