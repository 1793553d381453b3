/*
 * Lays out the items to memorize before play and closes the window when a countdown ends. One
 * frame after Start, the coroutine sets the timer to three seconds per item and refreshes the
 * label every 0.2 seconds. Update runs the timer down in unscaled time and closes the active
 * window once it reaches -1, and "start" closes it early.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Windows.HO
{
	public class WMemorize : MonoBehaviour
	{
		public TextMeshProUGUI memorizeTimerText;
		/// <summary>
		/// Starts at 100 so Update cannot close the window before the coroutine sets the real time.
		/// </summary>
		float memorizeTimer = 100f;

		void InitWithData (List<GameObject> data)
		{
			int itemCount = data.Count;
			if(HOGameplayManager.HOSearchMode == HOSearchMode.Word)
			{
				for(int i = 0; i < itemCount; i++)
				{
					data[i].transform.position = new Vector2((i % 2) * 200 - 112 + ((i == itemCount - 1 && i % 2 == 0) ? 100 : 0), Mathf.Floor((itemCount - 1) /2f) * 30 - Mathf.Floor(i / 2f) * 60 + 30);
					data[i].transform.SetParent(transform, false);
				}
			}
			else
			{
				int x = 0;
				int y = 0;
				for(int i = 0; i < itemCount; i++)
				{
					// Three columns 180 apart; a short last row shifts right 90 per missing slot,
					// e.g. 7 items leave one slot and shift it 180 to centre it.
					data[i].transform.position = new Vector2(x * 180 - 172 +  ((itemCount % 3 != 0 && Mathf.Floor(itemCount / 3f) == y) ? (90) * (3 - itemCount % 3) : 0), y * -100 + Mathf.Floor((itemCount - 1) / 3f) * 50 + 30);
					x++;
					if (x > 2)
					{
						x = 0;
						y++;
					}
					data[i].transform.SetParent(transform, false);
				}
			}
		}

		void Start ()
		{
			StartCoroutine (UpdateTimerText ());
		}

		void Update () 
		{
			if (memorizeTimer > -1f) {
				memorizeTimer -= Time.unscaledDeltaTime;
			} else {
				Singleton<Core>.Instance.windowManager.CloseActiveWindow ();
			}
		}

		IEnumerator UpdateTimerText ()
		{
			yield return null;
			memorizeTimer = 3f * HOUtilities.GetTotalItems ();
			while (memorizeTimer > -1f) {
				memorizeTimerText.text = "Game will start in " + Mathf.CeilToInt (memorizeTimer) + " s";
				yield return new WaitForSeconds (0.2f);
			}
		}

		#region Closing Event
		void OnWindowClosed ()
		{
			StopCoroutine (UpdateTimerText ());
		}
		#endregion

		public void OnButtonClick (string btnName)
		{
			SoundManager.PlaySFX("button_click");
			switch (btnName) {
			case "start":
				Singleton<Core>.Instance.windowManager.CloseActiveWindow ();
				break;
			}
		}
	}
}
