/*
 * Shows one shared text tooltip that fades in on a target object and fades out on request. The
 * first call loads the tooltip prefab under the target and caches it and its panel in static
 * fields. Later calls reuse it; when a parent panel was found, they reparent it under the new
 * target and draw it ten depths above that panel. Disabling the tooltip destroys it, and OnDestroy
 * clears the statics so the next call creates a new one.
 */
using UnityEngine;

public class UILabelTooltip : MonoBehaviour
{
	[SerializeField]
	protected UILabel label;

	private static UILabelTooltip _instance;

	private static float _duration = 1f;

	private static UIPanel _panelCache;

	private static UIPanel parentPanel;

	public static void OnTooltipStart(GameObject Target, string desc, float duration = 1f)
	{
		if (string.IsNullOrEmpty(desc))
		{
			desc = string.Empty;
		}
		if (_instance == null)
		{
			// The parent panel is looked up only on creation, so later targets still use the first
			// panel's depth.
			parentPanel = NGUITools.FindInParents<UIPanel>(Target);
			_instance = GameObjectUtils.AttatchObject<UILabelTooltip>(Target.transform, Resources.Load("Prefabs/UI/UIItems/UILabelToolTip") as GameObject);
			_panelCache = _instance.GetComponent<UIPanel>();
		}
		if (_instance != null)
		{
			AdjustPosition();
			_duration = duration;
			// Alpha is first set straight to zero, so each call fades in from transparent over the
			// given duration.
			TweenAlpha.Begin(_instance.gameObject, 0f, 0f);
			if (parentPanel != null)
			{
				_instance.transform.parent = Target.transform;
				_panelCache.depth = parentPanel.depth + 10;
			}
			_instance.transform.localPosition = Vector3.zero;
			_instance.label.text = desc;
			TweenAlpha.Begin(_instance.gameObject, duration, 1f);
		}
	}

	public static void AdjustPosition()
	{
		Rect pixelRect = UICamera.mainCamera.pixelRect;
		// Corner 0 is the bottom-left and corner 2 the top-right, converted to screen pixels.
		Vector3 bottomLeft = UICamera.mainCamera.WorldToScreenPoint(_instance.label.worldCorners[0]);
		Vector3 topRight = UICamera.mainCamera.WorldToScreenPoint(_instance.label.worldCorners[2]);
		// A label that spills past the left or bottom edge is pinned 20 pixels from the left. One
		// that spills past the right or top edge is pinned 20 pixels from the right. Both keep the
		// label's bottom height.
		if (pixelRect.position.x > bottomLeft.x || pixelRect.position.y > bottomLeft.y)
		{
			_instance.label.pivot = UIWidget.Pivot.BottomLeft;
			_instance.label.transform.position = UICamera.mainCamera.ScreenToWorldPoint(new Vector3(20f, bottomLeft.y, bottomLeft.z));
		}
		if (pixelRect.size.x < topRight.x || pixelRect.size.y < topRight.y)
		{
			_instance.label.pivot = UIWidget.Pivot.BottomRight;
			_instance.label.transform.position = UICamera.mainCamera.ScreenToWorldPoint(new Vector3(pixelRect.size.x - 20f, bottomLeft.y, bottomLeft.z));
		}
	}

	public static void OnToolTipEnd()
	{
		// Fades out over the duration given to the last start call.
		TweenAlpha.Begin(_instance.gameObject, _duration, 0f);
	}

	public void OnDestroy()
	{
		_instance = null;
		_panelCache = null;
	}

	private void OnDisable()
	{
		Object.Destroy(base.gameObject);
	}
}
