using DG.Tweening;
using UnityEngine;

/// <summary>
/// A panel that slides up into view and down out of it. A panel that was hidden until it slid in is hidden again
/// once it has slid out; one that is always shown stays (partly) in view.
/// </summary>
public class PanelController : MonoBehaviour
{
    public float inPositionY;
    public float outPositionY;
    public float duration = 0.3f;

    bool hideWhenOut;

    public void TweenIn()
    {
        DOTween.Kill(transform);
        if (!gameObject.activeSelf)
        {
            hideWhenOut = true;
            gameObject.SetActive(true);
        }
        transform.DOLocalMoveY(inPositionY, duration).SetEase(Ease.OutBack);
    }

    public void TweenOut()
    {
        DOTween.Kill(transform);
        transform.DOLocalMoveY(outPositionY, duration).SetEase(Ease.InBack).OnComplete(() =>
        {
            if (hideWhenOut) gameObject.SetActive(false);
        });
    }
}
