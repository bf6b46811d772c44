/*
 * Runs the loading screen: a random background image and loading tips that change on a timer.
 * Image and tip numbers come from static queues. When a queue is empty it is refilled with a
 * shuffled 1..N sequence, so each number is used once before any repeats, and the order carries
 * over between loading screens. GetPanelNameByPlayerLevel separately picks which loading panel to
 * open for the player's level.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Evdebex.StringTable;
using UnityEngine;

public class UIInGameLoadingPanel : UIPanelActivity
{
    // getter
    public static string GetPanelNameByPlayerLevel(LoadingPanelInfo[] loadingPanelInfos, string defaultPanel)
    {
        // Level filtering happens only when the Constants singleton is available; otherwise the
        // default panel is returned.
        if (MonoSingleton<Constants>.available)
        {
            List<LoadingPanelInfo> availablePanelInfos = new List<LoadingPanelInfo>();

            int level = MonoSingleton<PCDataManager>.instance.level;
            for (int i = 0; i < loadingPanelInfos.Length; ++i)
            {
                var panelInfo = loadingPanelInfos[i];

                for (int j = 0; j < panelInfo.levelRangeInfos.Length; ++j)
                {
                    var levelInfo = panelInfo.levelRangeInfos[j];
                    // Ranges are inclusive, and the break adds each panel at most once however
                    // many of its ranges match. E.g. at level 5, a panel with range 1-10 qualifies
                    // and one with 6-20 does not.
                    if (levelInfo.levelMin <= level && levelInfo.levelMax >= level)
                    {
                        availablePanelInfos.Add(panelInfo);
                        break;
                    }
                }
            }

            if (availablePanelInfos.Count > 0)
            {
                // Random.Range with int arguments excludes the upper bound, so each qualifying
                // panel is equally likely.
                var selectedPanelInfo = availablePanelInfos[UnityEngine.Random.Range(0, availablePanelInfos.Count)];
                return selectedPanelInfo.panelName;
            }
        }

        return defaultPanel;
    }
    
    protected static Queue<int> StringIndices = new Queue<int>();
    protected static Queue<int> ImageIndices = new Queue<int>();
    [SerializeField]
    private GameObject _Tip;

    [SerializeField]
    private UILabelHelper _TipLabel;
    [SerializeField]
    private UITexture _Image;

    [SerializeField]
    private string _TipPrefix = "LoadingTip_";
    [SerializeField]
    private int _TipCount = 10;
    [SerializeField]
    private float _TipInterval = 3.0f;

    [SerializeField]
    private string _ImagePrefix = string.Empty;
    [SerializeField]
    private int _ImageCount = 1;

    protected UIWidgetResizer[] _Resizer;

    // implements
    public override void OnEnter()
    {
        _Resizer = GetComponentsInChildren<UIWidgetResizer>();
        base.OnEnter();

        LoadRandomImage();
        foreach (var resizer in _Resizer)
            resizer.ForceResize();
        ShowLoadingTip(true);
    }    

    /// <summary>
    /// An in-place Fisher-Yates shuffle: each step swaps the last unshuffled slot with a random
    /// slot at or before it. The same array is returned.
    /// </summary>
    public T[] Shuffle<T>(T[] array)
    {
        for (int index = array.Length; index > 1; index--) {
            int pos = UnityEngine.Random.Range(0, index);
            var temp = array[pos];
            array[pos] = array[index-1];
            array[index-1] = temp;
        }
        return array;
    }

    public void LoadRandomImage()
    {
        if (_Image == null || _ImageCount == 0 || string.IsNullOrEmpty(_ImagePrefix))
            return;

        if(ImageIndices.Count == 0)
        {
            int[] arrary = new int[_ImageCount];
            for (int i = 0; i < arrary.Length; ++i)
            {
                arrary[i] = i + 1;
            }

            arrary = this.Shuffle<int>(arrary);

            ImageIndices = new Queue<int>(arrary);
        }

        // A missing texture leaves the previous image in place, but the number is still used up.
        int resourceIndex = ImageIndices.Dequeue();
        string imageKey = string.Format("{0}{1:00}", _ImagePrefix, resourceIndex);

        var texture = ResourceManager.LoadTexture(imageKey);
        if (texture == null)
            return;
        _Image.mainTexture = texture;
    }

    public void ShowLoadingTip(bool show)
    {
        if (_Tip == null)
            return;

        // Starting and stopping use the same string name, which is what lets the stop call find
        // the running coroutine.
        _Tip.SetActive(show);
        if (show)
            StartCoroutine("RandomLoadingTip");
        else
            StopCoroutine("RandomLoadingTip");
    }

    public void RefreshLoadingTip()
    {
        //Tip List of Queue가 없으면 랜덤으로 만든다.
        if (StringIndices.Count == 0)
        {
            //idx들을 할당해넣을 array 생성하고
            int[] arrary = new int[_TipCount];
            for (int i = 0; i < arrary.Length; ++i)
            {
                arrary[i] = i + 1;
            }

            //Arrary를 Shuffle 한 뒤
            arrary = this.Shuffle<int>(arrary);

            //Queue를 다시 만든다
            StringIndices = new Queue<int>(arrary);
        }
        int tipIndex = StringIndices.Dequeue();
        // {1:00} pads to two digits, so with the default prefix tip 3 becomes LoadingTip_03. A
        // number with no table entry is still used up, and the label keeps its previous tip until
        // the next interval.
        var key = string.Format("{0}{1:00}", _TipPrefix, tipIndex);
        if (StringTable.Instance.IsExist(key) == false)
            return;

        _TipLabel.StringId = key;
        _TipLabel.DoRefresh();
    }

    private IEnumerator RandomLoadingTip()
    {
        while (true)
        {
            RefreshLoadingTip();
            yield return YieldInstructionCache.WaitForSeconds(_TipInterval);
        }
    }
}
