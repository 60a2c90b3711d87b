/*
 * Serializable copy of a Color's four float channels; Get rebuilds the Color.
 */
using UnityEngine;

[System.Serializable]
public class SColor
{
    public float r;
    public float g;
    public float b;
    public float a;

    public SColor(Color color)
    {
        r = color.r;
        g = color.g;
        b = color.b;
        a = color.a;
    }

    public Color Get()
    {
        return new Color(r, g, b, a);
    }
}
