using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Elvevan.UI
{
	/// <summary>
	/// GameTimerController, a controller which helps control game timer
	/// the game timer, albeit its timeScale that can go backward.
	/// To modify game timer value directly, use <c>getValue()</c> or <c>setValue(float value)</c>
	/// </summary>
	[RequireComponent(typeof(Slider))]
	public class GameTimerController : MonoBehaviour
	{
        /// <summary>
		/// Invoked when the value lands exactly on maxValue after a change.
		/// </summary>
		public UnityEvent TimerFullEvent;
		/// <summary>
		/// Invoked when the value lands exactly on minValue after a change.
		/// </summary>
		public UnityEvent TimerEmptyEvent;

		private Slider slider;
		/// <summary>
		/// Idicate a <c>timeScale</c>, if <c></c>isPause</c> is <c>false</c>,
		/// then the value passed will be calculated by multplying <c>Time.deltaTime</c>
		/// with <c>timeScale</c>
		/// </summary>
		public float timeScale = 1f;
		/// <summary>
		/// Indicate a state whether the game timer is paused or not
		/// </summary>
		public bool isPaused = true;
		

		void Awake()
		{
			this.slider = transform.gameObject.GetComponent<Slider>();
		}

		void Update()
	    {
			// Starts paused; a timeScale of 0 leaves the value frozen even while the timer runs.
			if (!isPaused && timeScale != 0)
			{
				AddTime(Time.deltaTime * timeScale);
			}
		}

		/// <summary>
		/// Add time to this GameTimer
		/// </summary>
		/// <param name="deltaTime">delta time.
		public void AddTime(float deltaTime)
		{
            float prevValue = slider.value;
			// The Slider clamps the value to its range, so a countdown stops at minValue.
			slider.value += deltaTime;
            // Events fire only on a real change, so a clamped timer at its limit does not fire
            // again every frame.
            if (prevValue != slider.value)
            {
                if (IsTimerFull())
                {
                    if (TimerFullEvent != null) TimerFullEvent.Invoke();
                }
                else
                {
                    if(IsTimerEmpty())
                    {
                        if (TimerEmptyEvent != null) TimerEmptyEvent.Invoke();
                    }
                }
            }
		}
		/// <summary>
		/// Return <c>true</c> if <c></c>value</c> is equal to <c>maxValue</c>
		/// </summary>
		/// <returns></returns>
		public bool IsTimerFull()
		{
			return this.slider.value == this.slider.maxValue;
		}
		/// <summary>
		/// Return <c>true</c> if <c></c>value</c> is equal to <c>minValue</c>
		/// </summary>
		/// <returns></returns>
		public bool IsTimerEmpty()
		{
			return this.slider.value == this.slider.minValue;
		}
		/// <summary>
        /// Start time controller
        /// </summary>
		public void StartTimer()
		{
			this.isPaused = false;
		}
        /// <summary>
        /// Stop time controller
        /// </summary>
		public void StopTimer()
		{
			this.isPaused = true;
		}
		/// <summary>
		/// Set the time passed scale of the game time
		/// </summary>
		/// <param name="timeScale">time scale.
		public void SetTimeScale(float timeScale)
		{
			this.timeScale = timeScale;
		}

		public float getValue()
		{
			return this.slider.value;
		}
		public void setValue(float value)
		{
			this.slider.value = value;
		}
		public float getMinValue()
		{
			return this.slider.minValue;
		}
		public void setMinValue(float value)
		{
			this.slider.minValue = value;
		}
		public float getMaxValue()
		{
			return this.slider.maxValue;
		}
		public void setMaxValue(float value)
		{
			this.slider.maxValue = value;
		}
	}
}
