/*
 * Extension methods for bit flags on enum and integer types. Each one converts both values to int,
 * applies a bitwise operation and converts the result back. Cast builds one compiled conversion
 * per source and target type pair and caches it in a nested static generic class, so each
 * expression tree is compiled only on first use.
 */
using System;
using System.Linq.Expressions;

public static class FlagExtension
{
    #region Func
    public static bool HasFlag<T>(this T baseflag, T flag)  where T : struct, IComparable, IConvertible, IFormattable
    {
        // True when any bit of flag is set in baseflag, not only when all of them are: 0b0101
        // tested against 0b0110 is true.
        return ((Cast<int>.From(baseflag) & Cast<int>.From(flag)) != 0);
    }
    public static T ToggleFlag<T>(this T baseflag, T flag) where T : struct, IComparable, IConvertible, IFormattable
    {
        return Cast<T>.From(Cast<int>.From(baseflag) ^ Cast<int>.From(flag));
    }
    public static T SetFlag<T>(this T baseflag, T flag, bool isOn) where T : struct, IComparable, IConvertible, IFormattable
    {
        // When isOn is true the bits are ORed in; otherwise baseflag is ANDed with the complement,
        // so SetFlag(0b11, 0b10, false) gives 0b01.
        return isOn ? Cast<T>.From(Cast<int>.From(baseflag) | Cast<int>.From(flag)) : Cast<T>.From(Cast<int>.From(baseflag) & ~Cast<int>.From(flag));
    }

    public static T AddFlag<T>(this T baseflag, T flag) where T : struct, IComparable, IConvertible, IFormattable
    {
        return Cast<T>.From(Cast<int>.From(baseflag) | Cast<int>.From(flag));
    }
    public static T AddFlag<T>(this T baseflag, T flag,  Func<bool> predicate) where T : struct, IComparable, IConvertible, IFormattable
    {
        // The predicate is checked for null before anything else, and when it returns false
        // baseflag comes back unchanged.
        if (predicate == null)
            throw new ArgumentNullException("predicate is null");

        return predicate() ? Cast<T>.From(Cast<int>.From(baseflag) | Cast<int>.From(flag)) : baseflag;
    }
    public static T RemoveFlag<T>(this T baseflag, T flag) where T : struct, IComparable, IConvertible, IFormattable
    {
        return Cast<T>.From(Cast<int>.From(baseflag) & ~Cast<int>.From(flag));
    }
    public static T RemoveFlag<T>(this T baseflag, T flag, Func<bool> predicate) where T : struct, IComparable, IConvertible, IFormattable
    {
        if (predicate == null)
            throw new ArgumentNullException("predicate is null");

        return predicate() ? Cast<T>.From(Cast<int>.From(baseflag) & ~Cast<int>.From(flag)) : baseflag;
    }

    static void Debugging<T, T1>(T a, T1 b)
    {
    }
    #endregion

    static class Cast<T>
    {
        public static T From<T1>(T1 s)
        {
            // Each T1 gets its own casterCache type, whose static field holds the delegate for
            // converting that T1 to T.
            return casterCache<T1>.caster(s);
        }

        static class casterCache<T1>
        {
            static Func<T1, T> casting()
            {
                // (T1 s)=> { return (T)s; }
                ParameterExpression parameter = Expression.Parameter(typeof(T1), null);
                // ConvertChecked throws OverflowException when a value does not fit the target
                // type, such as a value outside the int range.
                return Expression.Lambda<Func<T1, T>>(Expression.ConvertChecked(parameter, typeof(T)), new ParameterExpression[] { parameter }).Compile();
            }
            public static readonly Func<T1, T> caster = casting();
        }
    }
}
