/*
 * Shows a preview model under this node's transform and plays a pose animation on it. The model is
 * loaded from a path, or else taken from a serialized prefab reference. Enabling the node calls
 * Invalidate, which rebuilds the preview only when the path differs from the one last applied.
 * Disabling the node destroys the preview and every child of the node, and it resets the recorded
 * path. A built preview has its PlayMaker state machines turned off and is moved to the SUPER_RICH
 * layer. It then plays a clip whose name joins a scene mode and the model's name.
 */
using UnityEngine;

public class SuperRichItemlNode : MonoBehaviour
{
    public static readonly string SuperRichLayerName = "SUPER_RICH";
    public static readonly string SuperRichLoading = "superrich_loading";

	[HideInInspector, SerializeField, System.Obsolete("use modelPathName instead")]
	private Object _Model_Prefab;

    [HideInInspector, SerializeField]
    private string modelGUID;

    [HideInInspector, SerializeField]
    private string modelPathName;
    [SerializeField]
    private int _Item_ID;
    [SerializeField]
    private bool _isLoadingSceneNode;

    private string previewModelPathName;
    private GameObject previewModelInstance;

    public int getItemID
    {
        get
        {
            return _Item_ID;
        }
    }

    void OnEnable()
    {
        Invalidate();
    }

    void OnDisable()
    {
        ClearPreviewSuperRichItem();
    }

    void Awake()
    {

    }

    private GameObject InstantiateModel()
    {
        GameObject insModel = null;

        GameObject goTarget = null;
        // The path is checked first; the prefab reference is consulted only when no path is set.
        if (!string.IsNullOrEmpty(modelPathName))
        {
            goTarget = ResourceManager.LoadPrefab(modelPathName, null);
        }
        else if ( _Model_Prefab )
        {
            goTarget = _Model_Prefab as GameObject;
        }

        if (goTarget != null)
        {
            // Prefabs tagged SuperrichLoading are parented with worldPositionStays false, so they
            // keep their own local pose and scale. They are not placed at the node's world
            // position and scale.
            if (Check_GameObject_Local(goTarget, this.transform, ref insModel))
                return insModel;

            insModel =
                GameObject.Instantiate<GameObject>(
                goTarget,
                this.transform.position,
                this.transform.rotation);

            if (insModel != null)
            {
                insModel.transform.localScale = this.transform.localScale;
                insModel.transform.SetParent(this.transform);
                // Stripping the clone suffix matters because PlayAnimation builds the clip name
                // from the object's name.
                insModel.name = insModel.name.Replace("(Clone)", string.Empty);
            }
        }
        return insModel;
    }

    private bool Check_GameObject_Local(GameObject gameObject, Transform tRansform, ref GameObject kGameObject)
    {
        bool isLocalPrefab = false;
        if (gameObject.CompareTag("SuperrichLoading"))
        {
            kGameObject = GameObject.Instantiate(gameObject);
            kGameObject.name = kGameObject.name.Replace("(Clone)", string.Empty);
            Transform transform = kGameObject.transform;
            transform.SetParent(tRansform, false);
            isLocalPrefab = true;
        }
        return isLocalPrefab;
    }

    private void ApplyPreviewSuperRichItem()
    {
        // Clearing first removes the old preview and all other children, so the node holds at most
        // the new model.
        ClearPreviewSuperRichItem();
        previewModelInstance = InstantiateModel();
        if (previewModelInstance != null)
        {
            PlayMakerFSM[] playMakerComps = previewModelInstance.GetComponentsInChildren<PlayMakerFSM>();
            foreach (PlayMakerFSM fsm in playMakerComps)
            {
                fsm.enabled = false;
            }

            int nlayer = LayerMask.NameToLayer(SuperRichLayerName);
            GameObjectUtils.SetLayer(previewModelInstance, nlayer, true);

            if (!previewModelInstance.activeSelf)
            {
                previewModelInstance.SetActive(true);
            }

            PlayAnimation(previewModelInstance, _isLoadingSceneNode);           
        }
    }
     
    protected void PlayAnimation(GameObject go, bool loading)
    {
        if (go == null)
            return;

        // Example: with loading true and a model named Car, the clip requested is
        // superrich_loading_Car.
        string mode = loading ? SuperRichLoading : MonoSingleton<PCDataManager>.instance.GetCurEquipHouseScene();

        string animationName = string.Format("{0}_{1}", mode, go.name);

        AnimationHelper helper = go.GetComponentInChildren<AnimationHelper>();
        if (helper != null)
        {
            helper.Play(animationName, false);
        }
        else
        {
            Animation anim = go.GetComponentInChildren<Animation>();
            if (anim != null)
            {
                // The legacy Animation component plays only when it holds at least one clip.
                if (anim.GetClipCount() > 0)
                    anim.Play(animationName);
            }
        }
    }

    public void ClearPreviewSuperRichItem()
    {
        GameObjectUtils.SafeDestroy(previewModelInstance);
        for (int i = 0; i < this.transform.childCount; ++i)
        {
            Transform child = this.transform.GetChild(i);
            GameObjectUtils.SafeDestroy(child.gameObject);
        }

        // Resetting the recorded path makes the next Invalidate rebuild the preview even when
        // modelPathName is unchanged.
        previewModelPathName = null;
        previewModelInstance = null;
    }

    public void Invalidate()
    {
        bool valid = !string.IsNullOrEmpty(modelPathName);
        if (valid)
        {
            if (!modelPathName.Equals(previewModelPathName))
            {
                ApplyPreviewSuperRichItem();
                // The path is recorded only after ApplyPreviewSuperRichItem, because that method's
                // clear step sets previewModelPathName to null.
                previewModelPathName = modelPathName;
            }
        }
    }

    public bool IsPreviewMode()
    {
        // Any child object counts, so a node with children reports preview mode even without a
        // tracked instance.
        return previewModelInstance != null || this.transform.childCount > 0;
    }

    public bool IsPossiblePreviewMode()
    {
        return _Model_Prefab != null || !string.IsNullOrEmpty(modelPathName);
    }
}
