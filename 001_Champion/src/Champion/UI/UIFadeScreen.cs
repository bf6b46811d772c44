/*
 * Full-screen fade overlay that tweens one widget's color between transparent and opaque, and
 * fires one-shot callbacks when each tween ends. FadeOut shows the object and tweens alpha to 1,
 * while FadeIn tweens alpha to 0 and then hides the object. The tweener field is set while a tween
 * runs, and every public method returns early until the finish callback clears it.
 */
using UnityEngine;

namespace Champion.UI
{
	[RequireComponent(typeof(UIWidget))]
	public class UIFadeScreen : MonoBehaviour
	{
		public UIManager.FadeEvent onFadeOut;
		public UIManager.FadeEvent onFadeIn;

		[SerializeField] private UIWidget target;

		[SerializeField] private float duration = 0.25f;

		[SerializeField] private Color color = new Color(0.0f, 0.0f, 0.0f, 1f);


		private TweenColor tweener;


		public bool isPlaying
		{
			get
			{
				return (tweener != null);
			}
		}


		public static UIFadeScreen Create(Transform parent, string prefabName)
		{
			var prefab = ResourceManager.LoadPrefab(prefabName);
			UIFadeScreen fadeScreen = Champion.UI.GameObjectUtils.AttatchObject<UIFadeScreen>(parent, prefab);
			return fadeScreen;
		}


		public void UpdateColor(Color c)
		{
			if (isPlaying)
				return;

			// Alpha at or below float.Epsilon hides the overlay instead of drawing an invisible
			// widget.
			var isVisible = c.a > float.Epsilon;
			gameObject.SetActive(isVisible);
			if (!isVisible)
				return;

			target.color = c;
		}

		public void FadeOut()
		{
			if (isPlaying)
				return;

			gameObject.SetActive(true);
			var toColor = color;
			toColor.a = 1f;
			tweener = TweenColor.Begin(target.gameObject, duration, toColor);
			tweener.SetOnFinished(OnFadeOut);
		}

		public void FadeIn()
		{
			if (isPlaying)
				return;

			var toColor = color;
			toColor.a = 0f;
			tweener = TweenColor.Begin(target.gameObject, duration, toColor);
			tweener.SetOnFinished(OnFadeIn);
		}

		void Awake()
		{
			var panel = GetComponent<UIPanel>();
			if (panel != null)
			{
				// Fixed high depth keeps the overlay drawn over panels with lower depth.
				panel.depth = 9000;
			}

			ResetFade();
		}

		public void ResetFade()
		{
			if (isPlaying)
				return;

			var c = color;
			c.a = 0f;
			target.color = c;

			gameObject.SetActive(false);
		}

		void OnFadeOut()
		{
			tweener = null;
			if (onFadeOut != null)
			{
				onFadeOut();
				// Cleared after firing, so a handler added before a fade runs only once.
				onFadeOut = null;
			}
		}

		void OnFadeIn()
		{
			tweener = null;
			if (onFadeIn != null)
			{
				onFadeIn();
				onFadeIn = null;
			}

			gameObject.SetActive(false);
		}
	}
}
