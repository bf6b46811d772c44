/*
 * Applies a named body-shape pose through the object's legacy Animation component. Set first makes
 * sure a clip with that name is registered, loading it from resources under Animation/BodyShape if
 * it is missing. Apply then turns off the state of the previously applied shape and turns on the
 * new one. curShapeName tracks the shape currently applied, and is left null when the new state
 * cannot be found.
 */
using System.IO;
using UnityEngine;

namespace Champion.CharacterComponent
{
    [RequireComponent(typeof(Animation))]
    public class BodyShape : MonoBehaviour
    {
        static readonly int AnimationLayer = 2;
        static readonly string PathName = "Animation/BodyShape";

		public string curShapeName { get; private set; }

        public void Set(string shapeName)
        {
            Load(shapeName);
            Apply(shapeName);
        }

        string GetFilePathName(string shapeName)
        {
            return Path.Combine(PathName, shapeName);
        }

        void Load(string shapeName)
        {
            var anim = GetComponent<Animation>();
            if (anim == null)
                return;

            // A clip already registered under this name is reused, so only the first Set for a
            // shape loads from resources.
            var clip = anim.GetClip(shapeName);
            if (clip != null)
                return;

            string filePath = GetFilePathName(shapeName);
            var loadClip = ResourceManager.LoadAnimation(filePath);

            AddAnimationClip(loadClip, shapeName);
        }

        void AddAnimationClip(AnimationClip clip, string newName)
        {
            if (clip == null)
                return;

            var anim = GetComponent<Animation>();
            if (anim == null)
                return;

            var existClip = anim.GetClip(newName);
            if (existClip == clip)
                return;

            if (existClip != null)
                anim.RemoveClip(existClip);

            anim.AddClip(clip, newName);
        }

        void Apply(string shapeName)
        {
            var anim = GetComponent<Animation>();
            if (anim == null)
                return;

            // The previous shape's state is switched off first, so only one shape state stays
            // enabled on layer 2.
            if (!string.IsNullOrEmpty(curShapeName))
            {
                var exitState = anim[curShapeName];
                if (exitState != null)
                    exitState.enabled = false;

                curShapeName = null;
            }

            var setState = anim[shapeName];
            if (setState == null)
                return;



            // Layer 2 with ClampForever and normalizedTime 1 holds the clip at its end instead of
            // looping it.
            setState.layer = AnimationLayer;
            setState.wrapMode = WrapMode.ClampForever;

            setState.normalizedTime = 1.0f;
            setState.enabled = true;

            // 애니메이션 강제 출력
            setState.clip.SampleAnimation(gameObject, 0);

            curShapeName = shapeName;
        }
    }
}
