/*
 * Positions this camera in front of one fighter during play. On enable it moves the left or right
 * target point to _height above the player (when _isLeft) or the enemy, places the camera
 * _distance along that fighter's forward direction from the point, and turns it to look at the
 * point.
 */
using UnityEngine;
using Evdebex.UserData;

public class UIBreakTimeCamera : MonoBehaviour
{
    [SerializeField] bool _isLeft;
    [SerializeField] Transform _leftTarget;
    [SerializeField] Transform _rightTarget;
    [SerializeField] float _distance;
    [SerializeField] float _height;

    void OnEnable()
    {
        if (!Application.isPlaying) return;
        UpdateCameraTransform();
    }
    
    void UpdateCameraTransform()
    {
        if (_leftTarget == null || _rightTarget == null) return;
        Transform pTransform;
        if (_isLeft)
        {
            pTransform = GameManager.player.transform;
            _leftTarget.position = new Vector3(pTransform.position.x,
                                              pTransform.position.y + _height,
                                              pTransform.position.z);
            // For example, a player at the origin facing +z with _height 1.5 and _distance 3 gives
            // a target of (0, 1.5, 0) and a camera at (0, 1.5, 3) facing -z.
            transform.position = _leftTarget.position + pTransform.forward * _distance;
            transform.LookAt(_leftTarget);
        }
        else
        {
            pTransform = GameManager.enemy.transform;
            _rightTarget.position = new Vector3(pTransform.position.x,
                                              pTransform.position.y + _height,
                                              pTransform.position.z);
            transform.position = _rightTarget.position + pTransform.forward * _distance;
            transform.LookAt(_rightTarget);
        }
    }



}
