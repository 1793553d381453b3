/*
 * Pops a notification object into view with an overshooting scale animation, then hides it about a
 * second after the animation ends. Show and Hide share savedScale, which holds the resting scale,
 * and the handle of the running coroutine. Each of them first stops any running animation and puts
 * the resting scale back, so an interrupted pop never leaves the object shrunk or enlarged.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Elvevan.HM4.Onet
{
    public class NotificationController : MonoBehaviour
    {
        private Vector3 savedScale;
        
        private void Start()
        {
        }

        private void Update()
        {
        }

        private Coroutine showingCoroutine;

        public void Show()
        {
            if (showingCoroutine != null)
            {
                this.StopCoroutine(showingCoroutine);
                this.transform.localScale = this.savedScale;
            }

            this.gameObject.SetActive(true);
            // The current scale is the target to return to; a previous animation stopped mid-way
            // has put its saved scale back first.
            this.savedScale = this.transform.localScale;
            showingCoroutine = StartCoroutine(this.ScaleEaseOutBack(this.transform, 0.3f));
        }

        public void Hide()
        {
            if (showingCoroutine != null)
            {
                this.StopCoroutine(showingCoroutine);
                this.transform.localScale = this.savedScale;
            }
            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// Blends two lerps with the same t, which gives a quadratic curve from zero through a
        /// control point at twice the resting scale: scale = (4t - 3t²) × resting. So t 0.5 gives
        /// 1.0, t 2/3 peaks at about 1.33, and t 1 lands back on 1.0. Lerp clamps t, so the frame
        /// after the duration has passed sets exactly the resting scale.
        /// </summary>
        private IEnumerator ScaleEaseOutBack(Transform transform, float duration)
        {   
            float startTime = Time.time;
            Vector3 startScale = new Vector3(0, 0, 0);
            Vector3 targetScale = savedScale;
            Vector3 easeBackRefScale = Vector3.Scale(savedScale, new Vector3(2,2,2));

            var targetScaleReached = false;

            while (!targetScaleReached)
            {
                float elapsedTime = Time.time - startTime;
                float t = elapsedTime / duration;

                var scaleLerp1 = Vector3.Lerp(startScale, targetScale, t);
                var scaleLerp2 = Vector3.Lerp(easeBackRefScale, targetScale, t);

                transform.localScale = Vector3.Lerp(scaleLerp1, scaleLerp2, t);

                if (elapsedTime > duration)
                {
                    targetScaleReached = true;
                    // Holds the finished pop for one second, then hides the object and restores
                    // its resting scale. A Show with no later Hide therefore closes itself after
                    // about 1.3 seconds.
                    yield return new WaitForSeconds(1f);
                    transform.gameObject.SetActive(false);
                    transform.localScale = this.savedScale;
                }
                else
                {
                    yield return null;
                }
            }
        }
    }
}
