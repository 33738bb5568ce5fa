using System.Collections.Generic;
using UnityEngine;
using RalteNex;

namespace Cyotek.Drawing.BitmapFont
{
    /// <summary>
    /// A bitmap font as BitmapFontLoader reads it: face settings, line metrics, texture pages,
    /// glyphs and kerning pairs.
    /// </summary>
    public class BitmapFont
    {
        public string FamilyName { get; set; }
        public int FontSize { get; set; }
        public bool Bold { get; set; }
        public bool Italic { get; set; }
        public string Charset { get; set; }
        public bool Unicode { get; set; }
        public int StretchedHeight { get; set; }
        public bool Smoothed { get; set; }
        public int SuperSampling { get; set; }
        public Padding Padding { get; set; }
        public Vector2 Spacing { get; set; }
        public int OutlineSize { get; set; }
        public float LineHeight { get; set; }
        public float BaseHeight { get; set; }
        public IntVector2 TextureSize { get; set; }
        public bool Packed { get; set; }
        public int AlphaChannel { get; set; }
        public int RedChannel { get; set; }
        public int GreenChannel { get; set; }
        public int BlueChannel { get; set; }
        public Page[] Pages { get; set; }
        public Dictionary<char, Character> Characters { get; set; }
        public Dictionary<Kerning, float> Kernings { get; set; }

        /// <summary>
        /// The offset added between the pair, or 0 when the font has no kerning for it.
        /// </summary>
        public float GetKerning(char first, char second)
        {
            foreach (var pair in Kernings)
            {
                if (pair.Key.FirstCharacter == first && pair.Key.SecondCharacter == second)
                    return pair.Value;
            }
            return 0;
        }
    }
}
