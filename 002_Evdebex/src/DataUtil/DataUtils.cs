/*
 * Converts a tick count into a DateTime by adding whole days and then leftover milliseconds, both
 * measured past a fixed offset, to 1 January 1900.
 */
using System;

namespace Evdebex.DataUtil
{
		public static class DataUtils
		{
				public static DateTime TickToDateTime(long tick)
				{
						DateTime dt = new DateTime(1900, 1, 1);

						long dayDiff = (tick - 599266080000000000) / 864000000000;

						dt = dt.AddDays(dayDiff);

						dt = dt.AddMilliseconds(((tick - 599266080000000000) - (Math.Floor((tick - 599266080000000000) / 864000000000.0) * 864000000000)) / 10000);

						return dt;
				}
		}
}
