/// <summary>
/// Three filter choices; None is implicitly zero and so the default value.
/// </summary>
public enum FilterType
{
    None,
    Common,
    Username
}
