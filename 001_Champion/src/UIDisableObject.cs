/*
 * Hides its GameObject on Awake when DisableObjectManager reports its serialized key as inactive.
 */
using UnityEngine;

public class UIDisableObject : MonoBehaviour
{
    [SerializeField]
    private string key = null;


    void Awake()
    {
        if (MonoSingleton<DisableObjectManager>.instance.IsKeyActive(key) == false)
        {
            gameObject.SetActive(false);
        }
    }
}
