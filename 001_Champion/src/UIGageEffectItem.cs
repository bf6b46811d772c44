/*
 * Deactivates its own game object disableTime seconds after each enable, two by default.
 */
using UnityEngine;

public class UIGageEffectItem : MonoBehaviour
{
    public float disableTime = 2f;

    private void OnEnable()
    {
        Invoke("GameObjectDisable", disableTime);
    }

    private void GameObjectDisable() 
    {
        gameObject.SetActive(false);
    }
    
}
