/// <summary>
/// Expression kinds; since Invalid is zero, a default-initialized value is Invalid.
/// </summary>
public enum ExpressionType
{
	Invalid = 0,
	Cry = 1,
	Embarrass = 2,
}
