/*
 * Colors five star images on or off to show a score given as a fraction from 0 to 1.
 */
using UnityEngine;
using UnityEngine.UI;
using Steamworks;

public class PuzzleRating : MonoBehaviour
{
    public Color colorOn;
    public Color colorOff;
    public Image[] stars;

    public void Start()
    {

    }

    public void Set(float percent)
    {
        // Rounds up: 0.41 × 5 gives 2.05, which lights three stars, so any score above 0 lights at
        // least one.
        int starsNumber = Mathf.CeilToInt(percent * 5);

        stars[0].color = starsNumber >= 1 ? colorOn : colorOff;
        stars[1].color = starsNumber >= 2 ? colorOn : colorOff;
        stars[2].color = starsNumber >= 3 ? colorOn : colorOff;
        stars[3].color = starsNumber >= 4 ? colorOn : colorOff;
        stars[4].color = starsNumber >= 5 ? colorOn : colorOff;
    }
}
