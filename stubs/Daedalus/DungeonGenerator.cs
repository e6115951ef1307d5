// Stand-in for the Daedalus dungeon generator's DungeonGenerator: holds the generator's shared random source.

public static class DungeonGenerator
{
    /// <summary>
    /// Random source of the generator, seeded from GeneratorValues.seed; setting a new seed
    /// restarts the sequence. Next answers a value from min to max, both included.
    /// </summary>
    public class Random
    {
        private static Random instance;

        private readonly int seed;
        private readonly System.Random random;

        private Random(int seed)
        {
            this.seed = seed;
            random = new System.Random(seed);
        }

        public static Random Instance
        {
            get
            {
                if (instance == null || instance.seed != GeneratorValues.seed)
                {
                    instance = new Random(GeneratorValues.seed);
                }
                return instance;
            }
        }

        public int Next(int min, int max)
        {
            if (max < min)
            {
                return min;
            }
            return random.Next(min, max + 1);
        }
    }
}
