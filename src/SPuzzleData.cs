/*
 * Puzzle asset counterpart of PuzzleData: Init copies its fields and turns each SColor into a
 * Color, but doesn't set id.
 */
using UnityEngine;

public class SPuzzleData : ScriptableObject
{
    public string id;

    public string title;
    public string author;
    public string tag;

    public int width;
    public int height;

    public bool[] values;

    public Color[] colors;

    public Color backgroundColor;

    public void Init(PuzzleData data)
    {
        title = data.title;
        author = data.author;
        tag = data.tag;

        width = data.width;
        height = data.height;

        // The values array is shared with data, not copied.
        values = data.values;
        colors = System.Array.ConvertAll(data.colors, c => c.Get());

        backgroundColor = data.backgroundColor.Get();
    }

    public Color GetColor(int x, int y)
    {
        // Same row-major layout as PuzzleData.GetColor.
        return colors[y * width + x];
    }
}
