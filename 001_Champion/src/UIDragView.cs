using UnityEngine;

/// <summary>
/// A touch area that turns its target about the vertical axis while dragged: the player model, or
/// the camera anchor that orbits it.
/// </summary>
public class UIDragView : MonoBehaviour
{
    public enum DragTargetType
    {
        Transform_Rotation_Camera,
        Transform_Position_PlayerModel,
    }

    public DragTargetType targetType;
    public Transform target;
    public float degreesPerPixel = 0.5f;

    private void OnDrag(Vector2 delta)
    {
        if (target != null)
            target.Rotate(new Vector3(0f, -delta.x * degreesPerPixel, 0f), Space.World);
    }
}
