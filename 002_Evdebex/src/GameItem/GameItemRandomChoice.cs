/*
 * Picks one entry from a list according to its Probability weight, using one shared, time-seeded
 * generator. ChoiceOne works in 64-bit and uses rejection sampling against modulo bias; when all
 * weights are zero it falls back to a uniform pick. RandomChoiceOne works in int and returns null
 * when the total weight is zero or below.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evdebex.GameItem
{
    public class GameItemRandomChoice
    {
        public static Random randomSeed = new Random(unchecked((int)DateTime.UtcNow.Ticks));

        public static RandomItemData ChoiceOne(List<RandomItemData> dataArray)
        {
            if (dataArray == null || dataArray.Count == 0)
            {
                return null;
            }

            ulong totalProb = 0;
            foreach (RandomItemData randomData in dataArray)
            {
                totalProb += randomData.Probability;
            }

            if (totalProb == 0)
            {
                int selectIdx = randomSeed.Next(0, dataArray.Count);
                return dataArray[selectIdx];
            }

            // leftTotalProb is the largest multiple of totalProb that fits in a ulong. Redrawing
            // values above it cuts off the partial block at the top of the range, so the remainder
            // taken next is spread over whole blocks of totalProb. Example: a totalProb of 10
            // gives ulong.MaxValue rounded down to a multiple of 10.
            ulong leftTotalProb = ulong.MaxValue / totalProb * totalProb;

            ulong randomRawProb = 0;

            do
            {
                randomRawProb = ULongRandom();
            }
            while (randomRawProb > leftTotalProb);

            ulong randomProb = randomRawProb % totalProb;

            // Walks the weights, subtracting each in turn; the first entry whose weight exceeds
            // what is left is chosen, so an entry with weight 0 is never picked.
            for (int i = 0; i < dataArray.Count; i++)
            {
                if (randomProb < dataArray[i].Probability)
                {
                    return dataArray[i];
                }
                randomProb -= dataArray[i].Probability;
            }

            return null;
        }

        public static RandomItemData RandomChoiceOne(List<RandomItemData> dataArray)
        {
            if (dataArray == null || dataArray.Count == 0)
            {
                return null;
            }

            if (dataArray.Count == 1)
            {
                return dataArray[0];
            }

            int totalProb = 0;

            foreach (RandomItemData randomData in dataArray)
            {
                totalProb += (int)randomData.Probability;
            }

            if (totalProb <= 0)
            {
                return null;
            }

            // The shared randomSeed generator is reused across calls.
            var selectIdx = randomSeed.Next(0, totalProb);

            // Example: weights 2, 3 and 5 give a draw in 0..9. A draw of 4 passes the first entry
            // (4 - 2 = 2) and stops at the second, since 2 < 3.
            foreach (RandomItemData randomData in dataArray)
            {
                if (selectIdx >= (int)randomData.Probability)
                {
                    selectIdx -= (int)randomData.Probability;
                    continue;
                }
                else
                {
                    return randomData;
                }
            }

            return null;
        }

        private static ulong ULongRandom()
        {
            byte[] data = new byte[8];
            randomSeed.NextBytes(data);
            return BitConverter.ToUInt64(data, 0);
        }
    }
}
