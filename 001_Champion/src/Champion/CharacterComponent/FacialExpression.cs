/*
 * Plays facial animations on child meshes in response to the character's main body animations.
 * When the character's parts change, it collects every child FacialExpressionTarget, gives each an
 * Animation component if it lacks one, and loads all clips found under the resource path onto
 * them. Each time the AnimationHelper reports a main animation starting or looping, a shared table
 * is searched by main animation name; the table is loaded once, on the first lookup, from the
 * facial expression XML container. A chance roll and then a weighted pick between two facial clips
 * decide what plays, at the configured speed multiplied by the main clip's current speed.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Champion.CharacterComponent
{
	[RequireComponent(typeof(Character))]
	public class FacialExpression : MonoBehaviour
	{
		/// <summary>
		/// Resources folder path; every clip under it is added to each target, not only the clips
		/// named in the table.
		/// </summary>
		private static string AssetPath = "Animation/FacialExpression";

		private Character character;

		/// <summary>
		/// Shared by all instances and null until the first lookup loads it. Keys compare ordinally
		/// ignoring case, so main animation names match regardless of letter case.
		/// </summary>
		private static Dictionary<string, FacialExpressionData> dataTable;

		/// <summary>
		/// Animation components of the current facial targets; rebuilt on each parts change and
		/// empty until the first one.
		/// </summary>
		private List<Animation> targets = new List<Animation>();

		private bool skipOnPlaying;

		private static bool loaded
		{
			get
			{
				return dataTable != null;
			}
		}

		private void Awake()
		{
			character = GetComponent<Character>();
			if (character != null)
			{
				// Targets are only collected on a parts change, so expressions play nothing until
				// the character raises that event at least once.
				character.onPartsChange += RefreshTargets;
			}
			AnimationHelper animationHelper = character.GetComponent<AnimationHelper>();
			if (animationHelper != null)
			{
				// Both the start and each loop of a main animation trigger a new roll, so a
				// looping clip can change expression every cycle.
				animationHelper.onStarted += OnPlayAnim;
				animationHelper.onLoop += OnPlayAnim;
			}
		}

		private void OnDestroy()
		{
			if (character != null)
			{
				character.onPartsChange -= RefreshTargets;
			}
			AnimationHelper animationHelper = character.GetComponent<AnimationHelper>();
			if (animationHelper != null)
			{
				animationHelper.onStarted -= OnPlayAnim;
				animationHelper.onLoop -= OnPlayAnim;
			}
		}

		private FacialExpressionData GetData(string mainAnimName)
		{
			if (!loaded)
			{
				LoadTable();
			}
			FacialExpressionData data = null;
			// An unknown name leaves data null, which OnPlayAnim treats as no expression.
			dataTable.TryGetValue(mainAnimName, out data);
			return data;
		}

		private static void LoadTable()
		{
			dataTable = new Dictionary<string, FacialExpressionData>(System.StringComparer.OrdinalIgnoreCase);
			FaceExpressionContainer faceExpressionContainer = FaceExpressionContainer.Load();
			if (faceExpressionContainer != null && faceExpressionContainer.facialExpressions != null && faceExpressionContainer.facialExpressions.Count > 0)
			{
				for (int i = 0; i < faceExpressionContainer.facialExpressions.Count; i++)
				{
					FacialExpressionData facialExpressionData = faceExpressionContainer.facialExpressions[i];
					// Duplicate main animation names keep the first entry in the container's list;
					// later ones are ignored.
					if (!dataTable.ContainsKey(facialExpressionData.mainAnimName))
					{
						dataTable.Add(facialExpressionData.mainAnimName, facialExpressionData);
					}
				}
			}
		}

		private void RefreshTargets()
		{
			targets.Clear();
			FacialExpressionTarget[] facialTargets = GetComponentsInChildren<FacialExpressionTarget>();
			if (facialTargets != null && facialTargets.Length > 0)
			{
				for (int i = 0; i < facialTargets.Length; i++)
				{
					FacialExpressionTarget facialExpressionTarget = facialTargets[i];
					Animation animation = facialExpressionTarget.GetComponent<Animation>();
					if (animation == null)
					{
						animation = facialExpressionTarget.gameObject.AddComponent<Animation>();
					}
					targets.Add(animation);
				}
			}
			LoadAnimations();
		}

		private void LoadAnimations()
		{
			if (targets == null || targets.Count == 0)
			{
				return;
			}
			AnimationClip[] clips = Resources.LoadAll<AnimationClip>(AssetPath);
			for (int i = 0; i < targets.Count; i++)
			{
				Animation animation = targets[i];
				for (int j = 0; j < clips.Length; j++)
				{
					AnimationClip animationClip = clips[j];
					// Clips are added only when no clip of that name exists yet, so repeated
					// refreshes do not add duplicates.
					if (animation.GetClip(animationClip.name) == null)
					{
						animation.AddClip(animationClip, animationClip.name);
					}
				}
			}
		}

		public void Play(string facialAnimName, float facialAnimSpeed = 1f)
		{
			if (targets == null)
			{
				return;
			}
			for (int i = 0; i < targets.Count; i++)
			{
				Animation animation = targets[i];
				// Targets without a clip of this name return null and are skipped, so a name
				// missing on all targets plays nothing.
				AnimationState animationState = animation[facialAnimName];
				if (animationState != null)
				{
					animationState.speed = facialAnimSpeed;
					// Rewinding first restarts the clip from its beginning even if it is already
					// playing; the crossfade then blends it in.
					animation.Rewind(facialAnimName);
					animation.CrossFade(facialAnimName);
				}
			}
		}

		public void OnPartsChanged()
		{
			RefreshTargets();
		}

		public void OnPlayAnim(string mainAnimName)
		{
			FacialExpressionData data = GetData(mainAnimName);
			// A failed roll on playChance skips playback for this start or loop.
			if (data == null || !data.playChance.RandomPercent())
			{
				return;
			}
			// Example: a configured speed of 1.5 with the main clip running at 0.8 gives a facial
			// speed of 1.2.
			float facialSpeed = data.facialAnimSpeed * GetMainAnimSpeed(mainAnimName);
			int randomWeightedIndex = data.facialAnimWeights.GetRandomWeightedIndex();
			// When the weighted pick returns InvalidIndex, nothing plays.
			if (RandomExtensions.InvalidIndex != randomWeightedIndex)
			{
				string facialAnimName = data.facialAnimNames[randomWeightedIndex];
				Play(facialAnimName, facialSpeed);
			}
		}

		private float GetMainAnimSpeed(string mainAnimName)
		{
			// Falls back to 1 when the character has no Animation or no state of that name,
			// leaving the facial speed as configured.
			float result = 1f;
			Animation mainAnimation = character.GetComponent<Animation>();
			if (mainAnimation != null)
			{
				AnimationState animationState = mainAnimation[mainAnimName];
				if (animationState != null)
				{
					result = animationState.speed;
				}
			}
			return result;
		}
	}
}
