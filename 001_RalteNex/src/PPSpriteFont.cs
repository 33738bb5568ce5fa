/*
 * Serializable asset data for a sprite-based font: an atlas, a character-to-sprite-index table and
 * kerning offsets for character pairs.
 */
using System;
using UnityEngine;

public class PPSpriteFont : ScriptableObject
{
    public PPSpriteAtlas atlas;
    public PPSpriteFontCharacter[] characters;
    public PPSpriteFontKerningPair[] kerningPairs;
}

[Serializable]
public class PPSpriteFontCharacter
{
    public char character;
    public int spriteIndex;
}

[Serializable]
public class PPSpriteFontKerningPair
{
    public char characterA, characterB;
    public float offset;
}
