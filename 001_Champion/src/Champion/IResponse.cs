namespace Champion
{
	/// <summary>Something the player waits on (a request on its way); UIWaitResponse shows its wait mark while any is held.</summary>
	public interface IResponse
	{
	}
}
