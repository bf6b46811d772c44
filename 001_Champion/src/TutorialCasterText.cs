using UnityEngine;

/// <summary>
/// 튜토리얼 캐스터 말풍선의 텍스트를 조절하기 위한 래핑 스크립트.
/// 보통의 경우 UILable 하나만 존재함.
/// </summary>
public class TutorialCasterText : MonoBehaviour
{
    [SerializeField] private UILabel _text = null;

    /// <summary>
    /// Gives read-only access to the label that is set in the inspector.
    /// </summary>
    public UILabel text
    {
        get { return _text; }
    }
}
