using UnityEngine;

/// <summary>
/// 원형 진행바 컨트롤 
/// </summary>
public class UICircularProgress : MonoBehaviour {

    public float rotate_speed = 10.0f;

    /// <summary>
    /// FixedUpdate spins at a fixed rate, so 10 degrees per second takes 36 seconds per turn.
    /// </summary>
    private void FixedUpdate()
    {
        transform.Rotate(0.0f, 0.0f, rotate_speed * Time.fixedDeltaTime);
    }
}
