/*
 * Replaces the loaded scenes with another when the sequencer fires this event, chosen by name or
 * build index. The checks match the additive variant: something to load, an index inside the build
 * list, and play mode unless fireInEditor.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace JaltaVan
{
	[USequencerFriendlyName("Load Level")]
	[USequencerEvent("Application/Load Level")]
	[USequencerEventHideDuration]
	public class USLoadLevelEvent : USEventBase
	{
		public override void FireEvent()
		{
			if (this.levelName.Length == 0 && this.levelIndex < 0)
			{
				return;
			}
			// With 2 scenes in the build, any index of 2 or more returns even if a name is given.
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
				SceneManager.LoadScene(this.levelName);
			}
			// With both name and index set, both loads are requested, name first.
			if (this.levelIndex != -1)
			{
				SceneManager.LoadScene(this.levelIndex);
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
