/// <summary>
/// Match preview contract: Init, Close, and UI updates driven by opponent search state.
/// </summary>
public interface IMatchPreview
{
    void Init();
	void Close();
    void UpdateUI(OpponentSearchState searchState);
}
