/*
 * Pauses game time while this window exists. Start saves Time.timeScale and sets it to 0, and
 * OnDestroy puts the saved value back.
 */
using UnityEngine;

namespace Elvevan.Match3hexa
{
    public class WBoosterInfo : MonoBehaviour
    {
        float savedTimeScale;

        void Start()
        {
            savedTimeScale = Time.timeScale;
            Time.timeScale = 0;
        }

        void OnDestroy()
        {
            Time.timeScale = savedTimeScale;
        }
    }
}
