/*
 * Shortens an NGUI label's text to fit its width by cutting characters and appending an ellipsis,
 * either on demand or on every label render when autoEllipsis is set.
 */
using UnityEngine;
using Evdebex;
using Evdebex.StringTable;

public class UILabelEllipsis : MonoBehaviour
{
	[SerializeField] private UILabel targetLabel;
	[SerializeField] private bool autoEllipsis;
	[SerializeField] private string formatKey = string.Empty;

	public void Ellipsis()
	{
		if (targetLabel == null)
		{
			return;
		}
		var inputText = targetLabel.text;
		targetLabel.UpdateNGUIText();
		// Unlimited region width measures the whole text on one line without wrapping.
		NGUIText.regionWidth = int.MaxValue;
		var originWidth = NGUIText.CalculatePrintedSize(inputText).x;
		if (originWidth <= targetLabel.localSize.x)
		{
			return;
		}
		var ellipsis = GetEllipsis();
		var ellipsisWidth = NGUIText.CalculatePrintedSize(ellipsis).x;
		// Tries prefixes from longest to shortest and keeps the first that fits with the ellipsis;
		// with width 100 and an ellipsis of 12, the prefix must measure at most 88. If no prefix
		// fits, the text is left unchanged.
		for (int writeIndex = inputText.Length; writeIndex > 0; writeIndex--)
		{
			var subString = inputText.Substring(0, writeIndex);
			var subStringLength = NGUIText.CalculatePrintedSize(subString).x;
			if ((subStringLength + ellipsisWidth) <= targetLabel.localSize.x)
			{
				targetLabel.text = subString + ellipsis;
				break;
			}
		}
	}

	public void SetStringFormat(string formatKey)
	{
		this.formatKey = formatKey;
	}

	private string GetEllipsis()
	{
		var ret = "...";
		if (string.IsNullOrEmpty(formatKey) == false)
		{
			ret = StringTable.Instance.Format(formatKey, ret);
		}
		return ret;
	}

	private void Awake()
	{
		targetLabel.onRender += OnRender;
	}

	private void OnDestroy()
	{
		targetLabel.onRender -= OnRender;
	}

	private void OnRender(Material mat)
	{
		if (autoEllipsis)
		{
			Ellipsis();
		}
	}
}
