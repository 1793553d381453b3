using DG.Tweening;
using UnityEngine;

/// <summary>
/// A panel that slides up into view and down out of it.
/// </summary>
public class PanelController : MonoBehaviour
{
    public float inPositionY;
    public float outPositionY;
    public float duration = 0.3f;

    public void TweenIn()
    {
        transform.DOLocalMoveY(inPositionY, duration).SetEase(Ease.OutBack);
    }

    public void TweenOut()
    {
        transform.DOLocalMoveY(outPositionY, duration).SetEase(Ease.InBack);
    }
}
