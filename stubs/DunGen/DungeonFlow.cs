// Stand-in for DunGen's DungeonFlow (DunGen.Graph): the dungeon layout asset.
using UnityEngine;

namespace DunGen.Graph
{
    public class DungeonFlow : ScriptableObject
    {
    }
}
