/*
 * One rate group's min and max plus display ids. isValid requires 0 < min <= max.
 */
namespace Evdebex.Box
{
    public class BoxRateGroupData
    {
        public int min;
        public int max;
        public string kindId;
        public string amountId;
        public string image;

        public bool isValid
        {
            get { return min > 0 && max > 0 && min <= max; }
        }
    }
}
