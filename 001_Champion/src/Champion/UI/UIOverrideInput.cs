/*
 * Exposes one scene button through static members, so any code can show, hide or query it and
 * route its press and release to the onPress and onRelease delegates it assigns. Awake registers
 * this instance as the target and hides it.
 */
using System;
using UnityEngine;

namespace Champion.UI
{
	// 특수 입력 오버라이드에 사용하는 버튼
	public class UIOverrideInput : MonoBehaviour
	{
		public static Action onPress;
		public static Action onRelease;

		private static UIOverrideInput Instance;

		public static bool Active {
			get {
				return Instance != null && Instance.gameObject.activeInHierarchy;
			}
		}

		public static void SetActive (bool active) {
			if (Instance != null) {
				Instance.gameObject.SetActive (active);
			}
		}

		private void Awake () {
			Instance = this;
			gameObject.SetActive (false);
		}

		private void OnDestroy () {
			Instance = null;
		}

		public void OnPress () {
			if (onPress != null) {
				onPress ();	
			}
		}

		public void OnRelease () {
			if (onRelease != null) {
				onRelease ();	
			}
		}
	}
}
