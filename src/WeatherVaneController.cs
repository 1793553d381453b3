/*
 * Swings the object toward a Y rotation of 35 or -35 degrees and back over 2 seconds, forever,
 * with the side picked at random once.
 */
using UnityEngine;
using DG.Tweening;

public class WeatherVaneController : MonoBehaviour
{
    void Start()
    {
        transform.DORotate(new Vector3(0, Random.value < 0.5f ? 35 : -35, 0), 2, RotateMode.Fast).SetLoops(-1, LoopType.Yoyo);
    }
}
