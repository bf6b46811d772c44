/*
 * Turns a costume option value into a gauge fill and a level number, scaled by the option's
 * maximum and the level count from Constants.
 */
using UnityEngine;

public class UICostumeOptionGauge : MonoBehaviour 
{

	public enum CostumeOptionType
	{
		DMG,
		Speed,
		Stamina
	}

	[SerializeField] private UIProgressBar gauge;
	[SerializeField] private UILabelHelper valueLabel;

	public void SetOptionValue(int value, CostumeOptionType optionType)
	{
		int maxValue = MonoSingleton<Constants>.instance.GetCostumeOptionMaxValue(optionType);
		int levelCount = MonoSingleton<Constants>.instance.GetCostumeOptionLevelCount();

		float level = (float)maxValue / (float)levelCount;
		// With max 100 and 5 levels, level is 20. Value 40 gives a fill of 60/120 = 0.5 and a
		// label of round(2)+1 = 3. Value 0 gives about 0.17 and 1.
		float gaugeValue = (float)(value + level) / (float)(maxValue + level);
		int displayValue = Mathf.RoundToInt((float)value / level) + 1;

		valueLabel.DoRefresh(displayValue.ToString());
		gauge.value = gaugeValue;
	}
		
}
