/*
 * Serializable reference orthographic size and pixels-per-unit pair, plus a Slider subclass.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class PerfectOverride
{
    public int referenceOrthographicSize;
    public float referencePixelsPerUnit;
}

public class MinimumSlider: Slider
{
    public int plop;
}
