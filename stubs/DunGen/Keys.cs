// Stand-in for DunGen's key and lock types.
using UnityEngine;

namespace DunGen
{
    public interface IKeyLock
    {
        void OnKeyAssigned(Key key, KeyManager manager);
    }

    public interface IKeySpawnable
    {
        void SpawnKey(Key key, KeyManager manager);
    }

    public class Key
    {
        public string Name { get; set; }
    }

    public class KeyManager : ScriptableObject
    {
    }
}
