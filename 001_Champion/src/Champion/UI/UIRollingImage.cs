/*
 * Horizontal carousel that lays localized textures side by side under grid and slides this
 * transform to show one at a time. Create builds the items once, then Play starts a cycle.
 * WaitNextAnimation waits delayTime, Counting picks the next index in a back-and-forth order,
 * DoRolling tweens to that item, and the tween's completion calls Play again. Rolling needs at
 * least two items and an active object. Disabling destroys the items and resets position and
 * counters, so a later Create can rebuild.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace Champion.UI
{
	public class UIRollingImage : MonoBehaviour
	{
		private int currentID = 0;
		[SerializeField] private float delayTime;
		[SerializeField] private float moveDuration;
		[SerializeField] private GameObject grid;
		[SerializeField] private UIPanel panel;
		private Coroutine coroutine;
		private Tweener playingTween;
		private int addValue = 1;
		private Vector3 targetPos = Vector3.zero;
		private Vector3 currentPos = Vector3.zero;
		private List<GameObject> rollingList = new List<GameObject>();
		private bool rollingEnable { get { return rollingList != null && rollingList.Count >= 2; } }
		/// <summary>
		/// True only while no items exist, so Create runs once until OnDisable clears the list.
		/// </summary>
		private bool enable { get { return rollingList != null && rollingList.Count == 0; } }
		public void Create(List<string> list, bool isShuffle)
		{
			if (!enable)
			{
				return;
			}

			if (isShuffle)
			{
				// Shuffles the caller's list in place.
				Shuffle(list);
			}
			
			foreach (var item in list)
			{
				CreateRollingListItem(item);
			}
			Play();
		}

		private void CreateRollingListItem(string textureName)
		{
			if (string.IsNullOrEmpty(textureName))
			{
				return;
			}
			var prefab = ResourceManager.LoadPrefab(MonoSingleton<Constants>.instance.GetPrefabPath(eUISourceType.LISTITEM, "RollUpListItem"));
			if (prefab == null)
			{
				return;
			}

			var go = Champion.UI.GameObjectUtils.AttatchObject(grid.transform, prefab);
			if (go == null)
			{
				return;
			}
			var isSuccess = SetTexture(textureName, go);
			if (!isSuccess)
			{
				DestroyImmediate(go);
				return;
			}
			Reposition(go);
			this.rollingList.Add(go);
		}

		private bool SetTexture(string textureName, GameObject obj)
		{
			var texture = obj.GetComponent<UILocalizeTexture>();
			if (texture == null)
			{
				return false;
			}
			if (rollingList.Contains(obj) == false)
			{
				texture.Set(textureName);
			}
			
			return true;
		}

		private bool Reposition(GameObject obj)
		{
			var uiTexture = obj.GetComponent<UITexture>();
			if (uiTexture == null || grid == null)
			{
				return false;
			}
			// The new object is already a child of grid, so childCount - 1 is its slot; with width
			// 100, the third child lands at x = 200.
			var oneWidth = uiTexture.width * (grid.transform.childCount - 1);
			obj.transform.localPosition = new Vector3(oneWidth, 0, 0);
			return true;
		}

		private void Reset()
		{
			currentID = 0;
			addValue = 1;
			currentPos = targetPos = Vector3.zero;
			// Pauses any DOTween tween on this transform before snapping it back to zero.
			transform.DOPause();
			transform.localPosition = Vector3.zero;
			if (coroutine != null)
			{
				StopCoroutine(coroutine);
				coroutine = null;
			}
		}

		void OnDisable()
		{
			for (int i = 0; i < grid.transform.childCount; i++)
			{
				var child = grid.transform.GetChild(i);
				GameObject.Destroy(child.gameObject);
			}
			rollingList.Clear();
			Reset();
		}

		void OnEnable()
		{
			Play();
			if (panel != null)
			{
				panel.Refresh();
			}
		}

		void DoRolling(int nextID, Vector3 curPos)
		{
			if (!rollingEnable)
			{
				return;
			}
			var nextPos = rollingList[nextID].transform.localPosition;
			// Both positions have y and z at zero, and scaling by Vector3.left negates x and
			// zeroes the rest. Example: an item at x 200 with the current position at -100 gives a
			// max of 200, so the target x is -200.
			targetPos = Vector3.Max(curPos, nextPos);
			targetPos = Vector3.Scale(targetPos, Vector3.left);

			if (transform.localPosition.x != targetPos.x)
			{
				// Kills a still-running tween so two tweens never drive the transform at once.
				if (playingTween != null && playingTween.IsPlaying())
				{
					playingTween.Kill();
				}
				playingTween = transform.DOLocalMoveX(targetPos.x, moveDuration);
				playingTween.OnComplete(OnAnimationCompelte);
			}
		}

		private void OnAnimationCompelte()
		{
			playingTween = null;
			Play();
		}

		private void Play()
		{
			if (rollingEnable && NGUITools.GetActive(this))
			{
				coroutine = StartCoroutine(WaitNextAnimation());
			}
		}

		IEnumerator WaitNextAnimation()
		{
			yield return YieldInstructionCache.WaitForSeconds(delayTime);
			currentPos = targetPos;
			DoRolling(Counting(), currentPos);
		}

		private void Shuffle(List<string> list)
		{
			if (list == null || list.Count <= 1)
			{
				return;
			}

			// Swaps each slot with a random slot at or after it, which gives a uniform
			// permutation.
			for(int i = 0; i < list.Count; i++)
			{
				var _tmp = list[i];
				var randomIndex = UnityEngine.Random.Range(i, list.Count);
				list[i] = list[randomIndex];
				list[randomIndex] = _tmp;
			}
		}

		private int Counting()
		{
			if (!rollingEnable)
			{
				return 0;
			}

			// Bounces between the ends; with three items, the indices go 1, 2, 1, 0, 1, 2 and so
			// on.
			if (currentID >= rollingList.Count - 1)
			{
				addValue = -1;
			}
			else if (currentID <= 0)
			{
				addValue = 1;
			}

			currentID += addValue;

			return currentID;
		}
	}
}
