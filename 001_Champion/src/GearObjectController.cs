using UnityEngine;

/// <summary>
/// The gear room's scene object (the boxer's stand) whose state machine plays the room's animations;
/// the gear modes send it events by name. Without it loaded, events are dropped.
/// </summary>
public class GearObjectController : MonoBehaviour
{
    [SerializeField] private PlayMakerFSM _fsm;

    private static GearObjectController _instance;

    private void Awake()
    {
        _instance = this;
        if (_fsm == null) _fsm = GetComponent<PlayMakerFSM>();
    }

    private void OnDestroy() { if (_instance == this) _instance = null; }

    public static void SendEvent(string eventName)
    {
        if (_instance != null && _instance._fsm != null) _instance._fsm.SendEvent(eventName);
    }
}
