/*
 * Fills a preview card's theme and size labels, then saves a 300 x 300 screenshot, centered on
 * this object's position taken as screen pixels, as a PNG file. Capture starts a coroutine that
 * waits for end of frame so the frame is fully drawn before ReadPixels. The cursor is hidden
 * during the read, and onCapture is called once the file is written.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine.UI;

public class WorkshopPreview : MonoBehaviour 
{
	public Text labelTheme;
	public Text labelSize;
	public Text labelSizeShadow;

	public delegate void OnCapture();
	public OnCapture onCapture;

	public void Init(string theme, int col, int row)
	{
		labelTheme.text = theme;
		labelSize.text = "<color=#FFAE00FF>PUZZLE</color> " + col + " x " + row;
		labelSizeShadow.text = "PUZZLE " + col + " x " + row;
	}

	public void Capture(string filepath)
	{
		StartCoroutine(RCapture(filepath));
	}

	public IEnumerator RCapture(string filepath)
	{
		yield return new WaitForEndOfFrame();

		Cursor.visible = false;

		int width = 300;
		int height = 300;
		float startX = transform.position.x - 150;
		float startY = transform.position.y - 150;
		Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
		tex.ReadPixels(new Rect(startX, startY, width, height), 0, 0);
		tex.Apply();
		byte[] bytes = tex.EncodeToPNG();
		GameObject.Destroy(tex);
		File.WriteAllBytes(filepath, bytes);

		Cursor.visible = true;

		if (onCapture != null)
			onCapture();
	}
}
