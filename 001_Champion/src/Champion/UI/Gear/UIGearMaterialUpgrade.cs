/*
 * Shows a material needed for an upgrade along with the owned and required amounts. The
 * UIGearMaterial child is spawned on the first Set and reused afterwards. The count label picks
 * one of two inspector-set string IDs depending on whether the owned amount covers the cost.
 */
using UnityEngine;
using Evdebex.Xml;
using Evdebex.GameItem;
using Evdebex.StringTable;

namespace Champion.UI.Gear
{
    //Upgrade item 스톡 부품 아이템
	public class UIGearMaterialUpgrade : MonoBehaviour
	{
		//Declarations
		[SerializeField]
		private Transform spawnTarget = null;
		[SerializeField]
		private GameObject spawnPrefab = null;
		[SerializeField]
		private UILabelHelper labelCount = null;
		[SerializeField]
		private string stringIdShortage;
		[SerializeField]
		private string stringIdAvailable;

		//Definitions
		private UIGearMaterial materialItem = null;

		//Methods
		public void Set(GearMaterialData data, int cost, int own)
		{
			if (materialItem == null)
			{
				materialItem = spawnTarget.AttatchObject<UIGearMaterial>(spawnPrefab);
			}

			// When spawning fails, the material is skipped but the count label is still updated.
			if (materialItem != null)
			{
				materialItem.Set(data);
			}

			if (labelCount != null)
			{
                // For example, cost 5 and own 3 picks the shortage string, while own equal to cost
                // picks the available one. Both strings get own first, then cost.
                bool isShort = cost > own;
                string stringId = isShort ? stringIdShortage : stringIdAvailable;
                labelCount.SetTextWithId(stringId, own, cost);
			}
		}
	}
}
