/*
 * Draws one player's betting graph over three rounds. Each slider fills to the running bet total
 * up to its round, divided by the Round_Bet_Info count and multiplied by fillScale. Each label
 * shows that round's own count. Set stores the data and redraws at once, and the context menu
 * entry redraws from the stored data.
 */
using UnityEngine;

namespace Champion.UI.Tournament
{
    public class UIBettingGraphItem : MonoBehaviour
    {
        const int RoundCount = 3;

        [SerializeField]
        Evdebex.Tournament.PlayerType player;
        [SerializeField]
        float fillScale;
        [SerializeField]
        UISlider[] bettingRates;
        [SerializeField]
        UILabelHelper[] bettingCount;

        Evdebex.Tournament.TournamentBetData data;

        public void Set(Evdebex.Tournament.TournamentBetData data)
        {
            this.data = data;
            UpdateGraph();
        }

        [ContextMenu("Update")]
        void UpdateGraph()
        {
            float maxCount = 0f;

            if (data != null && data.Round_Bet_Info != null)
            {
                maxCount = data.Round_Bet_Info.GetCount(player);
            }

            int totalBettingCountSum = 0;

            for (int i = 0; i < RoundCount; i++)
            {
                int bettingCount = 0;

                // With null data every count stays zero, so labels read zero and sliders stay
                // empty.
                if (data != null)
                {
                    bettingCount = data.GetCount(player, i);
                }

                totalBettingCountSum += bettingCount;

                UISlider bettingRate = GetBettingRate(i);

                if (bettingRate != null)
                {
                    // The division is float division because maxCount is a float, and a zero
                    // maximum leaves the slider empty. Example: counts 2, 3 and 5 with a maximum
                    // of 10 and fillScale 1 give 0.2, 0.5 and 1.0.
                    bettingRate.value = fillScale * (maxCount != 0 ? totalBettingCountSum / maxCount : 0);
                }

                UILabelHelper bettingCountLabel = GetBettingCountLabel(i);

                if (bettingCountLabel != null)
                {
                    bettingCountLabel.DoRefresh(bettingCount);
                }
            }
        }

        UISlider GetBettingRate(int roundIndex)
        {
            // If the array is shorter than RoundCount, the later rounds are simply not drawn.
            if (bettingRates != null && roundIndex < bettingRates.Length)
            {
                return bettingRates[roundIndex];
            }

            return null;
        }

        UILabelHelper GetBettingCountLabel(int roundIndex)
        {
            if (bettingCount != null && roundIndex < bettingCount.Length)
            {
                return bettingCount[roundIndex];
            }

            return null;
        }
    }
}
