using System;

/// <summary>
/// 컴포넌트 팩토리에 등록할 컴포넌트 인터페이스.
/// </summary>
public interface IRegisteredComponent {
    /// <summary>
    /// Returns the base type under which the component factory registers this component.
    /// </summary>
    System.Type GetRegisteredComponentBaseClassType();
}
