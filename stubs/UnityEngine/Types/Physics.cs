// Stand-in for the engine's physics objects (UnityEngine.Collider, BoxCollider, SphereCollider, Rigidbody,
// Collision, ContactPoint). There is no physics here: shapes keep their sizes, bodies never move, nothing collides.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
    }

    public class Rigidbody : Component
    {
        public void Sleep() { }
        public void WakeUp() { }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public ContactPoint[] contacts { get; internal set; } = new ContactPoint[0];
    }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
    }
}
