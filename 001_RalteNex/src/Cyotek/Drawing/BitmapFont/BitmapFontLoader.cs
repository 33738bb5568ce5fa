/*
 * Parses the text form of a bitmap font description into a BitmapFont. Each line is split into
 * space-separated key=value tokens. The first token picks the record kind (info, common, page,
 * char or kerning), and named lookups pull typed values out of the remaining tokens.
 * LoadFontFromFile checks the first line and hands the path to LoadFontFromTextFile, which reads
 * the whole text and calls LoadFontFromText with no extra spacing and a scale of 1. Glyph metrics,
 * kerning amounts and line and base heights can be scaled, while glyph texture rectangles stay in
 * texture pixels. The structs at the end hold the per-glyph, kerning, padding and page values.
 */
using System;
using System.IO;
using UnityEngine;
using System.Collections.Generic;

using RalteNex;

using Padding = Cyotek.Drawing.BitmapFont.Padding;
using Character = Cyotek.Drawing.BitmapFont.Character;
using Kerning = Cyotek.Drawing.BitmapFont.Kerning;

namespace Cyotek.Drawing.BitmapFont
{
    public static class BitmapFontLoader
    {
        static Dictionary<string, int> mapDict;
        /// <summary>
        /// Only the first line is inspected here. A file whose first line does not begin with "info
        /// " is rejected with InvalidOperationException, and so is an empty file, where ReadLine
        /// returns null. Parsing is handed to LoadFontFromTextFile, which reads the path again
        /// itself.
        /// </summary>
        public static BitmapFont LoadFontFromFile(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                throw new ArgumentNullException("fileName", "File name not specified");
            }
            else if (!File.Exists(fileName))
            {
                throw new FileNotFoundException(string.Format("Cannot find file '{0}'", fileName), fileName);
            }

            BitmapFont font;

            using (FileStream stream = File.OpenRead(fileName))
            {
                using (TextReader reader = new StreamReader(stream))
                {
                    string line = reader.ReadLine();

                    if (line != null && line.StartsWith("info "))
                    {
                        font = LoadFontFromTextFile(fileName);
                    }
                    else
                    {
                        throw new InvalidOperationException("Unknown file format.");
                    }
                }
            }

            return font;
        }

        /// <summary>
        /// Builds the font in one pass over the lines, and lines whose first token is not a known
        /// record kind are ignored. xExtraSpace is added to every glyph's xadvance before scaling,
        /// so xadvance=10 with xExtraSpace=2 and scale=0.5 gives an advance of (10+2)*0.5 = 6.
        /// </summary>
        public static BitmapFont LoadFontFromText(string text, float xExtraSpace, float scale)
        {
            // Sorted by page id so that Pages ends up in ascending id order whatever order the
            // page lines come in. A repeated id makes Add throw ArgumentException.
            SortedDictionary<int, Page> pageDict = new SortedDictionary<int, Page>();
            Dictionary<Kerning, float> kerningDict = new Dictionary<Kerning, float>();
            Dictionary<char, Character> charDict = new Dictionary<char, Character>();

            BitmapFont font = new BitmapFont();

            using (StringReader reader = new StringReader(text))
            {
                string line = reader.ReadLine();
                string[] parts;

                while (line != null)
                {
                    parts = Split(line, ' ');

                    if (parts.Length > 0)
                    {
                        switch (parts[0])
                        {
                            case "info":
                                font.FamilyName = GetNamedString(parts, "face");
                                font.FontSize = GetNamedInt(parts, "size");
                                font.Bold = GetNamedBool(parts, "bold");
                                font.Italic = GetNamedBool(parts, "italic");
                                font.Charset = GetNamedString(parts, "charset");
                                font.Unicode = GetNamedBool(parts, "unicode");
                                font.StretchedHeight = GetNamedInt(parts, "stretchH");
                                font.Smoothed = GetNamedBool(parts, "smooth");
                                font.SuperSampling = GetNamedInt(parts, "aa");

                                // padding must hold four and spacing two comma-separated integers;
                                // ParsePadding shows the order in which the four are read.
                                font.Padding = ParsePadding(GetNamedString(parts, "padding"));
                                font.Spacing = ParsePoint(GetNamedString(parts, "spacing"));

                                font.OutlineSize = GetNamedInt(parts, "outline");
                                break;
                            case "common":
                                font.LineHeight = GetNamedInt(parts, "lineHeight");
                                font.BaseHeight = GetNamedInt(parts, "base");
                                font.TextureSize = new IntVector2(GetNamedInt(parts, "scaleW"), GetNamedInt(parts, "scaleH"));
                                font.Packed = GetNamedBool(parts, "packed");
                                font.AlphaChannel = GetNamedInt(parts, "alphaChnl");
                                font.RedChannel = GetNamedInt(parts, "redChnl");
                                font.GreenChannel = GetNamedInt(parts, "greenChnl");
                                font.BlueChannel = GetNamedInt(parts, "blueChnl");
                                break;
                            case "page":
                                int id = GetNamedInt(parts, "id");
                                string fileName = GetNamedString(parts, "file");

                                pageDict.Add(id, new Page(id, fileName));
                                break;
                            case "char":
                            {
                                Character c = new Character();

                                // The id is cast straight to char, so each glyph is keyed by a
                                // single UTF-16 code unit.
                                c.Char = (char)GetNamedInt(parts, "id");
                                c.Bounds = new IntRect(GetNamedInt(parts, "x"), GetNamedInt(parts, "y"), GetNamedInt(parts, "width"), GetNamedInt(parts, "height"));
                                c.Offset = new Vector2(GetNamedInt(parts, "xoffset"), GetNamedInt(parts, "yoffset"));
                                c.XAdvance = GetNamedInt(parts, "xadvance") + xExtraSpace;
                                c.TexturePage = GetNamedInt(parts, "page");
                                c.Channel = GetNamedInt(parts, "chnl");

                                // Width and Height start as copies of the rectangle size so that
                                // they can be scaled below, while Bounds keeps unscaled texture
                                // pixel coordinates.
                                c.Width = c.Bounds.width;
                                c.Height = c.Bounds.height;

                                c.ApplyScale(scale);

                                // A second char line with the same id makes Add throw
                                // ArgumentException.
                                charDict.Add(c.Char, c);
                            }
                                break;
                            case "kerning":
                                Kerning k = new Kerning((char)GetNamedInt(parts, "first"), (char)GetNamedInt(parts, "second"), GetNamedInt(parts, "amount"));
                                k.ApplyScale(scale);

                                // Kerning is a struct compared by its fields, so an entry is
                                // skipped only when both characters and the scaled amount match a
                                // stored key.
                                if (!kerningDict.ContainsKey(k))
                                {
                                    kerningDict.Add(k, k.Amount);
                                }

                                break;
                        }
                    }

                    line = reader.ReadLine();
                }
            }

            font.Pages = ToArray(pageDict.Values);
            font.Characters = charDict;
            font.Kernings = kerningDict;

            // Glyph and kerning values were scaled as each line was read, and the two font-wide
            // heights are scaled once here. Spacing, padding, texture size and font size stay
            // unscaled.
            if (scale != 1)
            {
                font.LineHeight *= scale;
                font.BaseHeight *= scale;
            }

            return font;
        }

        public static BitmapFont LoadFontFromTextFile(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                throw new ArgumentNullException("fileName", "File name not specified");
            }
            else if (!File.Exists(fileName))
            {
                throw new FileNotFoundException(string.Format("Cannot find file '{0}'", fileName), fileName);
            }

            // The text is read through PPIO and parsed with no extra advance and no scaling.
            return LoadFontFromText(PPIO.ReadAllText(fileName), 0f, 1f);
        }

        /// <summary>
        /// Any non-zero integer counts as true, so "1" gives true and "0" gives false.
        /// </summary>
        private static bool GetNamedBool(string[] parts, string name)
        {
            return GetNamedInt(parts, name) != 0;
        }

        /// <summary>
        /// A missing key yields an empty string, which Convert.ToInt32 rejects with
        /// FormatException. Every integer and bool key read by the loader must therefore be
        /// present; only the string lookups tolerate absence.
        /// </summary>
        private static int GetNamedInt(string[] parts, string name)
        {
            return Convert.ToInt32(GetNamedString(parts, name));
        }

        /// <summary>
        /// Returns the value of the first token whose text before '=' matches name, ignoring case,
        /// with one surrounding pair of double quotes removed. Tokens without '=', such as the
        /// record kind, are skipped. For example, face="Arial Bold" yields Arial Bold. When no
        /// token matches, the result is an empty string.
        /// </summary>
        private static string GetNamedString(string[] parts, string name)
        {
            string result = string.Empty;
            name = name.ToLowerInvariant();

            foreach (var part in parts)
            {
                int index = part.IndexOf("=");

                if (index != -1)
                {
                    string partName = part.Substring(0, index).ToLowerInvariant();
                    string value = part.Substring(index + 1);

                    if (partName == name)
                    {
                        if (value.StartsWith("\"") && value.EndsWith("\""))
                        {
                            value = value.Substring(1, value.Length - 2);
                        }

                        result = value;
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Values are read in the order top, right, bottom, left, so "1,2,3,4" gives Top 1, Right
        /// 2, Bottom 3, Left 4. Fewer than four values throws IndexOutOfRangeException.
        /// </summary>
        static Padding ParsePadding(string s)
        {
            var parts = s.Split(',');

            return new Padding
            {
                Left = Convert.ToInt32(parts[3].Trim()),
                Top = Convert.ToInt32(parts[0].Trim()),
                Right = Convert.ToInt32(parts[1].Trim()),
                Bottom = Convert.ToInt32(parts[2].Trim())
            };
        }

        /// <summary>
        /// Reads "x,y", so "1,2" gives (1, 2).
        /// </summary>
        static Vector2 ParsePoint(string s)
        {
            var parts = s.Split(',');

            return new Vector2
            {
                x = Convert.ToInt32(parts[0].Trim()),
                y = Convert.ToInt32(parts[1].Trim())
            };
        }

        /// <summary>
        /// Splits the specified string into a string array, splitting at the specified delimiter.
        /// This splitter ignores data in quotes
        /// </summary>
        /// <param name="s">String to split</param>
        /// <param name="delimiter">Delimiter character</param>
        private static string[] Split(string s, char delimiter)
        {
            string[] results;

            // Only lines that contain a double quote take the scanning path. The plain path drops
            // empty tokens caused by repeated spaces, whereas the scanning path keeps them as
            // empty strings; GetNamedString ignores those because they have no '='.
            if (s.Contains("\""))
            {
                int split = -1;
                List<string> strings = new List<string>();

                do
                {
                    // Each pass looks for the next quote pair and the next delimiter after the
                    // last split point. If that delimiter lies between the quotes, the token is
                    // stretched to the first delimiter after the closing quote. Tracing info
                    // face="Arial Bold" size=32: pass one yields info, pass two finds the space
                    // inside the quotes and yields face="Arial Bold", and pass three finds no
                    // delimiter, runs to the end and yields size=32.
                    int quote = s.IndexOf("\"", split + 1);
                    int end = s.IndexOf("\"", quote + 1);

                    // if not found, move to end of string
                    int pos = s.IndexOf(delimiter, split + 1);

                    if (pos == -1)
                    {
                        pos = s.Length;
                    }

                    bool passThrough = quote != -1 && pos > quote && pos < end;

                    // if close quote detected
                    if (passThrough)
                    {
                        pos = s.IndexOf(delimiter, end + 1);

                        if (pos == -1)
                        {
                            pos = s.Length;
                        }
                    }

                    strings.Add(s.Substring(split + 1, pos - split - 1));

                    if (passThrough)
                    {
                        // Stepping back one makes the IndexOf below land on the delimiter that
                        // ended this quoted token instead of skipping past it. When pos is the
                        // string length, that IndexOf returns -1 and ends the loop.
                        split = pos - 1;
                    }

                    split = s.IndexOf(delimiter, split + 1);
                } while (split != -1);

                results = strings.ToArray();
            }
            else
            {
                results = s.Split(new char[] { delimiter }, StringSplitOptions.RemoveEmptyEntries);
            }

            return results;
        }

        /// <summary>
        /// Copies the values in the collection's own order, which for the sorted page values is
        /// ascending page id.
        /// </summary>
        private static T[] ToArray<T>(ICollection<T> values)
        {
            T[] result = new T[values.Count];

            values.CopyTo(result, 0);

            return result;
        }
    }

    /// <summary>
    /// Per-glyph metrics. After ApplyScale, Width, Height, Offset and XAdvance are in scaled units,
    /// while Bounds, Char, Channel and TexturePage keep their parsed values.
    /// </summary>
    public struct Character
    {
        public int Channel;
        public IntRect Bounds;
        public Vector2 Offset;
        public float Width;
        public float Height;
        public char Char;
        public int TexturePage;
        public float XAdvance;

        public void ApplyScale(float scale)
        {
            // A scale of exactly 1 returns early and leaves every field as parsed.
            if (scale == 1) return;

            XAdvance *= scale;
            Width *= scale;
            Height *= scale;
            Offset.x *= scale;
            Offset.y *= scale;
        }

        public override string ToString()
        {
            return Char.ToString();
        }
    }

    /// <summary>
    /// Kerning for the ordered pair FirstCharacter then SecondCharacter. LoadFontFromText uses the
    /// whole struct as the dictionary key and stores Amount again as the value.
    /// </summary>
    public struct Kerning
    {
        public char FirstCharacter;
        public char SecondCharacter;
        public float Amount;

        public Kerning(char firstCharacter, char secondCharacter, float amount)
        {
            FirstCharacter = firstCharacter;
            SecondCharacter = secondCharacter;
            Amount = amount;
        }

        public void ApplyScale(float scale)
        {
            if (scale == 1) return;

            Amount *= scale;
        }

        public override string ToString()
        {
            return string.Format("{0} to {1} = {2}", FirstCharacter, SecondCharacter, Amount);
        }
    }

    /// <summary>
    /// The constructor and ToString take the sides as left, top, right, bottom, while ParsePadding
    /// reads the text as top, right, bottom, left.
    /// </summary>
    public struct Padding
    {
        public float Top;
        public float Left;
        public float Right;
        public float Bottom;

        public Padding(float left, float top, float right, float bottom)
        {
            Top = top;
            Left = left;
            Right = right;
            Bottom = bottom;
        }

        public override string ToString()
        {
            return string.Format("{0}, {1}, {2}, {3}", Left, Top, Right, Bottom);
        }
    }

    /// <summary>
    /// ToString shows the id followed by only the file-name part of FileName, for example 2
    /// (page.png).
    /// </summary>
    public struct Page
    {
        public Page(int id, string fileName)
        {
            FileName = fileName;
            Id = id;
        }

        public override string ToString()
        {
            return string.Format("{0} ({1})", Id, Path.GetFileName(FileName));
        }

        public string FileName { get; set; }

        public int Id { get; set; }
    }
}
