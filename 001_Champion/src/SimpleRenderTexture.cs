/*
 * Moves a model under an actor parent so a separate camera can render it, then puts it back.
 * Attach records the object's local transform, layer, parent, active state and the camera's
 * culling mask. It then reparents the object to the origin of actorParent with unit scale and
 * forces it active. Detach restores the transform, active state and recorded layer, and destroys
 * the object only when it was instantiated from targetModel. Only one target is tracked at a time.
 * SendEvent, PlayAnimation and PlayAnimationHelper forward to components on the current target.
 */
using UnityEngine;
using Evdebex;

public class SimpleRenderTexture : MonoBehaviour
{
    // Inspector Variables
    [SerializeField]
    private GameObject actorParent;

    [SerializeField]
    private GameObject targetModel;

    [SerializeField]
    private Camera camera;

    // Storage For Original Object Transforms
    private Transform restoreParentObject;
    private Vector3 restorePos;
    private Quaternion restoreRot;
    private Vector3 restoreScale;
    private int restoreLayer;
    private int restoreCullingMask;

    // Storage For Original Object Values
    private bool restoreActive;

    private GameObject target;
    private bool ownsTarget;

    /// <summary>
    /// Instantiates targetModel only when actorParent has no children, so a repeat call while a
    /// model is attached adds nothing. ownsTarget is set after the inner Attach, because that call
    /// resets it to false.
    /// </summary>
    public void Attach(bool changeLayers = false)
    {
        // Only Add Object If Enabled & Model Is Valid
        if (targetModel != null && actorParent.transform.childCount == 0)
        {
            // Instantiate Selected Model
            GameObject obj = Instantiate(targetModel) as GameObject;
            Attach(obj, changeLayers);
            ownsTarget = true;
        }
    }

    /// <summary>
    /// Takes an existing object without owning it, so Detach returns it to its old parent instead
    /// of destroying it.
    /// </summary>
    public void Attach(GameObject obj, bool changeLayers = false)
    {
        if (actorParent == null)
            return;

        target = obj;
        ownsTarget = false;

        // Store Default Transforms
        restorePos = target.transform.localPosition;
        restoreRot = target.transform.localRotation;
        restoreScale = target.transform.localScale;

        // Camera layer should keep actor
        restoreLayer = target.layer;
        restoreCullingMask = camera.cullingMask;

        // Store Object Parent
        restoreParentObject = target.transform.parent;

        // Link Created Object With Actor Transparent
        target.transform.SetParent(actorParent.transform);
        target.transform.localPosition = Vector3.zero;
        target.transform.localRotation = Quaternion.identity;
        target.transform.localScale = Vector3.one;

        // Layers change only on request. The active flag is read after reparenting but before the
        // object is forced on, so Detach can return an inactive object to inactive.
        if (changeLayers)
        {
            // Change Targeted Object To Elements Layer
            ChangeLayers(target, actorParent.layer);
        }

        // Store Original Enabled & Hidden Properties
        restoreActive = target.activeSelf;

        // Enabled Hidden & Disabled Object
        if (target.activeSelf == false)
            target.SetActive(true);
    }

    public void Detach()
    {
        if (target == null)
            return;

        // Reset curruptible Scene Hierachy
        target.transform.SetParent(restoreParentObject);
        target.transform.localPosition = restorePos;
        target.transform.localRotation = restoreRot;
        target.transform.localScale = restoreScale;
        target.SetActive(restoreActive);

        // Restores the layer on the whole hierarchy even when Attach changed no layers; every
        // child gets the root's recorded layer, not its own.
        ChangeObjectLayers();

        if (ownsTarget)
            Destroy(target);
        // Cleared together with target, so a second Detach returns at once.
        ownsTarget = false;

        target = null;
    }

    public void ChangeCullingMask()
    {
        // Replaces the mask with exactly the two named layers, whatever it held before.
        camera.cullingMask = LayerMask.GetMask("NEW_UI") | LayerMask.GetMask("Boxer");
    }

    public void ChangeObjectLayers()
    {
        ChangeLayers(target, restoreLayer);
    }

    /// <summary>
    /// Depth-first recursion over every descendant, so the whole model ends up on one layer.
    /// </summary>
    private void ChangeLayers(GameObject go, int layer)
    {
        // Change Object To Elements Layer
        go.layer = layer;
        foreach (Transform item in go.transform)
        {
            ChangeLayers(item.gameObject, layer);
        }
    }

    public void SendEvent(string eventName)
    {
        if (target == null)
            return;
        PlayMakerFSM fsm = target.GetComponent<PlayMakerFSM>();
        if (fsm != null)
        {
            fsm.SendEvent(eventName);
        }
    }

    public void PlayAnimation(string animationName)
    {
        if (target == null)
            return;
        PlayMakerFSM fsm = target.GetComponent<PlayMakerFSM>();
        if (fsm != null)
        {
            // The string variable is set before the event is sent, so the FSM's handling of
            // playAnimation sees the new name.
            fsm.FsmVariables.FindFsmString("animName").Value = animationName;
            fsm.SendEvent("playAnimation");
        }
    }

    public void PlayAnimationHelper(string animationName)
    {
        if (target == null)
            return;

        // Looks on the root first and falls back to the first AnimationHelper found among the
        // children.
        AnimationHelper animHelper = target.GetComponent<AnimationHelper>();

        if (animHelper == null)
        {
            animHelper = target.GetComponentInChildren<AnimationHelper>();
        }

        if (animHelper != null)
        {
            animHelper.Play(animationName, false);
        }
    }
}
