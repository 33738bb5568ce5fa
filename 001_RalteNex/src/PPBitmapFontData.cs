using Cyotek.Drawing.BitmapFont;
using UnityEngine;

/// <summary>
/// One variant of a PPBitmapFont: its description, its page textures and the platform tags it is
/// meant for. The parsed font and the page materials are made on first use.
/// </summary>
[System.Serializable]
public class PPBitmapFontData
{
	public string[] platformTags;
	public TextAsset data;
	public Texture[] textures;
	public float xExtraSpace;
	public float scale = 1f;

	[System.NonSerialized]
	public BitmapFont font;
	[System.NonSerialized]
	public Material[] materials;
}
