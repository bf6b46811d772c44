using System.Globalization;
using UnityEngine;
using Evdebex;
using Champion;
using Evdebex.Xml;

/// <summary>
/// Cutscene overlay that shows timed captions and lets the player skip.
/// </summary>
public class UICutscenePanel : UIPanelActivity
{
	[SerializeField]
	private Champion.UIDialog Dialog;

	/// <summary>
	/// 컷신연출에서 유니티에서 셋팅된 대사를 나오게 하는 함수입니다.
	/// 파라미터 Param은 스트링 아이디,유지시간 S로 입력됩니다. 예 "String_1,2.0"
	/// </summary>
	public void ShowCaption(string param)
	{
		// Expected format "stringId,seconds"; the seconds part is optional.
		var paramSplitter = param.Split(new char[] { ',' });

		if (Dialog != null)
		{
			var caption = string.Empty;
			if(paramSplitter.Length >= 1)
			{
				caption = Evdebex.StringTable.StringTable.Instance.GetItem(paramSplitter[0]);
			}

			if(paramSplitter.Length >= 2)
			{
				// The seconds text is read with the invariant culture; the default stays when the text
				// does not parse.
				var stayTime = 2.2f; // Default
				float parsedTime;
				if (float.TryParse(paramSplitter[1], NumberStyles.Float, CultureInfo.InvariantCulture, out parsedTime))
					stayTime = parsedTime;

				Dialog.Show(caption, stayTime);
			}
			else
			{
				Dialog.Show(caption);
			}
		}
	}

	/// <summary>
	/// 컷신연출중 Skip 버튼을 눌는 경우 Skip 이벤트를 실행시킨다.
	/// </summary>
	public void Skip()
    {
		// Skip acts only in cutscene mode; elsewhere it does nothing.
		if (MonoSingleton<GameManager>.instance.curGameMode.ModeId == GameType.CutsceneMode)
		{
			if (Dialog != null)
			{
				Dialog.Hide();
			}

			(MonoSingleton<GameManager>.instance.curGameMode as CutsceneMode).Skip();
		}
	}

	/// <summary>
	/// Back always reports the input as handled, even when the skip did not apply.
	/// </summary>
	public bool Back()
	{
		Skip();
		return true;
	}

	public override void OnEnter()
	{
		// A caption left from an earlier cutscene is hidden each time the panel opens.
		base.OnEnter();

		if ( Dialog != null )
		{
			Dialog.Hide();
		}
	}
}
