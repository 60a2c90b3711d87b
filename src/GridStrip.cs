/*
 * Background stripe whose translucent colour alternates between two tints and can be replaced for
 * a time by a highlight colour.
 */
using UnityEngine;
using UnityEngine.UI;

public class GridStrip : MonoBehaviour
{
    public RectTransform rect;
    public Image image;

    /// <summary>
    /// Remembered so that Highlight(false) can restore the stripe's own tint.
    /// </summary>
    bool altColor = false;

    public Color color1 = new Color(1, 1, 1, 30f / 255f);
    public Color color2 = new Color(0, 0, 0, 30f / 255f);

    public void SetColor(bool altColor)
    {
        this.altColor = altColor;
        image.color = this.altColor ? color2 : color1;
    }

    public void Highlight(bool value)
    {
        if (value)
        {
            image.color = ColorManager.Get.highlightColor;
        }
        else
        {
            image.color = altColor ? color2 : color1;
        }
    }
}
