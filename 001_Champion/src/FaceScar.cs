/*
 * Shows bruising on the character's face when heavy DP damage lands while DP is low. On a parts
 * change it collects the skinned meshes, including inactive ones, that have blend shapes starting
 * with the swelling prefix, and compiles the materials of the target costume parts. Apply sets
 * those blend shape weights and a matching decal alpha, then records the weight for replay. Each
 * qualifying hit raises the stored weight by a configured step, clamped to 0–100. Reset returns it
 * to zero, and FullScar shows the maximum without changing the stored weight.
 */
using UnityEngine;

public class FaceScar : CharacterComponent
{
	private static readonly string BlendShapeNamePrefix = "swelling";

	public static readonly float WeightMin = 0f;

	public static readonly float WeightMax = 100f;

	/// <summary>
	/// Read from Constants on first use and cached statically for all instances, so later changes
	/// in Constants are not picked up.
	/// </summary>
	private static float? _ScarHpRate;

	private static float? _ScarDamageRate;

	private System.Collections.Generic.Dictionary<SkinnedMeshRenderer, int[]> bruiseTargets;

	private Material[] bruiseMaterials;

	private float _BruiseWeight;

	public static readonly Evdebex.GameItem.CostumeType TargetPartsType = Evdebex.GameItem.CostumeType.EQUIP_PRESENSE;

	private static float ScarHpRate
	{
		get
		{
			if (!_ScarHpRate.HasValue)
			{
				_ScarHpRate = MonoSingleton<Constants>.instance._scar_hp_rate;
			}
			return _ScarHpRate.Value;
		}
	}

	private static float ScarDamageRate
	{
		get
		{
			if (!_ScarDamageRate.HasValue)
			{
				_ScarDamageRate = MonoSingleton<Constants>.instance._scar_damage_rate;
			}
			return _ScarDamageRate.Value;
		}
	}

	public float bruiseWeight
	{
		get
		{
			return _BruiseWeight;
		}
		private set
		{
			_BruiseWeight = Mathf.Clamp(value, WeightMin, WeightMax);
		}
	}

	public FaceScar(Character c)
		: base(c)
	{
		bruiseWeight = WeightMin;
	}

	public void Scar()
	{
		// Example: a step of 15 applied to a weight of 90 clamps to 100.
		bruiseWeight += MonoSingleton<Constants>.instance._scar_blendShape_rate;
		Apply(bruiseWeight);
	}

	public void FullScar()
	{
		// Leaves bruiseWeight unchanged, so the next Scar continues from the stored value.
		Apply(WeightMax);
	}

	public override void Update()
	{
	}

	public override void OnPartsChanged()
	{
		// Rebuilt from scratch on each call; meshes with no matching blend shapes are left out.
		bruiseTargets = new System.Collections.Generic.Dictionary<SkinnedMeshRenderer, int[]>();
		foreach (SkinnedMeshRenderer skinnedMeshRenderer in target.GetComponentsInChildren<SkinnedMeshRenderer>(true))
		{
			if (skinnedMeshRenderer != null && !bruiseTargets.ContainsKey(skinnedMeshRenderer))
			{
				int[] blendShapeIndices = FindBlendShapeIndices(skinnedMeshRenderer, BlendShapeNamePrefix);
				if (blendShapeIndices != null && blendShapeIndices.Length != 0)
				{
					bruiseTargets.Add(skinnedMeshRenderer, blendShapeIndices);
				}
			}
		}
		bruiseMaterials = PartsMaterial.Compile(target.gameObject, TargetPartsType);
	}

	private void Apply(float weight)
	{
		if (bruiseTargets != null)
		{
			foreach (System.Collections.Generic.KeyValuePair<SkinnedMeshRenderer, int[]> bruiseTarget in bruiseTargets)
			{
				if (bruiseTarget.Key != null && bruiseTarget.Value != null)
				{
					foreach (int index in bruiseTarget.Value)
					{
						bruiseTarget.Key.SetBlendShapeWeight(index, weight);
					}
				}
			}
		}
		if (bruiseMaterials != null)
		{
			// Maps the weight onto a 0–1 decal alpha over the 0–100 range; e.g. a weight of 25
			// gives 0.25.
			float alpha = Mathf.Clamp01(weight / (WeightMax - WeightMin));
			for (int j = 0; j < bruiseMaterials.Length; j++)
			{
				PartsMaterial.ApplyDecalAlpha(bruiseMaterials[j], alpha);
			}
		}
		MonoSingleton<NewReplayManager>.instance.Record(new Champion.NewReplay.NewReplayEventApplyFaceScar(GameTime.totalTime, GameManager.IsPlayer(target), weight));
	}

	public override void Reset()
	{
		bruiseWeight = WeightMin;
		Apply(bruiseWeight);
	}

	public override void OnAttackResult(AttackResult result)
	{
		// Only hits on this character that deal nonzero DP damage count.
		if (!(result.target != target) && result.damageDP != 0f)
		{
			float normalizeDP = target.normalizeDP;
			// Scars only when normalized DP is at or below the HP-rate threshold and the hit's DP
			// damage as a share of max HP reaches the damage rate; e.g. 12 damage against a max HP
			// of 200 gives 0.06.
			if (!(normalizeDP > ScarHpRate))
			{
				float damageRate = result.damageDP * target.inverseMaxHP;
				if (!(damageRate < ScarDamageRate))
				{
					Scar();
				}
			}
		}
	}

	private static int[] FindBlendShapeIndices(SkinnedMeshRenderer smr, string prefixName)
	{
		System.Collections.Generic.List<int> indices = new System.Collections.Generic.List<int>();
		if (smr != null && smr.sharedMesh.blendShapeCount > 0)
		{
			Mesh sharedMesh = smr.sharedMesh;
			for (int i = 0; i < sharedMesh.blendShapeCount; i++)
			{
				string blendShapeName = sharedMesh.GetBlendShapeName(i);
				// The prefix match ignores case under the current culture.
				if (blendShapeName.StartsWith(prefixName, System.StringComparison.CurrentCultureIgnoreCase))
				{
					indices.Add(i);
				}
			}
		}
		// Returns an empty array, not null, when nothing matches.
		return indices.ToArray();
	}
}
