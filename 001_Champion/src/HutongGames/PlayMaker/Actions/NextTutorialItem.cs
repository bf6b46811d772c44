/*
 * Advances a tutorial step on entry: a set custom flag ends that out-game custom step; otherwise
 * the intro tutorial moves on unless cheat is set.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Tutorial Extension")]
	[Tooltip("다음 튜토리얼 단계를 진행합니다.")]
	public class NextTutorialItem : FsmStateAction
	{
		public bool outGameCustom01;
		public bool outGameCustom02;
		public bool cheat;
		public override void OnEnter()
		{
			// The flags are checked in order, so outGameCustom01 wins when several are set.
			if (outGameCustom01)
			{
				OutGameTutorialManager.instance.EndCustom01();
			}
			else if (outGameCustom02)
			{
				OutGameTutorialManager.instance.EndCustom02();
			}
			else if (!cheat)
			{
				IntroTutorialManager.instance.Next();
			}
		}
	}
}
