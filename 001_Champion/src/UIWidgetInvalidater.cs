using UnityEngine;

/// <summary>
/// 유아이위젯의 컬러를 추적해서 갱신을 지원함
/// 로컬 저장된 알파값은 NaN 으로 시작하여 첫 Update에서 반드시 갱신됨
/// </summary>
[ExecuteInEditMode]
[RequireComponent(typeof(UIWidget))]
public class UIWidgetInvalidater : MonoBehaviour
{
	[SerializeField]
	protected bool _includeChildren;
	
	protected UIWidget mWidget;
	protected float _colorA = float.NaN;
	
	private void Awake()
	{
		mWidget = GetComponent<UIWidget>();
	}
	
	private void Update()
	{
		// Only alpha is compared; changes to RGB alone do not trigger a redraw.
		if (_colorA != mWidget.color.a)
		{
			mWidget.Invalidate(_includeChildren);
			_colorA = mWidget.color.a;
		}
	}
}
