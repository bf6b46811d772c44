/*
 * Panel activity that adds nothing to what UIPanelActivity already provides.
 */
using UnityEngine;

public class PreResultPanel : UIPanelActivity
{

}
