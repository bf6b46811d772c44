// Stand-in for DOTween's DOTweenAnimation component (DG.Tweening): the tween set up on an object in the editor.
// It holds the settings the program reads; playing it finishes at once (nothing is animated) and raises onStart.
using UnityEngine;

namespace DG.Tweening
{
    public class DOTweenAnimation : MonoBehaviour
    {
        public string id = "";
        public float delay;
        public float duration = 1f;
        public Ease easeType = Ease.OutQuad;
        public AnimationCurve easeCurve;
        public Vector3 endValueV3;
        public bool hasOnStart;
        public TweenCallback onStart;

        public void DOPlay() { Run(); }

        public void DORestart(bool fromHere = false) { Run(); }

        public void DORewind() { }

        public void DOComplete() { }

        private void Run()
        {
            if (hasOnStart && onStart != null) onStart();
        }
    }
}
