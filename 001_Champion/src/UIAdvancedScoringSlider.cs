/*
 * Animates a progress bar that fills by addValue over about duration seconds and rolls over
 * through a list of per-level thresholds. Init loads the start value, thresholds, level and
 * callbacks and draws the static state. Play then starts the Slide coroutine, which advances
 * uiCurValue and uiAddValue each frame and calls RefreshUI to push them to the labels and the
 * slider. When a threshold is crossed, the overflow carries into the next level and the
 * index-changed callback fires; ForceEnd can cut the run short.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIAdvancedScoringSlider : MonoBehaviour {

	#region 외부에서 Init시 넘겨줄 몇개의 데이터만 모아둔 Struct
	public struct ScoringData {
		public float curValue;
		public float addValue;
		public List<float> endValues;
		public int curLv;
		public int maxLv;
		public Action onfinished;
		public Action<int,int> onindexchanged;

		public ScoringData(float _curValue, float _addValue, List<float> _endValue, int _curLv, int _maxLv, Action _onfinished = null, Action<int,int> _onindexchanged = null) {
			this.curValue = _curValue;
			this.addValue = _addValue;
			this.endValues = _endValue;
			this.curLv = _curLv;
			this.maxLv = _maxLv;
			this.onfinished = _onfinished;
			this.onindexchanged = _onindexchanged;
		}
	}
	#endregion

	[SerializeField] private UISlider preSlider;
	[SerializeField] private UISlider Slider;
	[SerializeField] private UISprite maxSprite;

	#region UI 표시용 오브젝트
	[Header("UI표시용 오브젝트(없어도 무관)")]
	[SerializeField] private UILabel label_percent;
	[SerializeField] private UILabelHelper label_curLv;
	[SerializeField] private UILabelHelper label_totalLv;
	[SerializeField] private UILabelHelper label_curValue;
	[SerializeField] private UILabelHelper label_maxLv;
	[SerializeField] private UILabelHelper label_maxValue;
	[SerializeField] private UILabelHelper label_addValue;
	#endregion

	private Action<int,int> OnIndexChanged = null;
	private Action OnFinished = null;

	private bool isSliding = false;
	private int curLv;
	private int maxLv;
	private int totalLv;
	private float addValue;
	private float curValue;
	private float maxValue;

	private float uiAddValue;
	private float uiCurValue;

	[Tooltip("스크롤 타임")]
	public float duration = 2.0f;
	private int curIndex = 0;
	public bool isChangeCurLv = true;
	private List<float> endValue;
	private Coroutine slideRoutine;

	public float value {
		get {
			return Slider.value;
		}

		set {
			Slider.value = value;
		}
	}

	public void Init(float _curValue, float _addValue, List<float> _endValue, int _curLv, int _maxLv, Action _onfinished = null, Action<int,int> _onindexchanged = null) {
		OnFinished = _onfinished;
		OnIndexChanged = _onindexchanged;

		endValue = _endValue;
		curValue = _curValue;
		// endValue needs at least one entry; the bar shows curValue as a share of the first
		// threshold, e.g. 30 / 120 = 0.25.
		Slider.value = curValue / endValue[0];

		// The level is clamped into 0..maxLv before maxLv is stored.
		curLv = Mathf.Clamp(_curLv, 0, _maxLv);
		maxLv = _maxLv;
		addValue = _addValue;

		if (maxSprite != null) maxSprite.gameObject.SetActive(false);
		Slider.gameObject.SetActive(true);
		maxValue = endValue[0];
		uiCurValue = curValue;
		RefreshUI();
		// Halts any Slide still running from an earlier Play.
		StopAllCoroutines();
	}

	public void Init(ScoringData data) {
		Init(data.curValue, data.addValue, data.endValues, data.curLv, data.maxLv, data.onfinished, data.onindexchanged);
	}

	public void ForceEnd() {
		// ForceEnd does nothing unless a slide is in progress.
		if (isSliding) {
			if (slideRoutine != null)
				StopCoroutine(slideRoutine);
			RefreshUI();
			if (OnFinished != null)
				OnFinished.Invoke();
			isSliding = false;
		}
	}

	public void Play() {
		// Init must come first, since Slide reads endValue and the callbacks it set.
		slideRoutine = StartCoroutine(Slide());
	}

	private IEnumerator Slide() {
		curIndex = 0;
		maxValue = endValue[curIndex];
		uiAddValue = 0.0f;
		uiCurValue = curValue;

		isSliding = true;
		RefreshUI();

		while (isSliding) {
			yield return YieldInstructionCache.WaitForEndOfFrame;
			RefreshUI();

			// With addValue 100, duration 2 and a 0.016 s frame, the step is 0.8, so the full
			// amount takes about two seconds.
			float stepValue = addValue * Time.smoothDeltaTime / duration;
			if ((uiCurValue + stepValue) >= maxValue) {
				// This is the carry into the next level: 119.5 with a 120 threshold becomes -0.5,
				// and this frame's step is not added.
				uiCurValue -= maxValue;
				// On the last threshold the loop stops here instead of rolling over.
				if (endValue.Count - 1 > curIndex) {
					if (OnIndexChanged != null    )
						OnIndexChanged.Invoke(isChangeCurLv ? curLv : curLv + curIndex, (isChangeCurLv ? curLv : curLv + curIndex) + 1);
					totalLv = curIndex;
					maxValue = endValue[++curIndex];
					if (isChangeCurLv) {
						curLv++;
					}
				} else {
					break;
				}
			} else {
				if ((uiAddValue + stepValue) >= addValue) {
					// This trims the final step so the total lands exactly on addValue, e.g. 99.6
					// + 0.8 gives a step of 0.4.
					stepValue = addValue - uiAddValue;
					uiAddValue += stepValue;
					uiCurValue += stepValue;
					break;
				} else {
					uiAddValue += stepValue;
					uiCurValue += stepValue;
				}
			}
		}
		RefreshUI();

		if (OnFinished != null)
			OnFinished.Invoke();

		isSliding = false;
	}

	public void SetMaxUI() {
		// Swaps the bar for the max sprite; a later Init swaps them back.
		maxSprite.gameObject.SetActive(true);
		Slider.gameObject.SetActive(false);
	}

	public virtual void RefreshUI() {
		if (label_addValue != null) label_addValue.DoRefresh(Mathf.RoundToInt(uiAddValue));
		if (label_curLv != null) label_curLv.DoRefresh(curLv);
		// The carry can leave uiCurValue slightly negative, so the label is floored at 0.
		if (label_curValue != null) label_curValue.DoRefresh(Mathf.Max(Mathf.RoundToInt(uiCurValue), 0));
		if (label_totalLv != null) label_totalLv.DoRefresh(totalLv);
		if (label_maxLv != null) label_maxLv.DoRefresh(maxLv);
		if (label_maxValue != null) label_maxValue.DoRefresh(maxValue);

		// maxValue is zero until Init or Slide sets it, so calling this before either divides by zero.
		Slider.value = uiCurValue / maxValue;
	}

	/// <summary>
	/// Clears the callbacks, levels and animated values back to zero.
	/// </summary>
	void ResetSlider() {
		Slider.value = 0.0f;
		OnFinished = null;
		OnIndexChanged = null;
		curLv = 0;
		maxLv = 0;
		uiAddValue = 0.0f;
		uiCurValue = 0.0f;
	}
}
