/// <summary>
/// A place for the out-game tutorial's first custom flow (the quick menu): index 0 is the menu
/// button, index 1 the place inside the opened menu. UICommonMenu calls Init to hand it to
/// OutGameTutorialManager; it does not register with the intro tutorial.
/// </summary>
public class AddTutorialCustomUI01 : AddTutorialUIPosition
{
	[UnityEngine.SerializeField]
	private int _index;

	protected override void Awake()
	{
	}

	public void Init()
	{
		OutGameTutorialManager manager = MonoSingleton<OutGameTutorialManager>.instance;
		if (_index == 0)
			manager._custom01_0 = this;
		else
			manager._custom01_1 = this;
	}
}
