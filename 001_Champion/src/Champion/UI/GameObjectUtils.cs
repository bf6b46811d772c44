/*
 * Makes a child from a prefab, given directly or loaded from Resources by path, under an optional
 * parent. The child takes the parent's layer and a reset local transform. Each AttatchObject
 * overload ends in the GameObject one, and a null prefab gives null. SafeDestroy and SetLayer are
 * null-tolerant helpers.
 */
using UnityEngine;

namespace Champion.UI
{
	/// <summary>
	/// Making a child from a prefab (given, or loaded from Resources by path) under a parent, with
	/// the parent's layer and a local position, rotation and scale of zero, none and one; and safe
	/// destroying.
	/// </summary>
	public class GameObjectUtils
	{
		/// <summary>
		/// Every member is static, and the protected constructor stops outside code from creating
		/// instances.
		/// </summary>
		protected GameObjectUtils()
		{
		}

		public static GameObject AttatchObject(Transform parent, GameObject prefab)
		{
			if (prefab == null)
				return null;
			GameObject child = Object.Instantiate(prefab);
			if (parent != null)
			{
				child.transform.SetParent(parent, false);
				// Only the new root takes the parent's layer; its children keep theirs unless
				// SetLayer is run with includeChildren.
				child.layer = parent.gameObject.layer;
			}
			// The reset comes after parenting, so the child sits at the parent's origin whatever
			// the prefab's own transform held.
			child.transform.localPosition = Vector3.zero;
			child.transform.localRotation = Quaternion.identity;
			child.transform.localScale = Vector3.one;
			return child;
		}

		public static GameObject AttatchObject(Transform parent, string prefabPath)
		{
			return AttatchObject(parent, Resources.Load<GameObject>(prefabPath));
		}

		public static T AttatchObject<T>(Transform parent, GameObject prefab) where T : Component
		{
			GameObject child = AttatchObject(parent, prefab);
			// Null means either that no object was made or that the object has no T component.
			return child != null ? child.GetComponent<T>() : null;
		}

		public static T AttatchObject<T>(Transform parent, string prefabPath) where T : Component
		{
			return AttatchObject<T>(parent, Resources.Load<GameObject>(prefabPath));
		}

		public static T AttatchObject<T>(Transform parent, T prefab) where T : Component
		{
			return prefab != null ? AttatchObject<T>(parent, prefab.gameObject) : null;
		}

		public static GameObject InstanceObject(GameObject prefab)
		{
			return prefab != null ? Object.Instantiate(prefab) : null;
		}

		public static void SafeDestroy(Object target)
		{
			if (target != null)
				Object.Destroy(target);
		}

		public static void SetLayer(GameObject target, int layer, bool includeChildren)
		{
			if (target == null)
				return;
			target.layer = layer;
			// Recurses depth-first, so every descendant gets the layer.
			if (includeChildren)
				foreach (Transform child in target.transform)
					SetLayer(child.gameObject, layer, true);
		}
	}
}
