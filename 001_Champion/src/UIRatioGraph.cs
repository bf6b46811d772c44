/*
 * Builds a pie chart out of radial-fill sprites, one slice per keyed item, with a label placed
 * around each slice. Adding an item places its sprite at the angle where the running totalRatio
 * ends, so slices line up in the order they were added. AnimationStart then lets Update fill the
 * queued slices one after another and reveal each label when its slice is full. Removing an item
 * recomputes every remaining slice from zero and stops the animation, so AnimationStart must be
 * called again. Ratios are percentages, and each added ratio is cut so the running total stays at
 * or below 100.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Data for one slice: ratio is a percent of the full circle, and the sprite and label objects are
/// attached when the slice is added.
/// </summary>
public class RatioGraphData
{
    public string key { get; set; }

    public string name { get; set; }

    public float ratio { get; set; }

    public Color color { get; set; }

    public GameObject ratioSprite { get; set; }

    public GameObject ratioLabel { get; set; }

    public RatioGraphData(string _key, string _name, float _ratio, Color _color)
    {
        this.key = _key;
        this.name = _name;
        this.ratio = _ratio;
        this.color = _color;
    }
}

public sealed class UIRatioGraph : MonoBehaviour
{
    private void Awake()
    {
        this.Reset();
    }

    /// <summary>
    /// Clears the totals, the animation state and the queue, then destroys all slice objects.
    /// </summary>
    public void Reset()
    {
        this.totalRatio = 0f;
        this._isAnimationStart = false;
        this._isOneWidgetEnd = false;
        this._cachedRatioGraphData = null;
        this._ratioAnimation.Clear();
        this.AllRemoveRatioItem();
    }

    /// <summary>
    /// Sum of the ratios placed so far, in percent; it also gives the start angle of the next
    /// slice.
    /// </summary>
    public float totalRatio { get; private set; }

    public void AddRatioItem(string key, string name, float ratio, Color color)
    {
        this.AddRatioItem(new RatioGraphData(key, name, ratio, color));
    }

    /// <summary>
    /// The ratio is cut so the total never passes 100: with 80 already placed, an item of 30 is
    /// stored as 20. The sprite and label are created as children at the graph's center, with the
    /// label 80 units up, then positioned by CalcRatioGraphData. A repeated key replaces the
    /// dictionary entry.
    /// </summary>
    public void AddRatioItem(RatioGraphData data)
    {
        if (this.totalRatio + data.ratio > 100f)
        {
            float overflow = this.totalRatio + data.ratio - 100f;
            data.ratio -= overflow;
        }
        GameObject ratioSprite = UnityEngine.Object.Instantiate<GameObject>(this._ratioSpritePrefab, new Vector3(0f, 0f, 0f), Quaternion.identity);
        if (ratioSprite != null)
        {
            ratioSprite.transform.parent = base.transform;
            ratioSprite.transform.localPosition = new Vector3(0f, 0f, 0f);
            ratioSprite.transform.localScale = new Vector3(1f, 1f, 1f);
            data.ratioSprite = ratioSprite;
            GameObject ratioLabel = UnityEngine.Object.Instantiate<GameObject>(this._ratioLabelPrefab, new Vector3(0f, 0f, 0f), Quaternion.identity);
            if (ratioLabel != null)
            {
                ratioLabel.transform.parent = base.transform;
                ratioLabel.transform.localPosition = new Vector3(0f, 80f, 0f);
                ratioLabel.transform.localScale = new Vector3(1f, 1f, 1f);
                data.ratioLabel = ratioLabel;
                this.CalcRatioGraphData(data);
                if (this._ratioGraphDatas.ContainsKey(data.key))
                {
                    this._ratioGraphDatas[data.key] = data;
                }
                else
                {
                    this._ratioGraphDatas.Add(data.key, data);
                }
            }
        }
    }

    /// <summary>
    /// Places one slice and queues it for animation. It does nothing when the sprite object has no
    /// UISprite, and only otherwise is totalRatio advanced.
    /// </summary>
    private void CalcRatioGraphData(RatioGraphData data)
    {
        UISprite sprite = data.ratioSprite.GetComponent<UISprite>();
        if (sprite != null)
        {
            // Each slice is rotated clockwise by the share already used, so with 25 placed the
            // slice starts at -90 degrees.
            if (this.totalRatio != 0f)
            {
                float startAngle = this.totalRatio / 100f * 360f;
                data.ratioSprite.transform.localEulerAngles = new Vector3(0f, 0f, -startAngle);
            }
            else
            {
                data.ratioSprite.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
            }
            // The fill starts at zero so Update can grow it; the label is drawn one depth above
            // the sprite.
            sprite.fillAmount = 0f;
            sprite.depth = 10;
            sprite.color = data.color;
            this.totalRatio += data.ratio;
            UILabel label = data.ratioLabel.GetComponentInChildren<UILabel>();
            if (label != null)
            {
                // The label shows the name above the ratio cast to an int, so 33.7 prints as 33%.
                label.text = string.Format("{0}\n{1}", data.name, ((int)data.ratio).ToString() + "%");
                label.color = data.color;
                float labelAngle = 360f * this.totalRatio / 100f - data.ratio;
                // The label is reset to its start point before RotateAround, so a recalculation
                // does not stack on an earlier rotation. Its own rotation is then cleared so the
                // text stays upright, and it stays hidden until its slice finishes filling.
                data.ratioLabel.transform.localPosition = new Vector3(0f, 80f, 0f);
                data.ratioLabel.transform.RotateAround(base.transform.position, new Vector3(0f, 0f, 1f), -1f * (labelAngle - data.ratio / 2f));
                data.ratioLabel.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
                data.ratioLabel.GetComponentInChildren<UILabel>().depth = 11;
                data.ratioLabel.SetActive(false);
            }
            this._ratioAnimation.Enqueue(data);
        }
    }

    /// <summary>
    /// Returns false for an unknown key or a null entry. Otherwise it subtracts the ratio, destroys
    /// the slice objects and removes the key, then AnimationDataRefresh rebuilds all remaining
    /// slices.
    /// </summary>
    public bool RemoveRatioItem(string key)
    {
        bool result;
        if (this._ratioGraphDatas.ContainsKey(key))
        {
            RatioGraphData ratioGraphData = this._ratioGraphDatas[key];
            if (ratioGraphData == null)
            {
                result = false;
            }
            else
            {
                this.totalRatio -= ratioGraphData.ratio;
                UnityEngine.Object.Destroy(ratioGraphData.ratioSprite);
                UnityEngine.Object.Destroy(ratioGraphData.ratioLabel);
                bool removed = this._ratioGraphDatas.Remove(key);
                this.AnimationDataRefresh();
                result = removed;
            }
        }
        else
        {
            result = false;
        }
        return result;
    }

    /// <summary>
    /// Destroys every slice object and empties the queue and dictionary; the total and the started
    /// flag are reset too.
    /// </summary>
    public void AllRemoveRatioItem()
    {
        this._isAnimationStart = false;
        this.totalRatio = 0f;
        foreach (KeyValuePair<string, RatioGraphData> keyValuePair in this._ratioGraphDatas)
        {
            UnityEngine.Object.Destroy(keyValuePair.Value.ratioSprite);
            UnityEngine.Object.Destroy(keyValuePair.Value.ratioLabel);
        }
        this._ratioAnimation.Clear();
        this._ratioGraphDatas.Clear();
    }

    /// <summary>
    /// Setting _isOneWidgetEnd to true lets the first Update dequeue the first slice at once.
    /// </summary>
    public void AnimationStart()
    {
        this._isAnimationStart = true;
        this._isOneWidgetEnd = true;
    }

    /// <summary>
    /// Rebuilds angles, labels and the queue from the dictionary with totalRatio back at zero.
    /// Every fill goes back to zero, and animation stays stopped until AnimationStart is called.
    /// </summary>
    public void AnimationDataRefresh()
    {
        this._isAnimationStart = false;
        this._isOneWidgetEnd = false;
        this.totalRatio = 0f;
        this._ratioAnimation.Clear();
        foreach (KeyValuePair<string, RatioGraphData> keyValuePair in this._ratioGraphDatas)
        {
            this.CalcRatioGraphData(keyValuePair.Value);
        }
    }

    /// <summary>
    /// Animates one slice at a time. The current slice's fill grows by deltaTime / 1.5 per frame,
    /// capped at its target, so a whole circle would take 1.5 seconds and a 25% slice 0.375
    /// seconds. When the fill reaches the target, its label shows and the next slice is dequeued in
    /// the same frame; once the queue is empty, the animation stops.
    /// </summary>
    private void Update()
    {
        if (this._isAnimationStart)
        {
            if (!this._isOneWidgetEnd && this._cachedRatioGraphData != null)
            {
                UISprite sprite = this._cachedRatioGraphData.ratioSprite.GetComponent<UISprite>();
                float targetFill = this._cachedRatioGraphData.ratio / 100f;
                sprite.fillAmount = Mathf.Min(sprite.fillAmount + Time.deltaTime / 1.5f, targetFill);
                if (sprite.fillAmount >= targetFill)
                {
                    this._cachedRatioGraphData.ratioLabel.SetActive(true);
                    this._isOneWidgetEnd = true;
                }
            }
            if (this._ratioAnimation.Count > 0 && this._isOneWidgetEnd)
            {
                this._isOneWidgetEnd = false;
                this._cachedRatioGraphData = this._ratioAnimation.Dequeue();
            }
            else
            {
                if (this._ratioAnimation.Count <= 0 && this._isOneWidgetEnd)
                {
                    this._isAnimationStart = false;
                }
            }
        }
    }

    /// <summary>
    /// Prefabs instantiated per slice; a slice is drawn only if the sprite prefab has a UISprite
    /// and the label prefab has a UILabel in its children.
    /// </summary>
    public GameObject _ratioSpritePrefab;

    public GameObject _ratioLabelPrefab;

    private bool _isOneWidgetEnd;

    /// <summary>
    /// The slice Update is currently filling.
    /// </summary>
    private RatioGraphData _cachedRatioGraphData = null;

    private bool _isAnimationStart;

    /// <summary>
    /// Slices waiting to animate, in placement order.
    /// </summary>
    private Queue<RatioGraphData> _ratioAnimation = new Queue<RatioGraphData>();

    /// <summary>
    /// All current slices, looked up by key.
    /// </summary>
    private Dictionary<string, RatioGraphData> _ratioGraphDatas = new Dictionary<string, RatioGraphData>();
}
