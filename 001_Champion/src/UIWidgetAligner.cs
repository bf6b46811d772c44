using System.Collections.Generic;
using UnityEngine;
using System.Linq;

/// <summary>
/// rootWidget에 대한 childs의 정렬중간 (y축 기준)
/// </summary>
public class UIWidgetAligner : MonoBehaviour
{
    [SerializeField]
    private UIWidget root;

    [SerializeField]
    private List<UIWidget> childs;

    [SerializeField, Header("Align하기전에 실행할 익스텐더 스크립트")]
    private UIWidgetExtender[] extenders;

    /// <summary>
    /// Aligns once each time the object is enabled, then Align disables the component.
    /// </summary>
    private void OnEnable()
    {
        Align();
    }

    [ContextMenu("Execute")]
    public void Align()
    {
        //익스텐더가 있는경우 확장한다
        if (extenders != null && extenders.Length > 0)
        {
            // The extenders resize their widgets first, so the bounds read below reflect the final
            // sizes.
            for (int i = 0; i < extenders.Length; i++)
            {
                extenders[i].Extend();
            }
        }

        if (root == null)
            return;

        if (childs == null || childs.Count == 0)
            return;
        
        if (!childs.Any(t => t.localSize.y != 0f))
            return;

        float centerY = root.worldCenter.y;
        // Children with zero height are skipped in the bounds; if all of them are zero, nothing is
        // aligned.
        float minY = childs.Where(t => t.localSize.y != 0f).Min(t => t.worldCorners.Min(z => z.y));
        // Despite its name, minY becomes the midpoint of the lowest and highest corners. For
        // example, with bounds of -3 and 5 it is 1.
        minY += childs.Where(t => t.localSize.y != 0f).Max(t => t.worldCorners.Max(z => z.y));
        minY *= 0.5f;
        
        float diff = centerY - minY;
        
        foreach (var child in childs)
        {
            // Every child is moved, including the zero-height ones, so they keep their spacing.
            child.transform.position = new Vector2(child.transform.position.x, child.transform.position.y + diff);
        }

        this.enabled = false;
    }
}
