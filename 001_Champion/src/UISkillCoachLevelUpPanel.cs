/*
 * Hands a value from the intent to NPCs once a scene change finishes. HandleContext stores VALUE,
 * OnEnter subscribes to the scene-change end event, and the handler passes the value to every NPC
 * that has CallSkillCoachLevelUpPopup, then unsubscribes.
 */
using Champion.SceneManagement;
using UnityEngine;
using System.Collections.Generic;
using Evdebex.Xml;
using Evdebex;

public class UISkillCoachLevelUpPanel : UIPanelActivity
{
	private int _value;
	
	public override void OnEnter()
	{
		MonoSingleton<GameManager>.instance.onSceneChangeEnd += OnSceneChangeEnd;
	}

	private void OnSceneChangeEnd(GameSceneData data)
	{
		List<GameObject> npcs = MonoSingleton<GameManager>.instance.sceneManager.GetTargetObjects(TargetTag.NPC);
		if (npcs != null)
		{
			CallSkillCoachLevelUpPopup component = null;
			foreach (GameObject npc in npcs)
			{
				component = npc.GetComponent<CallSkillCoachLevelUpPopup>();
				if (component != null)
				{
					component.SetPopupData(_value);
				}
			}
		}

		// Unsubscribing makes the handler run only once per OnEnter.
		MonoSingleton<GameManager>.instance.onSceneChangeEnd -= OnSceneChangeEnd;
	}

	public override void HandleContext(Intent it)
	{
		 _value = (int)it["VALUE"];
	}
}
