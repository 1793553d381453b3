/*
 * While isLoading is set, rotates a spinner image, falling back to a child named "img_spinner"
 * when no image is assigned.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Elvevan.UI.LoadingSpinner
{
    public class LoadingSpinnerController : MonoBehaviour
    {

        public Image imgSpinner;

        public float spinnerSpeed = 180f;

        public bool isLoading = true;
        // Use this for initialization
        void Start()
        {
            if (imgSpinner == null)
            {
                Transform spinner = transform.Find("img_spinner");
                if (spinner != null)
                {
                    imgSpinner = spinner.GetComponent<Image>();
                }
            }
        }

        // Update is called once per frame
        void Update()
        {
            if (isLoading && imgSpinner != null)
            {
                // A negative Z angle turns clockwise; at the default 180, the image makes half a
                // turn per second.
                imgSpinner.transform.Rotate(0f, 0f, -spinnerSpeed * Time.deltaTime);
            }
        }
    }

}
