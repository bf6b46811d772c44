/*
 * Shows a target sprite only while the object is pressed: Start hides it, then NGUI's OnPress
 * message toggles it.
 */
using UnityEngine;

public class UIPressButtonImage : MonoBehaviour
{
    [SerializeField] private GameObject targetSprite;

    void Start()
    {
        if (null == targetSprite)
        {
            return;
        }
            
        targetSprite.SetActive(false);
    }
    
    void OnPress(bool pressed)
	{
        if (null == targetSprite)
        {
            return;
        }

        targetSprite.SetActive(pressed);
	}
}
