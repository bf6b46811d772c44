/*
 * Holds four inspector-assigned mark objects; the class declares no methods of its own.
 */
using UnityEngine;
using Champion.UI;

public class UICommonOverlay : MonoBehaviour
{
    [SerializeField] private GameObject _newMark;
    [SerializeField] private GameObject _newOpenMark;
    [SerializeField] private GameObject _actionMark;
    [SerializeField] private GameObject _recommendMark;
}
