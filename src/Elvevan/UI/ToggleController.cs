using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Elvevan.UI
{
	/// <summary>
	/// A controller for animating toggle, just attach to a toggle object and
	/// connect to the appropriate property
	/// </summary>
	[RequireComponent(typeof(Toggle))]
	public class ToggleController : MonoBehaviour {

		public Toggle toggle;
        public GameObject yellowButton;
        public GameObject offText;
        public GameObject onText;

        // Use this for initialization
        void Start () {
			if (toggle == null) toggle = this.GetComponent<Toggle>();

            // Set positionning of the yellow button
            this.GetComponent<ToggleController>().handleToggle(this.toggle.isOn);

			this.toggle.onValueChanged.AddListener(handleToggle);
		}

		/// <summary>
		/// Moves the yellow knob to the left edge when off, or to the right edge when on, and shows
		/// the matching label.
		/// </summary>
		public void handleToggle(bool isOn)
		{
			// Update toggle visual
			float toggleWidth = this.GetComponent<RectTransform>().sizeDelta.x;
			float yellowWidth = yellowButton.GetComponent<RectTransform>().sizeDelta.x;
            if (!isOn)
			{
                this.yellowButton.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
                this.offText.SetActive(true);
                this.onText.SetActive(false);
            }
			else
			{
				// The offset is the toggle width minus the knob width, so 120 - 50 = 70 puts the
				// knob flush right.
				this.yellowButton.GetComponent<RectTransform>().offsetMin = new Vector2(toggleWidth - yellowWidth, 0);
                this.offText.SetActive(false);
                this.onText.SetActive(true);
            }
		}

	}
}
