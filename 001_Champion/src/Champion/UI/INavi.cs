/*
 * UI selection and style contracts: containers expose a Selection and a Select method, items have
 * select hooks, and button styles apply to and compare buttons.
 */
namespace Champion.UI
{
	public interface IButtonStyle : IStyle
	{
		void Apply(UICustomButton button);

		bool IsEquals(UICustomButton button);
	}

	public interface ISelectableContainer
	{
		ISelectable Selection { get; }
		void Select(ISelectable item);
	}

	public interface ISelectable
	{
		bool Highlighted { get; }

		void OnSelect();
		void OnDeselect();
	}

	public interface IStyle
	{
		string Desc { get; }
	}
}
