/*
 * Shows the detail view of one staff. Init writes the title, name, descriptions and background and
 * loads the 3D model into a render texture. Refresh then sets the lock, the hired or unhired
 * animation, and a countdown for a live hire. Loaded model prefabs are cached by path, so choosing
 * a staff again reuses its prefab without another load. UpdateTime ticks every second and calls
 * Refresh once the hire expires.
 */
using UnityEngine;
using Champion.UI;
using System.Collections;
using System.Collections.Generic;
using Evdebex;
using Evdebex.Xml;
using Evdebex.Shop;
using TelteRex.Util;
using Evdebex.StringTable;

public class UIStaffInfo : MonoBehaviour
{
    [SerializeField]
    UILabelHelper titleLabel;
    [SerializeField]
    UILabelHelper nameLabel;
    [SerializeField]
    UILabelHelper desc01Label;
    [SerializeField]
    UILabelHelper desc02Label;
    [SerializeField]
    GameObject lockObject;
    [SerializeField]
    GameObject remainTimeObject;
    [SerializeField]
    UILabelHelper remainTimeLabel;
    [SerializeField]
    UITexture background;
    [SerializeField]
    SimpleRenderTexture renderTexture;

    GameObject currentModel;

    StaffProductItem item;
    StaffInfo info;
    Dictionary<string, GameObject> cachedModelPrefab = new Dictionary<string, GameObject>();

    public void Init(StaffProductItem item)
    {
        this.item = item;

        SetUI();
        SetModel();
        Refresh();
    }

    void SetUI()
    {
        titleLabel.DoRefresh(BaseTable<LangId, System.Collections.Generic.Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(item.StaffTitle));
        nameLabel.DoRefresh(BaseTable<LangId, System.Collections.Generic.Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(item.StaffName));
        desc01Label.DoRefresh(BaseTable<LangId, System.Collections.Generic.Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(item.StaffDesc01));
        desc02Label.DoRefresh(BaseTable<LangId, System.Collections.Generic.Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(item.StaffDesc02));
        background.SetTexture(item.BgImg);
    }

    void SetModel()
    {
        // A cached prefab is passed to OnLoadModel straight away, so the cached and asynchronous
        // paths share the same setup.
        if (cachedModelPrefab.ContainsKey(item.Modeling))
        {
            OnLoadModel(item.Modeling, cachedModelPrefab[item.Modeling]);
        }
        else
        {
            ResourceManager.LoadAsync(item.Modeling, OnLoadModel);
        }        
    }

    void OnLoadModel(string path, UnityEngine.Object asset)
    {
        // A load finishing after another staff was chosen must not replace that staff's model.
        if (path != item.Modeling)
        {
            return;
        }
        // The old model is detached from the render texture before it is destroyed. A failed load
        // with a null asset then leaves no model shown.
        if (currentModel != null)
        {
            renderTexture.Detach();
            Object.Destroy(currentModel);
            currentModel = null;
        }

        if (asset == null)
        {
            return;
        }

        GameObject prefab = asset as GameObject;

        // Guarded because two loads of the same path can both finish before either is cached.
        if (!cachedModelPrefab.ContainsKey(path))
        {
            cachedModelPrefab.Add(path, prefab);
        }

        currentModel = Object.Instantiate(prefab) as GameObject;
        
        // Puts the instance on this object's layer before it is attached to the render texture.
        GameObjectUtils.SetLayer(currentModel, gameObject.layer, true);
        renderTexture.Attach(currentModel);

        RefreshAnimation();
    }

    void RefreshAnimation()
    {
        // Active staff play the hired animation and others the unhired one. Refresh calls this
        // again, so the pose follows hiring and expiry.
        string animationName = MonoSingleton<StaffManager>.instance.IsPlayerStaffOfTypeActive(item.StaffOptionType) ? item.AnimHired : item.AnimUnhired;

        renderTexture.PlayAnimationHelper(animationName);
    }

    public void Refresh()
    {
        // Stops the earlier countdown so refreshes never run two timers.
        StopAllCoroutines();

        info = MonoSingleton<StaffManager>.instance.GetPlayerStaffOfType(item.StaffOptionType);

        lockObject.SetActive(!MonoSingleton<StaffManager>.instance.IsPlayerStaffOfTypeUnlocked(item.StaffOptionType));
        RefreshAnimation();

        if (info == null || CommonUtil.IsExpired(info.expired_datetime))
        {
            remainTimeObject.SetActive(false);
            return;
        }

        remainTimeObject.SetActive(true);
        StartCoroutine(UpdateTime());
    }

    IEnumerator UpdateTime()
    {
        while (!CommonUtil.IsExpired(info.expired_datetime))
        {
            remainTimeLabel.DoRefresh(StringTableExtension.ToString(info.expired_datetime - CommonUtil.UTCNow, 2));
            yield return YieldInstructionCache.WaitForSeconds(1.0f);
        }
        Refresh();
    }

    
}
