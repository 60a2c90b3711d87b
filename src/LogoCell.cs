/*
 * Hides a cell's coloured fill on wake and scales it back in, staggered by index.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class LogoCell : MonoBehaviour
{
    public Image frame;
    public Image cellColored;

    public int index = -1;

    public void Awake()
    {
        // Cells left at index -1 keep their fill shown and never animate.
        if (index > -1)
        {
            cellColored.transform.localScale = Vector3.zero;
        }
    }

    public void Color(bool animate)
    {
        if (animate && index > -1)
        {
            // Index 3 starts after 0.5 + 3 × 0.06 = 0.68 seconds.
            var delay = 0.5f + index * 0.06f;

            cellColored.transform.DOScale(1f, 0.3f).SetDelay(delay);
        }
    }

    public void EndAnimation()
    {
        // Passing true completes the running scale tween, snapping the fill to full size.
        cellColored.transform.DOKill(true);
    }

    public void FadeFrame()
    {
        frame.DOFade(0f, 1f);
    }
}
