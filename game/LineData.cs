/*
 * Holds serializable settings for a Vectrosity line, covering its type, joins, end cap, textures,
 * texture scale and minimum pixel move.
 */
using System;
using UnityEngine;

[Serializable]
public class LineData
{
	public string EndCapTitle;

	public Vectrosity.LineType lineType;

	public Vectrosity.Joins joins;

	public Vectrosity.EndCap EndCapType;

	public Texture2D EndCapTexture;

	public Texture2D LineTexture;

	public float TextureScale;

	public bool isContinuousTexture;

	public float minPixelMove;
}
