// Stand-in for the Weighted Item Randomizer library (Weighted_Randomizer): draws keys with odds by weight.
using System;
using System.Collections.Generic;

namespace Weighted_Randomizer
{
    public interface IWeightedRandomizer<TKey>
    {
        void Add(TKey key, int weight);

        TKey NextWithReplacement();
    }

    public class DynamicWeightedRandomizer<TKey> : IWeightedRandomizer<TKey>
    {
        private readonly List<KeyValuePair<TKey, int>> entries = new List<KeyValuePair<TKey, int>>();
        private readonly Random random = new Random();
        private long totalWeight;

        public void Add(TKey key, int weight)
        {
            if (weight < 0)
            {
                throw new ArgumentOutOfRangeException("weight", weight, "Cannot add a weight with value < 0");
            }
            if (entries.Exists(e => EqualityComparer<TKey>.Default.Equals(e.Key, key)))
            {
                throw new ArgumentException("Key already exists in the collection", "key");
            }
            entries.Add(new KeyValuePair<TKey, int>(key, weight));
            totalWeight += weight;
        }

        /// <summary>Draws a key with probability weight / total weight; the key stays in.</summary>
        public TKey NextWithReplacement()
        {
            if (totalWeight <= 0)
            {
                throw new InvalidOperationException("There are no items in the WeightedRandomizer");
            }
            long roll = (long)(random.NextDouble() * totalWeight);
            foreach (KeyValuePair<TKey, int> entry in entries)
            {
                if (roll < entry.Value)
                {
                    return entry.Key;
                }
                roll -= entry.Value;
            }
            return entries.FindLast(e => e.Value > 0).Key;
        }
    }
}
