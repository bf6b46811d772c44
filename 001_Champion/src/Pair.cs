/// <summary>Two values kept together: an object (Instance) and what to do with it (Method).</summary>
public class Pair<TInstance, TMethod>
{
	public TInstance Instance { get; private set; }
	public TMethod Method { get; private set; }

	public Pair(TInstance instance, TMethod method)
	{
		Instance = instance;
		Method = method;
	}
}
