using UnityEngine;

/// <summary>
/// Empty test behaviour.
/// </summary>
public class UITestNGUILog : MonoBehaviour
{

    // Use this for initialization
    void Awake()
    {
        
    }
}
