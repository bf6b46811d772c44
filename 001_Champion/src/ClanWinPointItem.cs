using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 클랜 승점 아이템.
/// </summary>
public class ClanWinPointItem : MonoBehaviour {

	#region Inspector Class
	[System.Serializable]
	public class ClanWinPointAnimationItem
	{
		public GameObject parentObject;		// Transform을 수정하기 위해
		public GameObject animationObject;	// 애니매이션 오브젝트
		/// <summary>
		/// Only the front shows a different win point per type; the back looks the same, so each
		/// item keeps a single back sprite.
		/// </summary>
		public UISprite backWinPointSprite;		// 앞면에는 승점이 달라지는데 뒷면에는 같으니 공유
		public Animation animation;		// 앞 뒤 플립 애니매이션 
		public GameObject[] partilceObjects;		// 파티클 오브젝트
	}
	#endregion

	#region Variable
	[SerializeField]
	private ClanWinPointAnimationItem[] clanWinPointAnimationItems;

	// 선택된 아이템
	private ClanWinPointAnimationItem selectedAnimationItem;
	#endregion

	#region Property
	/// <summary>
	/// 애니매이션 재생이 끝났는지 여부.
	/// </summary>
	/// <value><c>true</c> if the animation has ended; otherwise, <c>false</c>.</value>
	public bool isAnimationEnd {get; private set;}

	/// <summary>
	/// 현재 애니매이션 길이.
	/// </summary>
	public float animationLength
	{
		get 
		{
			if (selectedAnimationItem == null)
			{
				// 선택된 아이템이 없습니다.
				return 0.0f;
			}

			// Assumes the selected item's Animation has a clip assigned.
			return selectedAnimationItem.animation.clip.length;
		}
	}
	#endregion

	#region Unity Method
	private void Awake()
	{
		Reset();
	}
	#endregion

	#region Public Method
	/// <summary>
	/// 승점 애니매이션을 선택합니다.
	/// </summary>
	/// <returns><c>true</c>, if clan win point animation was selected, <c>false</c> otherwise.</returns>
	/// <param name="type">Type.</param>
	public bool SelectClanWinPointAnimation(ClanWinPointAnimationType type)
	{
		if (clanWinPointAnimationItems == null)
		{
			return false;
		}

		// The enum value is used as an array index, so the inspector order of items must match
		// ClanWinPointAnimationType. Values past the end are rejected and leave the previous
		// selection in place.
		if ((int)type < clanWinPointAnimationItems.Length)
		{
			// 선택
			selectedAnimationItem = clanWinPointAnimationItems[(int)type];
			return true;
		}

		return false;
	}

	/// <summary>
	/// 승점을 보여줍니다. (앞장만)
	/// </summary>
	/// <param name="show">If set to <c>true</c> show.</param>
	/// <param name="isShowParticle">If set to <c>true</c> is show particle.</param>
	public void ShowFrontClanWinPoint(bool show, bool isPlayAnimation = true, bool isShowParticle = true)
	{
		if (selectedAnimationItem == null)
		{
			return;
		}

		// The object is activated before OnApplyAnimation runs, because that method does nothing
		// while the object is inactive.
		selectedAnimationItem.animationObject.SetActive(show);

		if (show)
		{
			OnApplyAnimation( isPlayAnimation );
			OnApplyParticle(isShowParticle);

			// 코루틴 동작
			StartCoroutine("OnCheckAnimationEnd");
		}
		else
		{
			// Hiding clears the end flag so the next show can start and track the animation again.
			isAnimationEnd = false;
		}
	}

	/// <summary>
	/// 승점을 보여줍니다. (뒷면)
	/// </summary>
	/// <param name="show">If set to <c>true</c> show.</param>
	public void ShowBackClanWinPoint(bool show)
	{
		if (selectedAnimationItem == null)
		{
			return;
		}

		selectedAnimationItem.backWinPointSprite.cachedGameObject.SetActive(show);
	}

	/// <summary>
	/// 런칭 애니메이션 종료 확인
	/// </summary>
	/// <returns></returns>
	private IEnumerator OnCheckAnimationEnd()
	{
		// Once the flag is set, later shows neither restart tracking nor replay the animation
		// until Reset or a hide clears it.
		if (selectedAnimationItem == null || isAnimationEnd)
		{
			yield break;
		}

		// 프레임이 넘어간 후 애니메이션이 재생 중인지 확인한다.
		yield return YieldInstructionCache.WaitForEndOfFrame;

		// Waiting to the end of the frame first lets Play take effect, so isPlaying is not read as
		// false before playback starts.
		while (selectedAnimationItem != null && selectedAnimationItem.animation.isPlaying)
		{
			yield return null;
		}

		isAnimationEnd = true;
	}

	/// <summary>
	/// 애니메이션의 정지/재생 여부 조정
	/// </summary>
	/// <param name="isPlayAnimation"></param>
	private void OnApplyAnimation(bool isPlayAnimation)
	{
		// A finished animation is never replayed, and Stop is also skipped in that case.
		if (isAnimationEnd || selectedAnimationItem == null || selectedAnimationItem.animationObject.activeSelf == false)
		{
			return;
		}
		
		if (isPlayAnimation)
		{
			selectedAnimationItem.animation.Play();
		}
		else
		{
			selectedAnimationItem.animation.Stop();
		}
	}

	/// <summary>
	/// 파티클 활성화 비활성화.
	/// </summary>
	/// <param name="isShow"></param>
	private void OnApplyParticle(bool isShow)
	{
		if (selectedAnimationItem == null || selectedAnimationItem.partilceObjects == null || selectedAnimationItem.partilceObjects.Length <= 0)
		{
			return;
		}

		for (int i = 0; i < selectedAnimationItem.partilceObjects.Length; i++)
		{
			selectedAnimationItem.partilceObjects[i].gameObject.SetActive(isShow);
		}

		if (isShow)
		{
			// Particle systems are looked up under animationObject, not under partilceObjects, so
			// both need to sit in the same hierarchy.
			ParticleSystem[] particleSystems = selectedAnimationItem.animationObject.GetComponentsInChildren<ParticleSystem>();
			if (particleSystems != null)
			{
				for (int i = 0; i < particleSystems.Length; i++)
				{
					if (isShow)
					{
						particleSystems[i].Play();
					}
					else
					{
						particleSystems[i].Stop();
					}
				}
			}
		}
	}

	/// <summary>
	/// 초기화
	/// </summary>
	public void Reset()
	{
		// Stops and hides every item and clears the selection; Awake calls this so all badges
		// start hidden.
		selectedAnimationItem = null;

		if (clanWinPointAnimationItems != null)
		{
			for (int i = 0; i < clanWinPointAnimationItems.Length; i++)
			{
				// Every item must have its animation and objects assigned, otherwise this loop
				// throws.
				clanWinPointAnimationItems[i].animation.Stop();
				clanWinPointAnimationItems[i].animationObject.SetActive(false);
				clanWinPointAnimationItems[i].backWinPointSprite.cachedGameObject.SetActive(false);
			}
		}

		isAnimationEnd = false;
	}

	/// <summary>
	/// 배경 스프라이트를 변경합니다.
	/// </summary>
	/// <returns><c>true</c>, if background sprite was changed, <c>false</c> otherwise.</returns>
	/// <param name="type">Type.</param>
	public bool ChangeBackSprite(BackWinPointSpriteType type)
	{
		if (selectedAnimationItem == null)
		{
			return false;
		}

		switch (type)
		{
		case  BackWinPointSpriteType.OPAQUE_GRAY:
			selectedAnimationItem.backWinPointSprite.spriteName = "TCH_ClanGUI_img_ClanPoint005";
			return true;

		case BackWinPointSpriteType.TRANSLUCENT_WHITE:
			selectedAnimationItem.backWinPointSprite.spriteName = "TCH_ClanGUI_img_ClanPoint004";
			return true;

		case BackWinPointSpriteType.TRANSLUCENT_WHITE_OUTLINE:
			selectedAnimationItem.backWinPointSprite.spriteName = "TCH_ClanGUI_img_ClanPoint006";
			return true;
		}

		return false;
	}

	public void SetScale(float scale = 1.0f)
	{
		if (selectedAnimationItem == null)
		{
			return;
		}

		// Scales parentObject rather than animationObject, so the animation's own transform keys
		// are not overwritten.
		selectedAnimationItem.parentObject.transform.localScale = new Vector3(scale, scale, scale);
	}

	/// <summary>
	/// 최상위 패널에 속해있다면 다음 뎁스를 계산하여 전부 UIWidget의 뎁스를 변경한다.
	/// </summary>
	public bool CalculateNextDepth()
	{
		// 선택된 아이템이 없으면 종료
		if (selectedAnimationItem == null)
		{
			return false;
		}

		UIPanel ownerPanel = NGUITools.FindInParents<UIPanel>(this.gameObject);
		if (ownerPanel != null)
		{
			// Widgets are numbered upward from the panel's next free depth in hierarchy order,
			// putting the badge above everything else in that panel. Starting at 12, three widgets
			// become 12, 13 and 14.
			int currentDepth = NGUITools.CalculateNextDepth(ownerPanel.cachedGameObject);
			if(selectedAnimationItem != null)
			{
				UIWidget[] widgets = selectedAnimationItem.parentObject.GetComponentsInChildren<UIWidget>();
				if (widgets != null)
				{
					for (int i = 0; i < widgets.Length; i++)
					{
						widgets[i].depth = currentDepth++;
					}
				}

				// Returns false even when depths were changed.
				return false;
			}
		}

		return false;
	}
	#endregion
}
