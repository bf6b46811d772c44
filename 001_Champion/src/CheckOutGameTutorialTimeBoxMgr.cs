/*
 * On Awake, registers this object's TimeBox with the out-game tutorial manager, doing nothing if
 * either the manager or the component is absent.
 */
using UnityEngine;

public class CheckOutGameTutorialTimeBoxMgr : MonoBehaviour
{
    private void Awake()
    {
        if (OutGameTutorialManager.instance != null)
        {
            TimeBox tb;
            tb = GetComponent<TimeBox>();
            if (tb != null)
            {
                OutGameTutorialManager.instance.SetTimeBoxManager(tb);
            }
        }
    }
}
