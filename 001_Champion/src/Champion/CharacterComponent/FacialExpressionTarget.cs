/*
 * Marks a skinned mesh as a facial target and gives it an Animation component when it has none.
 */
using UnityEngine;

namespace Champion.CharacterComponent
{
	[RequireComponent(typeof(SkinnedMeshRenderer))]
	public class FacialExpressionTarget : MonoBehaviour
	{
		private void Awake()
		{
			Animation animation = GetComponent<Animation>();
			if (animation == null)
			{
				base.gameObject.AddComponent<Animation>();
			}
		}
	}
}
