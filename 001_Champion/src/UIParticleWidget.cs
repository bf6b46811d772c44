/*
 * Uses the shared material of this GameObject's ParticleSystem renderer as the widget's target
 * material. It falls back to the base lookup when the particle system, renderer or material is
 * absent.
 */
using UnityEngine;

public sealed class UIParticleWidget : UI3dWidget
{
    //--------------------------------------------------------------
    // 파티클의 깊이를 지원하도록 한다.
    protected override Material FindTargetMaterial()
    {
        ParticleSystem ps = gameObject.GetComponent<ParticleSystem>();

        bool condition = ps != null &&
                        ps.GetComponent<Renderer>() != null &&
                        ps.GetComponent<Renderer>().sharedMaterial != null;

        if (condition)
        {
            // The shared material is returned rather than an instance, so changes to it reach
            // every renderer that shares it.
            return ps.GetComponent<Renderer>().sharedMaterial;
        }

        return base.FindTargetMaterial();
    }
}
