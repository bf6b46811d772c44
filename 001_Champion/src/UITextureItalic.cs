/*
 * Draws a texture like UITexture, then slants its quad into a parallelogram so the image leans
 * like italic text.
 */
using UnityEngine;

public class UITextureItalic : UITexture
{
    [Range(1, 90)]
    public int angle = 80;

    public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
    {
        Texture tex = mainTexture;
        if (tex == null) return;

        // Builds the outer rect in pixels from uvRect, shrinks an inner copy by the border, then
        // divides both by the texture size to get 0–1 UV coordinates.
        Rect outer = new Rect(uvRect.x * tex.width, uvRect.y * tex.height, tex.width * uvRect.width, tex.height * uvRect.height);
        Rect inner = outer;
        Vector4 b = border;
        inner.xMin += b.x;
        inner.yMin += b.y;
        inner.xMax -= b.z;
        inner.yMax -= b.w;

        float x0 = 1f / tex.width;
        float y0 = 1f / tex.height;

        outer.xMin *= x0;
        outer.xMax *= x0;
        outer.yMin *= y0;
        outer.yMax *= y0;
        inner.xMin *= x0;
        inner.xMax *= x0;
        inner.yMin *= y0;
        inner.yMax *= y0;

        int offset = verts.size;
        Fill(verts, uvs, cols, outer, inner);
        if (angle > 0 && verts.buffer != null)
        {
            // verts[1].y - verts[0].y is taken as the quad height; shift is half of it over
            // tan(angle), so height 100 at 45° gives 50, and at 90° almost 0.
            float width = verts[1].y - verts[0].y;
            float shift = width * 0.5f / Mathf.Tan(angle * Mathf.Deg2Rad);
            Vector3 slant = new Vector3(shift, 0);

            // Vertices 0 and 3 move left and 1 and 2 move right by the same shift.
            verts[0] -= slant;
            verts[1] += slant;
            verts[2] += slant;
            verts[3] -= slant;
        }

        // The offset taken before Fill tells listeners where this widget's vertices start.
        if (onPostFill != null)
            onPostFill(this, offset, verts, uvs, cols);
    }
}
