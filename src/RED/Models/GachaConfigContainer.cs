/*
 * Keeps a weighted list of gacha configs and picks one at random in proportion to each entry's
 * Chance, or looks one up by type and star count. AddGachaConfig appends an entry and adds its
 * Chance to a running total, which GetRandomGachaConfig uses as the top of its roll. Entries must
 * go in through AddGachaConfig so the total matches the list.
 */
using RED.Service;
using System.Collections.Generic;
using UnityEngine;

namespace RED.Models
{
    public class GachaConfigContainer
    {
        private List<GachaConfig> _gachaConfigList;
        private float _maxGachaChance;

        public GachaConfigContainer()
        {

        }

        private List<GachaConfig> GachaConfigList
        {
            get
            {
                if (_gachaConfigList == null)
                {
                    _gachaConfigList = new List<GachaConfig>();
                }
                return _gachaConfigList;
            }
        }

        private float MaxGachaChance
        {
            get { return _maxGachaChance; }
        }

        public void AddGachaConfig(GachaConfig gc)
        {
            GachaConfigList.Add(gc);
            // The total only grows, since nothing here removes an entry.
            _maxGachaChance += gc.Chance;
        }

        public GachaConfig GetRandomGachaConfig()
        {
            // Reorders the stored list before the roll; GetGachaConfig later walks this same list.
            GachaConfigList.Shuffle();

            // The roll is walked down by subtracting each entry's Chance until an entry's Chance
            // exceeds what is left. For example, with chances 2, 3 and 5 (total 10) and a roll of
            // 6.5: 2 leaves 4.5, 3 leaves 1.5, and 5 > 1.5 picks the third entry.
            float randomGachaChance = UnityEngine.Random.Range(0f, MaxGachaChance);

            GachaConfig retGachaConfig = null;

            for (int i = 0; i < GachaConfigList.Count; i++)
            {
                GachaConfig gc = GachaConfigList[i];
                if (gc != null)
                {
                    if (gc.Chance > randomGachaChance)
                    {
                        retGachaConfig = gc;
                        break;
                    }
                    else
                    {
                        randomGachaChance -= gc.Chance;
                        // A roll at the very top of the total (Range includes it), or one left
                        // over by rounding, falls to the last entry that has a chance.
                        if (gc.Chance > 0)
                        {
                            retGachaConfig = gc;
                        }
                    }
                }
            }

            // Null when the list is empty or no entry has a positive Chance; null entries are
            // skipped.
            return retGachaConfig;
        }
                
        /// <summary>
        /// Returns the first entry whose Type and NumOfStar both match, or null when none does.
        /// </summary>
        public GachaConfig GetGachaConfig(string type, int numOfStar)
        {
            for (int i = 0; i < GachaConfigList.Count; i++)
            {
                GachaConfig gc = GachaConfigList[i];
                if (gc.Type == type && gc.NumOfStar == numOfStar)
                {
                    return gc;
                }
            }

            return null;
        }
    }
}
