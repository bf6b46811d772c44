/*
 * Shows one active buff or debuff as an icon with a blue or red marker and a slider for the
 * remaining time. Initialization binds a BuffObject, hides the item by scaling it to zero and
 * starts the UpdateRemainTime coroutine, which refreshes the slider periodically.
 * OnResumeForCutscene later brings hidden items back to their original scale. OnEnable restarts
 * the coroutine when the object is enabled again.
 */
using UnityEngine;
using System.Collections;
using Evdebex.Skill;
using TelteRex;

public class UIBuffItem : MonoBehaviour
{
	[SerializeField]
	protected UISprite buffIcon;

	[SerializeField]
	protected UISlider sliderRemainStatus;
	
    [SerializeField]
    protected GameObject redDebuff;

    [SerializeField]
    protected GameObject blueBuff;

    protected BuffObject _baseBuff = null;

	/// <summary>
	/// Captured in Awake; Show(true) restores it, and a zero scale is what isHide treats as hidden.
	/// </summary>
	protected Vector3 originalScale;
	protected UIWidget[] widgets;

	public BuffObject baseBuff
	{
		get { return _baseBuff; }
		protected set { _baseBuff = value; }
	}

	protected bool isHide
	{
		get { return transform.localScale == Vector3.zero; }
	}

	void Awake()
	{
		originalScale = transform.localScale;
		widgets = GetComponentsInChildren<UIWidget>();

		blueBuff.SetActive(false);
		redDebuff.SetActive(false);
	}

	void OnEnable()
	{
		if (isHide)
		{
			return;
		}

		if (baseBuff == null)
		{
			return;
		}

		// A buff with no remaining time does not restart the slider coroutine.
		if (baseBuff.RemainTime == 0)
		{
			return;
		}

		RefreshSpriteAlpha();
		StartCoroutine("UpdateRemainTime");
	}

	private void RefreshSpriteAlpha()
	{
		NGUITools.MarkParentAsChanged(gameObject);

		if (widgets != null && widgets.Length > 0)
		{
			for (int i = 0; i < widgets.Length; ++i)
			{
				UIWidget w = widgets[i];
				float v = w.alpha;
				// Bouncing alpha through 1 and back marks the widget as changed without altering
				// its final alpha.
				w.alpha = 1;
				w.alpha = v;

				w.Invalidate(true);

				w.UpdateVisibility(true, true);
			}
		}
	}

    public void Initialization(BuffObject buffData)
    {
		baseBuff = buffData;
        if (buffData.buffItemData.hasIcon)
        {
            buffIcon.spriteName = buffData.buffItemData.IconName;
        }

		if (this.GetComponent<Animation>() != null && this.GetComponent<Animation>().clip != null)
		{
			// 유물 버프용 애니메이션,
			this.GetComponent<Animation>().clip.SampleAnimation(this.gameObject, 0f);
		}

		// Any type other than Buff gets the red debuff marker.
		if (buffData.buffItemData.BuffType == BuffType.Buff)
		{
			blueBuff.SetActive(true);
			redDebuff.SetActive(false);			
		}
		else
		{
			blueBuff.SetActive(false);
			redDebuff.SetActive(true);
		}

		Show(false);

		RefreshSpriteAlpha();

		StartCoroutine("UpdateRemainTime");
	}

	protected void Show(bool show)
	{
		transform.localScale = show ? originalScale : Vector3.zero;

		if (show)
		{
			RefreshSpriteAlpha();
			ResetToBegin();
		}
	}

	protected void ResetToBegin()
	{
		if (this.GetComponent<Animation>() != null && this.GetComponent<Animation>().clip != null)
		{
			// 유물 버프용 애니메이션,
			this.GetComponent<Animation>().clip.SampleAnimation(this.gameObject, 0f);
			this.GetComponent<Animation>().Stop();
		}
	}
	
	public void OnResumeForCutscene()
	{
		if (isHide)
		{			
			Show(true);
		}
	}

	IEnumerator UpdateRemainTime()
	{
		ResetToBegin();

		float updateTerm = GameTime.RoundTimeToRealTime(0.1f);
		
		for (;;)
		{
			if (baseBuff.Duration == 0f)
			{
				yield return null; // 무한 버프. 몇몇 스킬들이 이 버프임.
			}

			sliderRemainStatus.value = baseBuff.RemainTimeNorm;

			// The slider refreshes every tempUpdateTerm seconds of scaled game time.
			yield return YieldInstructionCache.WaitForSeconds(tempUpdateTerm);
		}
	}

	const float tempUpdateTerm = 0.2f;
	public void Reset()
	{
		// With no buff, OnEnable will not restart the coroutine.
		baseBuff = null;
		ResetToBegin();
	}
}
