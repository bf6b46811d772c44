/*
 * Draws a clan mark from a comma-separated id string with five fields, in order: background
 * texture, background color index, symbol texture, deco texture and deco color index. For example,
 * "3,1,7,2,0" sets background 3 tinted with clanBackgroundColors[1], symbol 7, and deco 2 tinted
 * with clanDecoColors[0].
 */
using UnityEngine;
using Evdebex;
using Evdebex.Clan;

/// <summary>
/// 클랜마크 완성된 아이템
/// </summary>
public class UIClanMarkFinishedItem : MonoBehaviour
{
    [SerializeField]
    private UITexture backTexture;

    [SerializeField]
    private UITexture symbolTexture;

    [SerializeField]
    private UITexture decoTexture;

    public void Initialization(string symbolMarkIds)
    {
        string[] symbolIds = symbolMarkIds.Split(',');
        // Fewer than five fields clears all three textures; extra fields are ignored.
        if (symbolIds == null || symbolIds.Length < 5)
        {
            backTexture.mainTexture = null;
            symbolTexture.mainTexture = null;
            decoTexture.mainTexture = null;

            return;
        }

        // Each field is parsed on its own, so a field that is not an integer leaves that layer as
        // it was.
        int value = 0;

        //back
        if (int.TryParse(symbolIds[0], out value))
        {
            backTexture.mainTexture = ClanExtensions.GetClanMarkToBackground(value);
        }

        //back color
        if (int.TryParse(symbolIds[1], out value))
        {
            // A color index at or beyond the array length leaves the color unchanged.
            if (Constants.instance.clanBackgroundColors != null && Constants.instance.clanBackgroundColors.Length > value)
                backTexture.color = Constants.instance.clanBackgroundColors[value];
        }

        //symbol
        if (int.TryParse(symbolIds[2], out value))
        {
            symbolTexture.mainTexture = ClanExtensions.GetClanMarkToSymbol(value);
        }

        //deco
        if (int.TryParse(symbolIds[3], out value))
        {
            decoTexture.mainTexture = ClanExtensions.GetClanMarkToDeco(value);
        }

        //deco color
        if (int.TryParse(symbolIds[4], out value))
        {
            if (Constants.instance.clanDecoColors != null && Constants.instance.clanDecoColors.Length > value)
                decoTexture.color = Constants.instance.clanDecoColors[value];
        }
    }

    /// <summary>
    /// 이미지 레이어 설정
    /// </summary>
    public void AutoCalculateNextDepth(GameObject targetParent)
    {
        // Three consecutive depths, starting at the next free depth under targetParent, keep the
        // background, symbol and deco stacked in that order.
        int targetDepth = NGUITools.CalculateNextDepth(targetParent);
        backTexture.depth = targetDepth;
        symbolTexture.depth = targetDepth + 1;
        decoTexture.depth = targetDepth + 2;
    }
}
