/*
 * Button that swaps between a normal and a pressed texture while NGUI reports a press, and runs
 * its onClick delegates on click. OnEnable resets it to the normal look.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// NGUI needs a collider on the object to deliver OnPress and OnClick.
/// </summary>
[RequireComponent(typeof(BoxCollider))]
public class UITextureButton : MonoBehaviour
{
    [SerializeField] private UIResourceTexture normalTexture;
    [SerializeField] private UIResourceTexture pressedTexture;

    public List<EventDelegate> onClick = new List<EventDelegate>();

    void OnEnable()
    {
        OnPress(false);
    }

    void OnPress(bool pressed)
    {
        // Both textures must be assigned, or no swap happens.
        if (null == normalTexture || null == pressedTexture)
        {
            return;
        }

        normalTexture.cachedGameObject.SetActive(!pressed);
        pressedTexture.cachedGameObject.SetActive(pressed);
    }

    void OnClick()
    {
        // A disabled component still receives the click message, so this check stops the delegates
        // from running.
        if (enabled == true)
            EventDelegate.Execute(onClick);
    }

}//end class
