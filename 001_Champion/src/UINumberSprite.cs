/*
 * Shows a string as a row of sprite children, one per character, and names each sprite by
 * appending its character to _spriteId. ProcNumber first trims the surplus children, then reuses
 * existing children or clones new ones from the targetSprite template, and finally asks the table
 * to reposition.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class UINumberSprite : MonoBehaviour
{
    public enum eNumberWidthRange
    {
        LEFT,
        CENTER,
        RIGHT,
    }
    public string _spriteId;
    public UISprite targetSprite;
    public int spriteDepth;
    public bool makePixelPerfect;
    public int spriteWidth;
    public int spriteHeight;
    public UIWidget.AspectRatioSource keepAspectRatio;
    protected float avgWidth;
    protected float avgHeight;
    public eNumberWidthRange _numberRange = eNumberWidthRange.CENTER;
    public bool isTest = false;
    public string testNumber;

    public UITable table;

    protected List<UISprite> instanceList = new List<UISprite>();

    public void ProcNumber(string number)
    {
        ReleaseSpr(number.ToCharArray());
        CreateNumSpr(number.ToCharArray());
    }

    void ReleaseSpr(char[] number)
    {
        if (instanceList.Count == 0)
            return;

        // Only the entries beyond the new length are destroyed: with 5 sprites and "123", indices
        // 4 and 3 go and indices 0 to 2 are reused.
        for (int i = instanceList.Count - 1; i > number.Length - 1; i--)
        {
            Destroy(instanceList[i].gameObject);
            instanceList.RemoveAt(i);
        }

        avgWidth = 0f;
        avgHeight = 0f;
    }

    void CreateNumSpr(char[] number)
    {
        for (int i = 0; i < number.Length; i++)
        {
            // For example, _spriteId "num_" with the character 7 gives num_7.
            string spriteName = _spriteId + number[i].ToString();

            // A child is cloned from targetSprite only when the list is shorter than the string.
            if (instanceList.Count - 1 < i)
                instanceList.Add(NGUITools.AddChild(gameObject, targetSprite.gameObject).GetComponent<UISprite>());

            UISprite instance = instanceList[i];
            if (instance == null) continue;

            instance.spriteName = spriteName;
            instance.keepAspectRatio = this.keepAspectRatio;

            if (makePixelPerfect)
                instanceList[i].MakePixelPerfectKeepScale();
            else if (this.keepAspectRatio != UIWidget.AspectRatioSource.Free)
                instanceList[i].ResetAspectRatio();

            instanceList[i].transform.localPosition = Vector3.zero;
            instanceList[i].depth = spriteDepth;
        }

        if (table != null)
        {
            table.repositionNow = true;
        }
    }
}
