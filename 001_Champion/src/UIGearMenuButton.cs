/*
 * Holds one tab button's label, background and new-mark references.
 */
using UnityEngine;

public class UIGearMenuButton : MonoBehaviour
{
    public UILabel _label;

    public GameObject _background;

    public GameObject _newMark;

}
