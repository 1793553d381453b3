/*
 * Help window for solitaire with two pages of item containers. The arrow buttons swap which
 * containers and which arrow are visible, and ok or close dismiss the window.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using Lean.Localization;

namespace Windows.Solitaire
{
    public class WSolitaireHelp : MonoBehaviour
    {
        private void Start()
        {
        }

        public void OnButtonClick(string btnName)
        {
            SoundManager.PlaySFX("button_click");

            switch (btnName)
            {
                case "ok":
                case "close":
                    GetComponent<WindowController>().CloseWindow();
                    break;

                case "left_arrow":
                    // The left arrow shows the first page (Wood, Tool and Stone). It hides itself
                    // and shows the right arrow, so only the arrow leading to the other page is
                    // visible.
                    transform.Find("Left Arrow").gameObject.SetActive(false);
                    transform.Find("Right Arrow").gameObject.SetActive(true);

                    // Children are found by path on every click. Transform.Find returns null for a
                    // missing name, so renaming a child in the hierarchy makes these lines throw.
                    transform.Find("Item Container/Wood Container").gameObject.SetActive(true);
                    transform.Find("Item Container/Tool Container").gameObject.SetActive(true);
                    transform.Find("Item Container/Stone Container").gameObject.SetActive(true);
                    transform.Find("Item Container/Sand Container").gameObject.SetActive(false);
                    transform.Find("Item Container/Water Container").gameObject.SetActive(false);
                    break;

                case "right_arrow":
                    // Mirrors the left case: Sand and Water are shown, and the first three
                    // containers are hidden.
                    transform.Find("Left Arrow").gameObject.SetActive(true);
                    transform.Find("Right Arrow").gameObject.SetActive(false);

                    transform.Find("Item Container/Wood Container").gameObject.SetActive(false);
                    transform.Find("Item Container/Tool Container").gameObject.SetActive(false);
                    transform.Find("Item Container/Stone Container").gameObject.SetActive(false);
                    transform.Find("Item Container/Sand Container").gameObject.SetActive(true);
                    transform.Find("Item Container/Water Container").gameObject.SetActive(true);
                    break;
            }
        }

        private void OnWindowClosed()
        {
        }
    }
}
