/*
 * Shrinks a container to a press scale while the object is held and restores it on release, driven
 * by NGUI's OnPress message.
 */
using UnityEngine;

public class UIPressScaleAnimControl : MonoBehaviour
{
    [SerializeField]
    protected Transform _container = null;

    [SerializeField]
    protected Vector3 _pressScale = new Vector3(0.9f, 0.9f, 1f);

    void OnPress(bool isPressed)
	{
        if( isPressed )
        {
            _container.localScale = _pressScale;
        }
        else
        {
            // Release always resets the scale to Vector3.one, not to whatever scale the container
            // had before.
            _container.localScale = Vector3.one;
        }
	}
}
