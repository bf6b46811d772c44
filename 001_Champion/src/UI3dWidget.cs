using UnityEngine;

/// <summary>
/// A widget standing for a 3D object (a mesh or a particle system) inside an NGUI panel, so the
/// object takes the panel's depth and alpha. Its material is the one the subclass finds on the object.
/// </summary>
public class UI3dWidget : UIWidget
{
    private Material _material;

    public override Material material
    {
        get
        {
            if (_material == null) _material = FindTargetMaterial();
            return _material;
        }
        set { _material = value; }
    }

    /// <summary>The widget's alpha as shown: its own times its panel's.</summary>
    protected float finalAlpha
    {
        get { return alpha * (panel != null ? panel.alpha : 1f); }
    }

    protected virtual Material FindTargetMaterial()
    {
        return null;
    }
}
