// Stand-in for DunGen's RuntimeDungeon: the component that runs its DungeonGenerator.
using UnityEngine;

namespace DunGen
{
    public class RuntimeDungeon : MonoBehaviour
    {
        public DungeonGenerator Generator = new DungeonGenerator();
        public bool GenerateOnStart = true;

        private void Start()
        {
            if (GenerateOnStart)
            {
                Generate();
            }
        }

        public void Generate()
        {
            Generator.Generate();
        }
    }
}
