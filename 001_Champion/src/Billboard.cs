using UnityEngine;

/// <summary>
/// This script makes the object face the main camera, with an additional extra rotation applied.
/// </summary>

[AddComponentMenu("Effects/Billboard")]
public class Billboard : MonoBehaviour
{
    public Vector3 _ExtraRotation;
    
    protected Vector3 extraRotation
    {
        get
        {
            return _ExtraRotation;
        }
    }

    protected Transform _target;

    protected Transform target
    {
        get
        {
            // Cached; looked up again only after the camera is destroyed or absent.
            if (_target == null && Camera.main != null)
            {
                _target = Camera.main.transform;
            }

            return _target;
        }
    }

    void Awake()
    {
        // Faces the camera once at start, before any visibility check.
        UpdateTransform();
    }

    void FixedUpdate()
    {
        //Check for Renderer to improve performance, this disables the billboard effect 
        //when agent isn't rendered on screen.
        if (GetComponent<Renderer>().isVisible)
        {
            UpdateTransform();
        }
    }

    void UpdateTransform()
    {
        // Face Transform towards the target.
        if (target != null)
        {
            transform.LookAt(target.position);
            // Must follow LookAt, which overwrites rotation; adds the offset on local axes after
            // facing.
            transform.Rotate(extraRotation);
        }
    }
}
