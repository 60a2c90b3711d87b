/*
 * A clue number label whose integer value lives in its Text. It is restyled every frame from the
 * faded and lighted flags, can be resized in proportion to its starting size, and can shrink away.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Number : MonoBehaviour
{
    public Color colorNormal = Color.white;
    public Color colorLighted = Color.cyan;

    public Text text;
    public bool faded;
    public bool lighted;

    public bool showLighted = true;
    public bool showFaded = true;

    int maxSize;
    int fontMaxSize;
    Outline outline;

    /// <summary>
    /// The value is stored only as text, so the getter parses it and needs the label to hold an
    /// integer.
    /// </summary>
    public int Value
    {
        set { text.text = value.ToString(); }
        get { return int.Parse(text.text); }
    }

    public void Awake()
    {
        outline = GetComponent<Outline>();
        maxSize = (int)GetComponent<RectTransform>().sizeDelta.x;
        fontMaxSize = text.fontSize;
    }

    /// <summary>
    /// Scales the font with the box using the sizes captured in Awake, so Awake must have run
    /// first. With a starting width of 100 and font size 40, SetSize(50) gives font size 20.
    /// </summary>
    public void SetSize(int value)
    {
        GetComponent<RectTransform>().sizeDelta = new Vector2(value, value);
        text.fontSize = (int)((float)value / maxSize * fontMaxSize);
    }

    public void Update()
    {
        Color c = (showLighted && lighted) ? colorLighted : colorNormal;
        text.color = new Color(c.r, c.g, c.b, (showFaded && faded) ? 0.35f : 1f);

        if (showFaded)
        {
            outline.enabled = !faded;
            text.fontStyle = faded ? FontStyle.Normal : FontStyle.Bold;
        }
        else
        {
            outline.enabled = true;
            text.fontStyle = FontStyle.Bold;
        }
    }

    public void Hide()
    {
        transform.DOScale(0, 1.5f).SetDelay(0f);
    }
}
