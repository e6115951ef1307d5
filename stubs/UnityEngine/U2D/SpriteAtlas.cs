// Stand-in for UnityEngine.U2D.SpriteAtlas: a list of named blank sprites, handed out as clones as Unity does.
using System.Collections.Generic;

namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
        private readonly List<string> spriteNames;

        public SpriteAtlas()
        {
            spriteNames = new List<string>();
        }

        // Atlases are packed by Unity's editor; the host makes one from the names of its sprites.
        public SpriteAtlas(IEnumerable<string> spriteNames)
        {
            this.spriteNames = new List<string>(spriteNames);
        }

        public int spriteCount
        {
            get { return spriteNames.Count; }
        }

        public Sprite GetSprite(string name)
        {
            if (!spriteNames.Contains(name))
            {
                return null;
            }
            return Clone(name);
        }

        public int GetSprites(Sprite[] sprites)
        {
            int count = sprites.Length < spriteNames.Count ? sprites.Length : spriteNames.Count;
            for (int i = 0; i < count; i++)
            {
                sprites[i] = Clone(spriteNames[i]);
            }
            return count;
        }

        private static Sprite Clone(string name)
        {
            Sprite sprite = new Sprite();
            sprite.name = name + "(Clone)";
            return sprite;
        }
    }
}
