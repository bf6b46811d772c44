using System;

namespace Evdebex.Common
{
	/// <summary>
	/// Rounding and range helpers for the game rules. RoundUp and RoundDown first drop binary noise
	/// below 1e-9, so 0.1 * 3 * 10 rounds up to 3, not 4.
	/// </summary>
	public static class MathExt
	{
		private const int NoiseDigits = 9;

		public static double RoundUp(double value)
		{
			return Math.Ceiling(Math.Round(value, NoiseDigits));
		}

		public static decimal RoundUp(decimal value)
		{
			return Math.Ceiling(value);
		}

		public static double RoundDown(double value)
		{
			return Math.Floor(Math.Round(value, NoiseDigits));
		}

		/// <summary>Halves round away from zero: 2.5 gives 3.</summary>
		public static double Round(double value)
		{
			return Math.Round(value, MidpointRounding.AwayFromZero);
		}

		public static double RoundTo(double value, int digits)
		{
			return Math.Round(value, digits, MidpointRounding.AwayFromZero);
		}

		/// <summary>Rounds up at the given number of decimals: Ceiling(1.231, 2) is 1.24.</summary>
		public static double Ceiling(double value, int digits)
		{
			double scale = Math.Pow(10, digits);
			return RoundUp(value * scale) / scale;
		}

		/// <summary>The whole part, cut toward zero.</summary>
		public static int Integer(double value)
		{
			return (int)Math.Truncate(Math.Round(value, NoiseDigits));
		}

		public static int Clamp(int value, int min, int max)
		{
			return value < min ? min : (value > max ? max : value);
		}

		public static double Clamp(double value, double min, double max)
		{
			return value < min ? min : (value > max ? max : value);
		}

		public static double Min(double a, double b)
		{
			return Math.Min(a, b);
		}

		public static double Min(double a, double b, double c)
		{
			return Math.Min(Math.Min(a, b), c);
		}
	}
}
