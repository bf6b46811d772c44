using UnityEngine;

/// <summary>
/// The clan lobby's scene objects: the donation box beside the right bunny, which shows the box of
/// the clan's donation level, and the characters, whose state machines get the lobby's events.
/// Reached through static calls while the lobby is loaded; without it they do nothing.
/// </summary>
public class ClanObjectController : MonoBehaviour
{
    [SerializeField] private GameObject[] _bunnyBoxes;
    [SerializeField] private PlayMakerFSM[] _characters;

    private static ClanObjectController _instance;

    private void Awake() { _instance = this; }

    private void OnDestroy() { if (_instance == this) _instance = null; }

    /// <summary>Levels 0 and 1 show the first box; level n shows box n - 1.</summary>
    public static void SetRightBunnyBox(int level)
    {
        if (_instance == null || _instance._bunnyBoxes == null || _instance._bunnyBoxes.Length == 0) return;
        int shown = Mathf.Clamp(level - 1, 0, _instance._bunnyBoxes.Length - 1);
        for (int i = 0; i < _instance._bunnyBoxes.Length; i++)
        {
            if (_instance._bunnyBoxes[i] != null) _instance._bunnyBoxes[i].SetActive(i == shown);
        }
    }

    public static void AllCharacterSendEvent(string eventName)
    {
        if (_instance == null || _instance._characters == null) return;
        foreach (PlayMakerFSM fsm in _instance._characters)
        {
            if (fsm != null) fsm.SendEvent(eventName);
        }
    }
}
