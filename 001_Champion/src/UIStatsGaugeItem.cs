/*
 * Represents one gauge segment through its first child UISprite. The sprite name switches between
 * the enabled and disabled names, and the width is stored as that sprite's local X scale.
 */
using UnityEngine;

public class UIStatsGaugeItem : MonoBehaviour
{
    public string enableSpriteName;
    public string disableSpriteName;

    public float gaugeSpriteWidth
    {
        get
        {
            UISprite sprite = GetComponentInChildren<UISprite>();

            if (sprite != null)
                return sprite.transform.localScale.x;

            // Returns 0 when no child UISprite exists. The setter does nothing in that case.
            return 0;
        }

        set
        {
            UISprite sprite = GetComponentInChildren<UISprite>();

            if (sprite != null)
                sprite.transform.localScale = new Vector3(value, sprite.transform.localScale.y, sprite.transform.localScale.z);
        }
    }

    public void SetGaugeActive(bool isActive)
    {
        UISprite sprite = GetComponentInChildren<UISprite>();

        if (sprite == null)
            return;

        if (isActive)
        {
            sprite.spriteName   = enableSpriteName;
        }
        else
        {
            sprite.spriteName   = disableSpriteName;
        }
    }
}
