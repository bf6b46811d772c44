/*
 * Gives a camera a render texture and lets other code reach it by a string ID through a static
 * registry. Awake creates a texture from the serialized size, depth and format only when the
 * camera has none, then registers the component, so SetActive and GetTexture can look it up by ID.
 * OnDestroy unregisters it and frees only the texture it created itself. OnApplicationPause
 * recreates a lost texture on resume.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// RenderTextureを扱うスクリプト
/// </summary>
[RequireComponent (typeof (Camera))]
public class RenderTextureHelper : MonoBehaviour
{
    /// <summary>
    /// Shared by all instances; an ID maps to the component registered last under it, because Awake
    /// overwrites existing entries.
    /// </summary>
    static Dictionary<string, RenderTextureHelper> instances = new Dictionary<string, RenderTextureHelper>();

    [SerializeField]
    string ID;

    public Texture Texture {get; private set;}

    RenderTexture createdTexture;    // このコンポーネントが生成したRenderTexture

    [SerializeField]
    Camera targetCamera;    // RenderTextureの生成元


    [SerializeField]
    RenderTextureFormat format;


    //----------------------
    // RenderTextureの設定

    [Header("Render Texture Option")]

    [SerializeField]
    int width = 512;

    [SerializeField]
    int height = 512;

    [SerializeField]
    int depth = 24;

    //--------------------


    public static void SetActive(string targetID, bool active)
    {
        RenderTextureHelper component = null;
        instances.TryGetValue(targetID, out component);
        if (component != null)
        {
            component.gameObject.SetActive(active);
        }
    }

    public static Texture GetTexture(string targetID)
    {
        RenderTextureHelper component = null;
        instances.TryGetValue(targetID, out component);

        // An unknown ID, or a component that Unity has already destroyed, gives null.
        return component != null ? component.Texture : null;
    }


    void Awake()
    {
        // Without a camera, the component stays unregistered and Texture stays null.
        if (targetCamera == null)
        {
            return;
        }

        // カメラがRenderTextureを持っていなければ生成
        if (targetCamera.targetTexture == null)
        {
            createdTexture = CreateTexture();
            targetCamera.targetTexture = createdTexture;
        }

        // レンダーテクスチャ参照用の変数に登録
        Texture = targetCamera.targetTexture;

        if (!string.IsNullOrEmpty(ID))
        {
            instances[ID] = this;
        }
    }


    void OnDestroy()
    {
        instances.Remove(ID);

        if (createdTexture != null)
        {
            // Detach only if the camera still uses this texture, so a texture assigned to it since
            // then is left alone.
            if (targetCamera != null && targetCamera.targetTexture == createdTexture)
            {
                targetCamera.targetTexture = null;
            }
            createdTexture.Release();
            Destroy(createdTexture);
            createdTexture = null;
        }
    }

    /// <summary>
    /// RenderTextureを生成して返す
    /// </summary>
    /// <returns>生成されたRenderTexture</returns>
    RenderTexture CreateTexture()
    {
        var texture = new RenderTexture(width, height, depth, format);

        if (texture != null)
        {
            texture.autoGenerateMips = false;
            texture.useMipMap = false;
            texture.Create();
        }

        return texture;
    }

    void OnApplicationPause (bool pause)
    {
        if (pause)
        {
            return;
        }

        var renderTexture = Texture as RenderTexture;

        // On resume the texture may no longer exist on the GPU, so Create rebuilds it.
        if (renderTexture != null && !renderTexture.IsCreated())
        {
            renderTexture.Create();
        }
    }

    public void Rename(string newId)
    {
        // A taken ID is refused silently, since Add below would throw on a duplicate key.
        if (instances.ContainsKey(newId))
        {
            return;
        }

        instances.Remove(ID);
        instances.Add(newId, this);
        ID = newId;
    }
}
