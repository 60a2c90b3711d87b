/*
 * Draws a puzzle's colors into a point-filtered texture shown by a RawImage, one texel per cell.
 * Each Init or SetPixels call destroys the previous texture before making a new one, and Destroy
 * releases it. Data row y is written to texture row height - y - 1, because texture rows count up
 * from the bottom.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class Preview : MonoBehaviour 
{
	public RawImage image;
	public Image background;
	public Image frame;

	private Texture2D texture;

	public void Start () 
	{
	}

	/// <summary>
	/// Makes a fully transparent width x height texture shown at a fixed 100 x 100 size.
	/// </summary>
	public void Init(int width, int height)
	{
		Destroy(texture);
		texture = new Texture2D(width, height, TextureFormat.ARGB32, false);
		for (int y = 0 ; y < height ; y++)
			for (int x = 0 ; x < width ; x++)
				texture.SetPixel(x, height - y - 1, Color.clear);
		texture.filterMode = FilterMode.Point;
		texture.Apply(false);
		image.texture = texture;
		image.rectTransform.sizeDelta = new Vector2(100, 100);
	}

	public void Init(PuzzleData data)
	{
		Destroy(texture);
		texture = new Texture2D(data.width, data.height, TextureFormat.ARGB32, false);
		for (int y = 0 ; y < data.height ; y++)
			for (int x = 0 ; x < data.width ; x++)
				texture.SetPixel(x, data.height - y - 1, data.GetColor(x, y));
		texture.filterMode = FilterMode.Point;
		texture.Apply(false);
		image.texture = texture;
		// Display size equals cell count: a 15 x 10 puzzle gets a 15 x 10 rect.
		image.rectTransform.sizeDelta = new Vector2(data.width, data.height);
	}

	public void Init(SPuzzleData data)
	{
		Destroy(texture);
		texture = new Texture2D(data.width, data.height, TextureFormat.ARGB32, false);
		for (int y = 0 ; y < data.height ; y++)
			for (int x = 0 ; x < data.width ; x++)
				texture.SetPixel(x, data.height - y - 1, data.GetColor(x, y));
		texture.filterMode = FilterMode.Point;
		texture.Apply(false);
		image.texture = texture;
		image.rectTransform.sizeDelta = new Vector2(data.width, data.height);
	}

	public void SetPixel(int x, int y, Color color)
	{
		// Uses the same y flip as Init and uploads the whole texture on every call.
		texture.SetPixel(x, texture.height - y - 1, color);
		texture.Apply();
	}

	public void SetPixels(int width, int height, List<EditorCell> cells)
	{
		Destroy(texture);
		texture = new Texture2D(width, height);

		for (int y = 0 ; y < height ; y++)
		{
			for (int x = 0 ; x < width ; x++)
			{
				// Linear search for each coordinate; cells must hold an entry for every x, y in
				// range, since cell is used without a null check.
				EditorCell cell = cells.Find(c => c.x == x && c.y == y);
				Color color = cell.paintColor;
				// Any non-clear paint is made fully opaque, while clear stays transparent.
				if (color != Color.clear)
					color.a = 1;
				texture.SetPixel(x, height - y - 1, color);
			}
		}

		texture.filterMode = FilterMode.Point;
		texture.Apply();
		image.texture = texture;

		// The longer side scales to 100 units: a 20 x 10 grid gives factor 5, so the image is 100
		// x 50.
		float pixelFactor = width >= height ? 100f / width : 100f / height;
		image.rectTransform.sizeDelta = new Vector2(pixelFactor * width, pixelFactor * height);
		if (background != null)
		{
			background.rectTransform.sizeDelta = new Vector2(pixelFactor * width, pixelFactor * height);
		}
	}

	public void Destroy()
	{
		Destroy(texture);
		texture = null;
		image.texture = null;
	}

}
