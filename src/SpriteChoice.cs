/*
 * Non-generic serializable forms of GenericChoice for sprites and textures.
 */
using UnityEngine;

[System.Serializable]
public class SpriteChoice : GenericChoice<Sprite> { }

[System.Serializable]
public class Texture2DChoice : GenericChoice<Texture2D> { }
