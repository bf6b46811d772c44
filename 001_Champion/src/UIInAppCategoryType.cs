/// <summary>Categories of the in-app shop by tab index; Bundle is the sale tab (4) where the packages are.</summary>
public enum UIInAppCategoryType
{
    Bundle = 4,
}
