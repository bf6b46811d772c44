/*
 * Sequencer event that instantiates a prefab when fired, at the spawn transform's position and
 * rotation, or at the world origin with no rotation.
 */
using UnityEngine;

namespace JaltaVan
{
	[USequencerFriendlyName("Spawn Prefab")]
	[USequencerEvent("Spawn/Spawn Prefab")]
	[USequencerEventHideDuration]
	public class USSpawnPrefabEvent : USEventBase
	{
		public GameObject spawnPrefab;
		public Transform spawnTransform;
		
		
		public USSpawnPrefabEvent()
			: base()
		{}
		
		public override void FireEvent()
		{
			// Without a prefab nothing is spawned.
			if( !spawnPrefab )
				return;
				
			if( spawnTransform )
			{
				Object.Instantiate(spawnPrefab, spawnTransform.position, spawnTransform.rotation);
			}
			else
			{
				Object.Instantiate(spawnPrefab, Vector3.zero, Quaternion.identity);
			}
		}
		
		public override void ProcessEvent( float deltaTime )
		{}
	}
}
