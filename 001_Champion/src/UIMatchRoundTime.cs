/*
 * Shows the remaining round time as whole seconds in a label, which other code reaches through a
 * static instance that Awake assigns. The text is reset to the configured round time and is
 * updated each frame only while a round is running outside practice mode.
 */
using UnityEngine;

public class UIMatchRoundTime : MonoBehaviour
{
	protected UILabel _label;
	protected static UIMatchRoundTime _instance;
	
	public static UIMatchRoundTime instance
	{
		get { return _instance; }
	}
		
	private void Awake()
	{
		_instance = this;
		_label = GetComponent<UILabel>();
		Reset();
	}
	
	public void Reset()
	{
		if(Constants.instance != null)
			_label.text = Constants.instance.roundTime.ToString();
		else
			_label.text = "60";
	}
	
	private void Update()
	{
		if(!GameManager.rounding || GameManager.practiceMode)
			return;

		// The cast drops the fraction, so 7.9 seconds left shows as "7".
		_label.text = ((int)GameTime.leftRoundTime).ToString();
	}
}
