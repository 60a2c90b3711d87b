/*
 * Serializable puzzle built from a WorkData: copies its text and grid size, allocates width×height
 * solution and colour arrays, and writes itself with BinaryFormatter. Colours are held as SColor,
 * and each colour entry starts null until set.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

[System.Serializable]
public class PuzzleData
{
    public string title;
    public string author;
    public string tag;

    public int width;
    public int height;

    public bool[] values;

    public SColor[] colors;

    public SColor backgroundColor;

    public PuzzleData(WorkData work)
    {
        title = work.title;
        author = work.author;
        tag = work.tag;

        width = work.gridWidth;
        height = work.gridHeight;

        values = new bool[width * height];
        colors = new SColor[width * height];

        backgroundColor = work.backgroundColor;
    }

    /// <summary>
    /// Cells are stored row by row: in a 5-wide grid, (2, 3) is index 3 * 5 + 2 = 17.
    /// </summary>
    public Color GetColor(int x, int y)
    {
        return colors[y * width + x].Get();
    }

    public static void Save(PuzzleData data, string filepath)
    {
        BinaryFormatter bf = new BinaryFormatter();
        FileStream fs = File.Open(filepath, FileMode.Create);

        bf.Serialize(fs, data);
        fs.Close();
    }
}
