/*
 * Title label that, when shown, drops into place from 100 units above after 2.5 s and fades in
 * from transparent after 3 s, each over 2 s.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Title : MonoBehaviour
{
    public Image image;
    public Text label;
    public Outline outline;

    public void Init()
    {
        label.color = new Color(1, 1, 1, 0);
    }

    public void Show(string text)
    {
        label.text = text;
        label.color = new Color(1, 1, 1, 0);
        label.DOFade(1f, 2f).SetDelay(3f);

        Vector2 pos = transform.localPosition;
        transform.localPosition = pos + Vector2.up * 100;
        transform.DOLocalMoveY(pos.y, 2f).SetEase(Ease.OutBack).SetDelay(2.5f);
    }
}
