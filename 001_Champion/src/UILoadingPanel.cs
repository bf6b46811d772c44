/*
 * Loading screen that cycles random localized tips with animated dots, shows a progress bar, and
 * waits for a touch once loading is ready. SetState switches between the tip display, the ready
 * prompt and a hidden state, and starts or stops the tip coroutine. Progress comes either from
 * UpdateProgress calls or from polling the resource download state each frame. The last shown
 * value is kept in a static field, so a new instance's Awake restores the bar. Back acts only in
 * the ready state, where it forwards to the touch handler.
 */
using DG.Tweening;
using Evdebex;
using Evdebex.Xml;
using System.Collections;
using System.Text;
using UnityEngine;

using LocalizedStrings = Evdebex.Xml.BaseTable<Evdebex.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Evdebex.StringTable.StringContainer, Evdebex.StringTable.StringTable>;

public class UILoadingPanel : UIPanelActivity, Champion.IBackable
{
	public enum State
	{
		Default,
		Ready,
		Hide
	}

	[SerializeField] UILabel _progressText;
	[SerializeField] UISlider _progressSlider;

	[SerializeField] GameObject touchInput;

	[SerializeField] UILabel _loadingText;
	[SerializeField] string loadingTextFormat;
	[SerializeField] int loadingTextCount;
	[SerializeField] float loadingTextChangeTime;
	[SerializeField] float loadingTextUpdateTime;

	/// <summary>
	/// Current progress tween. It is killed before a new one starts and when the bar is cleared.
	/// </summary>
	Tweener updateTweener;

	bool showProgress
	{
		get
		{
			return _progressSlider != null && _progressSlider.gameObject.activeSelf;
		}
		set
		{
			if (!!_progressSlider)
			{
				_progressSlider.gameObject.SetActive(value);
			}
		}
	}
	string progressText { set { if (_progressText != null) { _progressText.text = value; } } }
	float progressValue { set { if (_progressSlider != null) { _progressSlider.value = Mathf.Clamp01(value); } } }
	bool showLoading { set { if (_loadingText != null) { _loadingText.gameObject.SetActive(value); } } }
	string loadingText { set { if (_loadingText != null) { _loadingText.text = value; } } }

	private bool showReady
	{
		get
		{
			return touchInput != null && touchInput.activeSelf;
		}
		set
		{
			if (touchInput != null)
			{
				touchInput.gameObject.SetActive(value);
			}
		}
	}
	
	/// <summary>
	/// Static, so it is shared by every instance. Null means no bar is showing. Each
	/// DisplayProgressBar call sets it and ClearProgressBar resets it.
	/// </summary>
	static float? lastProgress = null;

	/// <summary>
	/// With stored progress the tip display and the bar are restored. Otherwise the texts are
	/// cleared and everything is hidden.
	/// </summary>
	void Awake()
	{
		GameObjectUtils.AttatchObject<RefreshDynamicFontSize>(transform.parent, Resources.Load("Prefabs/UI/UIItems/RefreshDynamicFontSize") as GameObject);
		if (lastProgress.HasValue)
		{
			SetState(State.Default);
			DisplayProgressBar(lastProgress.Value);
		}
		else
		{
			loadingText = null;
			progressText = null;
			SetState(State.Hide);
		}
	}

	public void SetState(State state)
	{
		switch (state)
		{
		case State.Default:
			SoundManager.OnEnterLoading();
			showLoading = true;
			showProgress = false;
			showReady = false;
			// Started by name so that the StopCoroutine calls in the other states, which also use
			// the name, can end it.
			StartCoroutine("UpdateLoadingText");
			break;
		case State.Ready:
			showLoading = false;
			showProgress = false;
			showReady = true;
			StopCoroutine("UpdateLoadingText");
			break;
		case State.Hide:
			showLoading = false;
			showProgress = false;
			showReady = false;
			StopCoroutine("UpdateLoadingText");
			break;
		}
	}

	public void OnReadyDone()
	{
		SetState(State.Ready);
	}

	public void OnTouchStart()
	{
		// GameManager is notified only if it is available. The panel hides either way.
		if (MonoSingleton<GameManager>.available)
		{
			MonoSingleton<GameManager>.instance.OnTouchStart();
		}
		SetState(State.Hide);
	}

	IEnumerator UpdateLoadingText()
	{
		const int DotMaxCount = 4;

		string src = GetRandomLoadingText();

		float elapsedTime = 0;
		int dot = 0;

		while (true)
		{
			StringBuilder sb = new StringBuilder(src);
			if (dot > 0)
			{
				sb.Append('.', dot);
			}

			loadingText = sb.ToString();
			// The dot count cycles 0, 1, 2, 3, 0 at each loadingTextUpdateTime tick.
			dot = (dot + 1) % DotMaxCount;

			yield return YieldInstructionCache.WaitForSeconds(loadingTextUpdateTime);

			elapsedTime += loadingTextUpdateTime;
			// After loadingTextChangeTime has built up, a new tip is chosen and the dots restart.
			// Example: update 0.5 and change 3 show each tip for six ticks.
			if (elapsedTime >= loadingTextChangeTime)
			{
				elapsedTime = 0;
				dot = 0;
				src = GetRandomLoadingText();
			}
		}
	}

	string GetRandomLoadingText()
	{
		// Range(int, int) excludes its maximum, so rnd runs from 1 to loadingTextCount, e.g. a
		// count of 5 yields keys numbered 1 to 5.
		int rnd = UnityEngine.Random.Range(0, loadingTextCount) + 1;
		string _key = string.Format(loadingTextFormat, rnd);
		return LocalizedStrings.Instance.GetItem(_key);
	}

	public void UpdateProgress(float to, float duration)
	{
		DeactiveUpdateProgress();
		// A duration of zero shows the value at once with no tween. Any earlier tween has already
		// been killed.
		if (duration == 0)
		{
			DisplayProgressBar(to);
			return;
		}
		updateTweener = DOTween.To(() => to, x => DisplayProgressBar(x), to, duration).SetOptions(true);
	}

	void DeactiveUpdateProgress()
	{
		if (updateTweener != null)
		{
			updateTweener.Kill();
			updateTweener = null;
		}
	}

	public void DisplayProgressBar(string text, float progress)
	{
		showProgress = true;
		progressText = text;
		progressValue = progress;
		lastProgress = progress;
	}

	public void DisplayProgressBar(float progress)
	{
		// Example: progress 0.456 rounds to 46 percent in the label. The text is not clamped,
		// while the slider value is clamped to 0 to 1.
		int percent = Mathf.RoundToInt(progress * 100);
		string text = LocalizedStrings.Instance.Format("Scene_Title_Loading", (object)percent);

		DisplayProgressBar(text, progress);
	}

	public void ClearProgressBar()
	{
		showProgress = false;
		lastProgress = null;
		DeactiveUpdateProgress();
	}

	public void OnResourceDownloading()
	{
		SetState(State.Default);
		StartCoroutine("UpdateDownloadProgress");
	}

	/// <summary>
	/// Waits until the download leaves Standby. Then, each frame, the bar shows the substate
	/// fraction and the text shows the state counts, until the state is Complete. The loop body
	/// runs at least once, and afterwards the bar is cleared.
	/// </summary>
	IEnumerator UpdateDownloadProgress()
	{
		yield return new WaitUntil(() => { return !(TelteRex.MaldivesResources.DownloadProgress.curState == TelteRex.MaldivesResources.State.Standby); });

		var download = TelteRex.MaldivesResources.DownloadProgress;
		do
		{
			double val = download.substateProgressValue;
			double max = download.substateProgressMax;

			float progress = Mathf.Clamp01((float)(val / max));

			string formatId = GetDowndloadSubstateString();

			string message = LocalizedStrings.Instance.Format(formatId, 
				download.stateProgressValue, download.stateProgressMax);

			DisplayProgressBar(message, progress);

			yield return null;
		}
		while (TelteRex.MaldivesResources.DownloadProgress.curState != TelteRex.MaldivesResources.State.Complete);

		ClearProgressBar();
	}

	string GetDowndloadSubstateString()
	{
		// Maps the download substate to a string key. Any other substate throws
		// InvalidOperationException, which ends the coroutine.
		switch (TelteRex.MaldivesResources.DownloadProgress.substate)
		{
		case TelteRex.MaldivesResources.ResourceDownloadProgress.SubState.NetworkDownload:
			return "TC_LOADING_DOWNLOAD";//"다운로드 진행 중";
		case TelteRex.MaldivesResources.ResourceDownloadProgress.SubState.Decompress:
			return "TC_LOADING_DECOMPRESS";//"압축 파일 해제 중";
		case TelteRex.MaldivesResources.ResourceDownloadProgress.SubState.SaveFile:
			return "TC_LOADING_SAVEFILE";//"파일 저장 중";
		default: throw new System.InvalidOperationException();
		}
	}

	public bool Back()
	{
		// Returns false outside the ready state, so the back press is left to the caller. In the
		// ready state it acts like a touch and reports the press as handled.
		if (!showReady)
		{
			return false;
		}

		OnTouchStart();
		return true;
	}
}
