using UnityEngine;

/// <summary>
/// 스킨 고르기 스크롤뷰 내 UI 항목.
/// 
/// 선택시 라디오 버튼 ON
/// 선택된 항목이 변경되면 라디오 버튼 OFF
/// </summary>
public class UIPhotoeditSkinColorSelect : MonoBehaviour
{
	[SerializeField]
	private GameObject spriteSelect;

	[SerializeField]
	private UIPhotoeditPanel photoEditPanel;

	[SerializeField]
	private string skinColorName;

	private bool isSelected
	{
		get
		{
			return spriteSelect.activeSelf;
		}
		set
		{
			spriteSelect.SetActive(value);
		}
	}

	public void OnSelect()
	{
		isSelected = true;
		photoEditPanel.OnSelectSkinColor(skinColorName);
	}

	/// <summary>
	/// Message from UIPhotoeditPanel.OnFaceChange; element 1 is the skin colour name, so only the
	/// matching item stays marked.
	/// </summary>
	public void FaceChange(string[] param)
	{
		if(param[1] == skinColorName)
		{
			isSelected = true;
		}
		else
		{
			isSelected = false;
		}
	}
}
