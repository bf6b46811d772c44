/*
 * Extension helpers for NGUI sprites: reapply an atlas sprite's original aspect ratio, make a
 * sprite pixel-perfect while keeping its scale, and set a glove-type icon by name.
 */
using UnityEngine;
using Evdebex.GameItem;

public static class UISpriteExtensions
{
    public static void ResetAspectRatio(this UISprite sprite)
    {
        if (null == sprite)
            return;

        // UIWidget의 atlas도 고려하려면 sprite.width, sprite.height를 체크해야 한다.
        // 단, 에틀라스의 width와 height는 정확히 스프라이트의 원본 비로 계산되지 않는 경우가 있다.
        var atlasSprite = sprite.GetAtlasSprite();
        if (null == atlasSprite)
            return;

        // For example, a 200 by 100 atlas sprite gives a ratio of 2.
        float ratio = (float)atlasSprite.width / (float)atlasSprite.height;  // 이미지 원본 비.

        ResetAspectRatio(sprite, ratio);
    }

    public static void ResetAspectRatio(this UIBasicSprite sprite, float ratio)
    {
        if (null == sprite)
            return;

        sprite.aspectRatio = ratio;

        if (sprite.keepAspectRatio == UIWidget.AspectRatioSource.BasedOnHeight)
        {
            // Changing the height by one and restoring it makes the widget resize the width from
            // the new ratio; if neither dimension drives the ratio, only aspectRatio is stored.
            var h = sprite.height;
            sprite.height = h + 1;
            sprite.height = h;
        }
        // BasedOnWidth
        else if (sprite.keepAspectRatio == UIWidget.AspectRatioSource.BasedOnWidth)
        {
            var w = sprite.width;
            sprite.width = w + 1;
            sprite.width = w;
        }
    }

    public static void MakePixelPerfectKeepScale(this UISprite sprite)
    {
        if (null == sprite)
            return;

        // MakePixelPerfect can change the local scale, so it is saved and restored.
        var originalScale = sprite.transform.localScale;
        sprite.MakePixelPerfect();
        sprite.transform.localScale = originalScale;
    }


    public static void SetMainOptionTypeSprite(this UISprite sprite, MainOptionType gloveType)
    {
        string prefixStr = "TCH_CommonGUI_ico_GloveType_";

        // The name is the prefix plus the enum member's name, so each member needs a matching
        // atlas sprite.
        string spriteName = string.Format("{0}{1}", prefixStr, gloveType.ToString());

        // release 15 Set Main Option Type 아이콘 변경.
        sprite.spriteName = spriteName;
    }
}
