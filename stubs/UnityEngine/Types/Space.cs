// Stand-in for the engine's coordinate space choice (UnityEngine.Space) used by Transform moves and turns.
namespace UnityEngine
{
    public enum Space { World = 0, Self = 1 }
}
