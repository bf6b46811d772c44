/*
 * Maps a ColorGrade to colours for gear backgrounds, rarity text and megapunch. The enum's integer
 * value is used as a direct index into three inspector lists.
 */
using System.Collections.Generic;
using UnityEngine;
using Evdebex;

public class UIGearItemListColor : MonoBehaviour
{

    [SerializeField]
    private List<Color32> _gearBackColorList = new List<Color32>();

    [SerializeField]
    private List<Color32> _gearRareColorList = new List<Color32>();

    [SerializeField]
    private List<Color32> _megapunchColorList = new List<Color32>();

    public Color32 GetGearBackColor(ColorGrade grade)
    {
        // Each list needs an entry at every grade index used; otherwise the List indexer throws
        // ArgumentOutOfRangeException.
        return _gearBackColorList[(int)grade];
    }
    public Color32 GetRareTextColor(ColorGrade grade)
    {
        return _gearRareColorList[(int)grade];
    }
    public Color32 GetMegapunchColor(ColorGrade grade)
    {
        return _megapunchColorList[(int)grade];
    }
}
