/*
 * Binds a sequencer's timeline containers to tagged scene objects, and saves and restores object
 * state around a sequence. Containers are found by the name "Timelines for " plus an object name.
 * Four static dictionaries, keyed by object, hold the active flags, enabled flags, parents and
 * culling masks. A backup keeps only the first value it sees for a key. A restore writes that
 * value back and drops the entry. Backups must therefore come before a sequence changes an object.
 * Reset discards every saved value without applying it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace JaltaVan
{
	public static class USSequencerUtils
	{
		/// <summary>
		/// Objects keep their current state; the saved values are simply forgotten.
		/// </summary>
		public static void Reset()
		{
			USSequencerUtils.ActiveStates.Clear();
			USSequencerUtils.AttachStates.Clear();
			USSequencerUtils.ComponentStates.Clear();
			USSequencerUtils.CameraStates.Clear();
		}

		public static void SetAffectedObject(USSequencer sequence, string name, Transform tm)
		{
			// For the name "Enemy", a container called "Timelines for Enemy" matches. Every
			// matching container gets the transform, not only the first.
			string timelineName = string.Format("Timelines for {0}", name);
			foreach (USTimelineContainer container in sequence.TimelineContainers)
			{
				if (container.name == timelineName)
				{
					container.AffectedObject = tm;
				}
			}
		}

		/// <summary>
		/// Returns the first container whose name matches, or null when none does.
		/// </summary>
		public static USTimelineContainer FindByAffectedObjectName(USSequencer sequence, string name)
		{
			string timelineName = string.Format("Timelines for {0}", name);
			foreach (USTimelineContainer container in sequence.TimelineContainers)
			{
				if (container.name == timelineName)
				{
					return container;
				}
			}
			return null;
		}

		public static void SearchObjectsFromScene(USSequencer sequence)
		{
			GameObject player = GameObject.FindGameObjectWithTag("Player");
			GameObject enemy = GameObject.FindGameObjectWithTag("Enemy");
			GameObject mainCamera = GameObject.FindGameObjectWithTag("MainCamera");
			// Null when there is no main camera or it has no parent.
			Transform cameraParent = (!(mainCamera != null)) ? null : mainCamera.transform.parent;
			if (player != null)
			{
				USSequencerUtils.SetAffectedObject(sequence, "Player", player.transform);
			}
			if (enemy != null)
			{
				USSequencerUtils.SetAffectedObject(sequence, "Enemy", enemy.transform);
			}
			if (mainCamera != null)
			{
				USSequencerUtils.SetAffectedObject(sequence, "Main Camera", mainCamera.transform);
			}
			if (cameraParent != null)
			{
				// The camera's parent is bound to both container names, so a sequence may use
				// either.
				USSequencerUtils.SetAffectedObject(sequence, "Camera_Top", cameraParent);
				USSequencerUtils.SetAffectedObject(sequence, "Cameras", cameraParent);
			}
		}

		public static void BackupActiveState(GameObject go)
		{
			if (go == null)
			{
				return;
			}
			// The first backup wins, so a later call after the sequence has changed the object
			// cannot overwrite the original value.
			if (USSequencerUtils.ActiveStates.ContainsKey(go))
			{
				return;
			}
			USSequencerUtils.ActiveStates[go] = go.activeSelf;
		}

		public static void BackupActiveState(Behaviour component)
		{
			if (component == null)
			{
				return;
			}
			if (USSequencerUtils.ComponentStates.ContainsKey(component))
			{
				return;
			}
			USSequencerUtils.ComponentStates[component] = component.enabled;
		}

		public static void RestoreActiveState(GameObject go)
		{
			if (go == null)
			{
				return;
			}
			if (!USSequencerUtils.ActiveStates.ContainsKey(go))
			{
				return;
			}
			// Removing the entry makes a second restore do nothing and lets a later backup record
			// a fresh value.
			go.SetActive(USSequencerUtils.ActiveStates[go]);
			USSequencerUtils.ActiveStates.Remove(go);
		}

		public static void RestoreActiveState(Behaviour component)
		{
			if (component == null)
			{
				return;
			}
			if (!USSequencerUtils.ComponentStates.ContainsKey(component))
			{
				return;
			}
			component.enabled = USSequencerUtils.ComponentStates[component];
			USSequencerUtils.ComponentStates.Remove(component);
		}

		public static void BackupAttachState(Transform tm)
		{
			if (tm == null)
			{
				return;
			}
			if (USSequencerUtils.AttachStates.ContainsKey(tm))
			{
				return;
			}
			// A root object stores a null parent, so restoring detaches it back to the root.
			USSequencerUtils.AttachStates[tm] = tm.parent;
		}

		public static void RestoreAttachState(Transform tm)
		{
			if (tm == null)
			{
				return;
			}
			Transform parent = null;
			// TryGetValue tells a missing entry apart from a stored null parent.
			if (!USSequencerUtils.AttachStates.TryGetValue(tm, out parent))
			{
				return;
			}
			// Passing true keeps the world position, rotation and scale when the object is
			// reparented.
			tm.SetParent(parent, true);
			USSequencerUtils.AttachStates.Remove(tm);
		}

		public static void BackupCameraState(Camera camera)
		{
			if (camera == null)
			{
				return;
			}
			if (USSequencerUtils.CameraStates.ContainsKey(camera))
			{
				return;
			}
			USSequencerUtils.CameraStates[camera] = camera.cullingMask;
		}

		public static void RestoreCameraState(Camera camera)
		{
			if (camera == null)
			{
				return;
			}
			if (!USSequencerUtils.CameraStates.ContainsKey(camera))
			{
				return;
			}
			camera.cullingMask = USSequencerUtils.CameraStates[camera];
			USSequencerUtils.CameraStates.Remove(camera);
		}

		public static void RestoreCameraState()
		{
			// Writes back every saved culling mask; clearing after the loop avoids changing the
			// dictionary while enumerating it.
			foreach (KeyValuePair<Camera, int> keyValuePair in USSequencerUtils.CameraStates)
			{
				Camera key = keyValuePair.Key;
				key.cullingMask = keyValuePair.Value;
			}
			USSequencerUtils.CameraStates.Clear();
		}

		/// <summary>
		/// These are static, so all sequences share them, and Reset from any caller clears every
		/// backup.
		/// </summary>
		private static Dictionary<GameObject, bool> ActiveStates = new Dictionary<GameObject, bool>();

		private static Dictionary<Transform, Transform> AttachStates = new Dictionary<Transform, Transform>();

		private static Dictionary<Behaviour, bool> ComponentStates = new Dictionary<Behaviour, bool>();

		private static Dictionary<Camera, int> CameraStates = new Dictionary<Camera, int>();
	}
}
