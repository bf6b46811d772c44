using UnityEngine;

/// <summary>
/// One selectable team mark; _index and _equip are set in the inspector and clicks do nothing.
/// </summary>
public class UIClanMarkItem : MonoBehaviour
{
    [SerializeField] private int _index;
    [SerializeField] private GameObject _equip;

    public void OnClick()
    {
    }
}
