using UnityEngine;

//특정 기어가 잠기면 active true 되는 객체
public class UIGearOptionLockIconLink : MonoBehaviour
{
    [SerializeField]
    private GameObject mark;

    public bool IsLock()
    {
        if (mark == null)
            return false;
        // Reads hierarchy activity, so the mark counts as unlocked while any parent is inactive.
        return mark.activeInHierarchy;
    }
}
