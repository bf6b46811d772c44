using System;
using UnityEngine;

namespace Champion.UI
{
    /// <summary>
    /// A small message beside a UI element (such as an asset counter). When one is to be shown,
    /// onShowMessage is told, and the listener decides what it says.
    /// </summary>
    public class UIAlarm : MonoBehaviour
    {
        public static Action<UIAlarm> onShowMessage;

        [SerializeField] private GameObject _root;
        [SerializeField] private UILabel _message;

        public void ShowMessage(string text)
        {
            if (_message != null) _message.text = text;
            if (_root != null) _root.SetActive(true);
        }

        public void HideMessage()
        {
            if (_root != null) _root.SetActive(false);
        }
    }
}
