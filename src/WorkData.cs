/*
 * Stores an editor work: metadata plus a 128 by 128 picture of on/off values and colours, on which
 * the puzzle grid is a gridWidth by gridHeight window placed through pictureOffset. Grid accessors
 * translate grid coordinates into picture indexes, while picture accessors index the picture
 * directly. ExportPuzzle copies the window into a PuzzleData, and Save and Load write and read the
 * whole object with BinaryFormatter, reading through a binder that limits which types a file may
 * create.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class WorkData
{
    public PuzzleType type;

    public string id;

    public string title;
    public string author;
    public string tag;

    public int gridWidth;
    public int gridHeight;

    /// <summary>
    /// Row-major over the picture: index = y * pictureWidth + x; the constructor sizes it
    /// pictureWidth * pictureHeight.
    /// </summary>
    public bool[] values;

    public SColor[] colors;

    public int pictureWidth;
    public int pictureHeight;
    /// <summary>
    /// Holds the picture position of grid cell (0,0) negated: with (-44,-44), grid (0,0) is picture
    /// (44,44).
    /// </summary>
    public SVector2 pictureOffset;
    public SColor backgroundColor;
    public SColor[] palette;

    public bool logicallySolvable;
    public bool uniqueSolution;

    public string workshopId;

    public WorkData(
        string title,
        string tag,
        string author,
        int width,
        int height
    )
    {
        this.title = title;
        this.tag = tag;
        this.author = author;

        gridWidth = width;
        gridHeight = height;

        // Needs the ColorManager singleton to exist when a work is created.
        backgroundColor = new SColor(Singleton<ColorManager>.Get.mainColor);
        // The picture size is fixed regardless of the grid width and height passed in; 128 * 128
        // gives 16384 entries per array.
        pictureWidth = 128;
        pictureHeight = 128;
        pictureOffset = new SVector2(new Vector2(-44, -44));

        int count = pictureWidth * pictureHeight;

        values = new bool[count];
        for (int i = 0; i < count; i++)
        {
            values[i] = false;
        }

        colors = new SColor[count];
        for (int i = 0; i < count; i++)
        {
            colors[i] = new SColor(Color.clear);
        }
    }

    public void ResetValues()
    {
        // Both resets rebuild from pictureWidth and pictureHeight, so they also resize the arrays
        // if those fields changed.
        int count = pictureWidth * pictureHeight;
        values = new bool[count];

        for (int i = 0; i < count; i++)
        {
            values[i] = false;
        }
    }

    public void ResetColors()
    {
        int count = pictureWidth * pictureHeight;

        colors = new SColor[count];
        for (int i = 0; i < count; i++)
        {
            colors[i] = new SColor(Color.clear);
        }
    }

    public void SetValues(int width, int height, List<EditorCell> cells)
    {
        // Replaces values with a width by height array indexed y * width + x rather than by
        // pictureWidth; a cell counts as set when its painted colour is not clear. Expects a cell
        // for every coordinate, because Find returns null for a missing one.
        int count = width * height;

        values = new bool[count];

        for (int y = 0; y < height; y++)
        {
            for (int x = 0; x < width; x++)
            {
                EditorCell cell = cells.Find(c => c.x == x && c.y == y);

                values[y * width + x] = cell.cellPainted.color != Color.clear;
            }
        }
    }

    public void SetColors(int width, int height, List<EditorCell> cells)
    {
        // Same layout as SetValues, storing each painted colour.
        int count = width * height;

        colors = new SColor[count];

        for (int y = 0; y < height; y++)
        {
            for (int x = 0; x < width; x++)
            {
                EditorCell cell = cells.Find(c => c.x == x && c.y == y);

                colors[y * width + x] = new SColor(cell.cellPainted.color);
            }
        }
    }

    public void SetGridValue(int x, int y, Color color)
    {
        // Grid to picture index: (y - offset.y) * pictureWidth + x - offset.x. With offset
        // (-44,-44), grid (2,1) gives 45 * 128 + 46 = 5806. Callers keep the grid inside the
        // picture; an x past the row end lands in the next row.
        values[(y - (int)pictureOffset.y) * pictureWidth + x - (int)pictureOffset.x] = color != Color.clear;
    }

    public void SetGridValue(int x, int y, bool value)
    {
        values[(y - (int)pictureOffset.y) * pictureWidth + x - (int)pictureOffset.x] = value;
    }

    public bool GetGridValue(int x, int y)
    {
        return values[(y - (int)pictureOffset.y) * pictureWidth + x - (int)pictureOffset.x];
    }

    public bool GetPictureValue(int x, int y)
    {
        // Picture coordinates, without the offset.
        return values[y * pictureWidth + x];
    }

    public void SetGridColor(int x, int y, Color color)
    {
        colors[(y - (int)pictureOffset.y) * pictureWidth + x - (int)pictureOffset.x] = new SColor(color);
    }

    public Color GetGridColor(int x, int y)
    {
        return colors[(y - (int)pictureOffset.y) * pictureWidth + x - (int)pictureOffset.x].Get();
    }

    public SColor GetGridSColor(int x, int y)
    {
        return colors[(y - (int)pictureOffset.y) * pictureWidth + x - (int)pictureOffset.x];
    }

    public Color GetPictureColor(int x, int y)
    {
        return colors[y * pictureWidth + x].Get();
    }

    public void ReverseGridValues()
    {
        // Flips only the grid window; picture cells outside it keep their values.
        for (int y = 0; y < gridHeight; y++)
        {
            for (int x = 0; x < gridWidth; x++)
            {
                int index = (y - (int)pictureOffset.y) * pictureWidth + x - (int)pictureOffset.x;

                values[index] = !values[index];
            }
        }
    }

    public override string ToString()
    {
        return 
            "title : " + title +
            "\nauthor : " + author +
            "\nwidth : " + gridWidth +
            "\nheight : " + gridHeight;
    }

    public PuzzleData ExportPuzzle()
    {
        // Copies the grid window into the new PuzzleData row-major with stride gridWidth, values
        // first and then colours.
        PuzzleData data = new PuzzleData(this);

        for (int y = 0; y < gridHeight; y++)
        {
            for (int x = 0; x < gridWidth; x++)
            {
                data.values[y * gridWidth + x] = GetGridValue(x, y);
            }
        }

        for (int y = 0; y < gridHeight; y++)
        {
            for (int x = 0; x < gridWidth; x++)
            {
                data.colors[y * gridWidth + x] = GetGridSColor(x, y);
            }
        }

        return data;
    }

    public static void Save(WorkData data, string filepath)
    {
        BinaryFormatter bf = new BinaryFormatter();
        // FileMode.Create overwrites any existing file.
        FileStream fs = File.Open(filepath, FileMode.Create);

        bf.Serialize(fs, data);
        fs.Close();
    }

    public static WorkData Load(string filepath)
    {
        // Returns null when the file does not exist; a type the binder rejects makes Deserialize
        // throw SerializationException.
        WorkData data = null;

        if (File.Exists(filepath))
        {
            BinaryFormatter binaryFormatter = new BinaryFormatter();
            binaryFormatter.Binder = new WorkDataBinder();
            using (FileStream fileStream = File.Open(filepath, FileMode.Open))
            {
                data = (WorkData)binaryFormatter.Deserialize(fileStream);
            }
        }

        return data;
    }

    /// <summary>
    /// Decides which type each serialized type name may become during Load.
    /// </summary>
    private sealed class WorkDataBinder : SerializationBinder
    {
        private static readonly HashSet<string> systemTypes = new HashSet<string>
        {
            "System.Boolean",
            "System.Int32",
            "System.Single",
            "System.Double",
            "System.String",
            "System.Boolean[]",
            "System.Int32[]",
            "System.Single[]",
            "System.String[]"
        };

        public override Type BindToType(string assemblyName, string typeName)
        {
            // Tries the assemblies holding WorkData, SColor and SVector2 first, matched by simple
            // name so version and key differences are ignored, and refuses any delegate type.
            Assembly[] allowedAssemblies =
            {
                typeof(WorkData).Assembly,
                typeof(SColor).Assembly,
                typeof(SVector2).Assembly
            };

            string simpleName = new AssemblyName(assemblyName).Name;

            foreach (Assembly assembly in allowedAssemblies)
            {
                if (assembly.GetName().Name == simpleName)
                {
                    Type type = assembly.GetType(typeName);

                    if (type != null && !typeof(Delegate).IsAssignableFrom(type))
                        return type;
                }
            }

            // Otherwise only the listed primitive and array types are allowed; anything else stops
            // the load with an exception.
            if (systemTypes.Contains(typeName))
                return Type.GetType(typeName);

            throw new SerializationException("Unexpected type in work file: " + typeName);
        }
    }
}
