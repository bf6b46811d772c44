/*
 * On entry writes the chosen command into the static GameManager.keyRestrictions; Reset defaults
 * it to Invalid.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Tutorial Extension")]
	[Tooltip("특정키가 눌렸을때만 처리되도록 제한합니다.")]
	public class KeyRestrictions : FsmStateAction
	{
		[RequiredField]
		public CommandID keyRestrictions;

		public override void Reset()
		{
			keyRestrictions = CommandID.Invalid;
		}

		public override void OnEnter()
		{
			GameManager.keyRestrictions = keyRestrictions;
		}
	}
}
