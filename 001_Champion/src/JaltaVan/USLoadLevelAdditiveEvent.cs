/*
 * Adds a scene to those already loaded when the sequencer fires this event, chosen by scene name,
 * by build index, or both. Nothing happens in edit mode unless fireInEditor is set.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace JaltaVan
{
	[USequencerFriendlyName("Load Level Additively")]
	[USequencerEvent("Application/Load Level Additive")]
	[USequencerEventHideDuration]
	public class USLoadLevelAdditiveEvent : USEventBase
	{
		public override void FireEvent()
		{
			// With an empty name and a negative index there is no scene to load.
			if (this.levelName.Length == 0 && this.levelIndex < 0)
			{
				return;
			}
			// An index past the build list aborts the event even when a name is set; with 3 scenes
			// in the build, index 3 returns here.
			if (this.levelIndex >= SceneManager.sceneCountInBuildSettings)
			{
				return;
			}
			if (!Application.isPlaying && !this.fireInEditor)
			{
				return;
			}
			if (this.levelName.Length != 0)
			{
				SceneManager.LoadScene(this.levelName, LoadSceneMode.Additive);
			}
			// When a name and an index are both set, both scenes are loaded, the named one first.
			if (this.levelIndex != -1)
			{
				SceneManager.LoadScene(this.levelIndex, LoadSceneMode.Additive);
			}
		}

		public override void ProcessEvent(float deltaTime)
		{
		}

		public bool fireInEditor;

		public string levelName = string.Empty;

		public int levelIndex = -1;
	}
}
