/// <summary>
/// Whether the in-game tutorial mode is entered for the maximum-level tutorial (the fixed fight in
/// ring_01); the mode clears it on every exit.
/// </summary>
public class CheckMaximumLvTutorial : MonoSingleton<CheckMaximumLvTutorial>
{
    public bool showMaximumLvTutorial;
}
