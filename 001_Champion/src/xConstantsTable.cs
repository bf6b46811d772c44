using Evdebex.Constants;
using ConstantBase = Evdebex.Xml.BaseTable<Evdebex.Constants.ConstantsType, double, Evdebex.Constants.ConstantContainer, Evdebex.Constants.ConstantTable>;

/// <summary>Static access to the constants table under an older name; a constant the table lacks reads 0.</summary>
public static class xConstantsTable
{
    public static double Get(ConstantsType type)
    {
        double value;
        return ConstantBase.Items != null && ConstantBase.Items.TryGetValue(type, out value) ? value : 0d;
    }
}
