/*
 * Shared tooltip shown next to a target object. Show lazily creates one instance from the common
 * tooltip prefab, reparents it under each new target, fills its labels and positions it. The
 * static instance and panels persist across calls, and OnDestroy clears the instance so the next
 * Show recreates it.
 */
using UnityEngine;

namespace Champion.UI
{
	public class UITooltipCommon : MonoBehaviour
	{
		[SerializeField] private UILabel labelTitle;
		[SerializeField] private UILabel labelDesc;
		[SerializeField] private UIWidget contents;

		static UITooltipCommon instance;
		static UIPanel mPanel;
		static UIPanel mParentPanel;
		private GameObject target;
		private Vector3 offset;

		public static void Show(GameObject target, string title, string desc)
		{
			mParentPanel = NGUITools.FindInParents<UIPanel>(target);

			if (instance == null)
			{
				instance = Champion.UI.GameObjectUtils.AttatchObject<UITooltipCommon>(target.transform, UnityEngine.Resources.Load("prefabs/ui/common/tooltip") as GameObject);
				mPanel = instance.GetComponent<UIPanel>();
				if (instance == null)
				{
					return;
				}
			}
			
			if (mParentPanel != null)
			{
				instance.transform.parent = target.transform;
				// Sitting 300 depth units above the target's panel keeps the tooltip drawn over
				// that panel's widgets.
				mPanel.depth = mParentPanel.depth + 300;
			}

			instance.gameObject.SetActive(true);
			instance.SetTitle(title);
			instance.SetDesc(desc);
			instance.InitPosition(target);
		}

		public static void Hide()
		{
			if (instance != null)
			{
				instance.gameObject.SetActive(false);
			}
		}

		void SetTitle(string title)
		{
			if (labelTitle != null)
			{
				labelTitle.text = title;
			}
		}

		void SetDesc(string desc)
		{
			if (labelDesc != null)
			{
				labelDesc.text = desc;
			}
		}

		void InitPosition(GameObject target)
		{
			this.target = target;
			// Assigning onChange makes any resize of the contents re-run positioning, and it
			// replaces any earlier handler.
			contents.onChange = this.UpdatePosition;
			UpdatePosition();
		}

		void UpdatePosition()
		{
			var collider = target.GetComponent<BoxCollider>();
			if (collider != null)
			{
				// Raises the tooltip by half the collider height, which is the collider's top edge
				// when the collider is centered on the target.
				transform.localPosition = new Vector3(0, collider.size.y * 0.5f);
			}
			else
			{
				transform.localPosition = Vector3.zero;
			}

			contents.transform.position = NGUIMath.GetTooltipPosition(contents);
		}

		void OnDestroy()
		{
			instance = null;
		}
	}
}
