/// <summary>
/// Single-method contract for implementers that unload unused assets on request.
/// </summary>
public interface IMemoryHandler
{
    void UnloadUnusedAssets();
}
