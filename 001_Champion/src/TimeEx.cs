using UnityEngine;

/// <summary>
/// The game's time scale as a product of independent factors (paused game, cut-scene sequences, replay and
/// skippable-sequence speed-up, groggy slow motion); setting one factor sets Time.timeScale to the product.
/// </summary>
public static class TimeEx
{
    public const float DefaultTimeScale = 1f;

    private static float _gameManager = 1f, _sequence = 1f, _speedBoost = 1f, _groggy = 1f;

    public static float timeScale { get { return _gameManager * _sequence * _speedBoost * _groggy; } }

    public static float gameManagerTimeScale { get { return _gameManager; } set { _gameManager = value; Apply(); } }
    public static float sequenceTimeScale { get { return _sequence; } set { _sequence = value; Apply(); } }
    public static float gameSpeedBoostScale { get { return _speedBoost; } set { _speedBoost = value; Apply(); } }
    public static float groggySystemTimeScale { get { return _groggy; } set { _groggy = value; Apply(); } }

    public static double realtimeSinceStartup { get { return Time.realtimeSinceStartup; } }

    public static void Reset()
    {
        _gameManager = _sequence = _speedBoost = _groggy = DefaultTimeScale;
        Apply();
    }

    private static void Apply()
    {
        Time.timeScale = timeScale;
    }
}
