/*
 * Serializable x/y pair copied from a Vector2 or another SVector2.
 */
using UnityEngine;

[System.Serializable]
public class SVector2
{
    public float x;
    public float y;

    public SVector2(Vector2 v)
    {
        x = v.x;
        y = v.y;
    }

    public SVector2(SVector2 copy)
    {
        x = copy.x;
        y = copy.y;
    }
}
