/*
 * Keeps a loading indicator and an input block up while tracked responses are pending. Each
 * distinct response added blocks input once, and removing it unblocks once, so block and unblock
 * calls stay paired. The spinner hides when the last response is removed. The static instance is
 * set in Awake and cleared in OnDestroy. A separate dimmed overlay is switched on its own through
 * Dimmed.
 */
using System.Collections.Generic;
using UnityEngine;
using Evdebex.Constants;

public class UIWaitResponse : MonoBehaviour 
{
    public static bool use = false;

    [SerializeField]
    GameObject loadingSprite;

    [SerializeField]
    UISprite dimmedSprite;

    public static UIWaitResponse instance { get; private set; }

    public static bool available { get { return instance != null; } }
    /// <summary>
    /// True only while an instance exists and its loading sprite is active.
    /// </summary>
    public static bool waiting { get { return available && instance.IsShow; } }

    public bool IsShow
    {
        get
        {
            return loadingSprite != null && loadingSprite.activeSelf;
        }
        private set
        {
            if (loadingSprite != null)
                loadingSprite.SetActive(value);
        }
    }

    private bool showDimmed
    {
        get
        {
            return dimmedSprite != null && dimmedSprite.gameObject.activeSelf;
        }

        set
        {
            if (dimmedSprite != null)
                dimmedSprite.gameObject.SetActive(value);
        }
    }
	
    public static UIWaitResponse Create(Transform parent, string prefabName)
    {
        var prefab = ResourceManager.LoadPrefab(prefabName);
        var ret = GameObjectUtils.AttatchObject<UIWaitResponse>(parent, prefab);
        return ret;
    }

	void Awake() 
    {
        instance = this;
        IsShow = false;
        showDimmed = false;
	}

    void OnDestroy()
    {
        instance = null;
    }

    public void Dimmed(bool show, float alpha = 0.47f)
    {
        // When use is false, the overlay can still be hidden but never shown.
        if (!use && show)
            return;

        // Returns early when nothing changes, so alpha is only set as the overlay turns on.
        if (show == dimmedSprite.gameObject.activeSelf)
            return;

        dimmedSprite.gameObject.SetActive(show);
        if (show)
        {
            dimmedSprite.alpha = alpha;
        }
    }

    HashSet<Champion.IResponse> items = new HashSet<Champion.IResponse>();
    public void Add(Champion.IResponse item, bool hideUI = false)
    {
        // During fight mode a response is neither tracked nor allowed to block input.
        if (MonoSingleton<GameManager>.available && MonoSingleton<GameManager>.instance.IsFightMode)
            return;
        if(!items.Contains(item))
        {
            items.Add(item);
            MonoSingleton<UIPanelManager>.instance.BlockInput();
        }
        // With hideUI, input is blocked without the spinner, but a later Add without hideUI still
        // shows it for the whole set.
        if(!hideUI)
        {
            IsShow = true;
        }
    }
    public void Remove(Champion.IResponse item)
    {
        if(items.Contains(item))
        {
            items.Remove(item);
            MonoSingleton<UIPanelManager>.instance.UnblockInput();
            // The spinner is only hidden once every tracked response has been removed.
            if(items.Count == 0)
            {
                IsShow = false;
            }
        }
    }
}
