/// <summary>
/// Contract for game components: initialize, reset, update round time and handle application quit.
/// </summary>
public interface GameComponent
{
    void Init();
    void Reset();
    void UpdateRoundTime();
    void OnApplicationQuit();
}
