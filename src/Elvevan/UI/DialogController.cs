using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;

namespace Elvevan.UI
{
	/// <summary>
	/// Controller for dialog some featuring animation on opening and closing
	/// </summary>

	public class DialogController : MonoBehaviour
    {
        /// <summary>
		/// A dialog object which to be animated
		/// </summary>
        public GameObject window;
		/// <summary>
		/// Previouslky invoked dialog controllog
		/// </summary>
        public DialogController prevDialogController;
		/// <summary>
		/// Show animation duration in second
		/// </summary>
		public float showDuration = 0.2f;
		/// <summary>
		/// Hide animation duration in second
		/// </summary>
		public float closeDuration = 0.2f;
		/// <summary>
		/// Allow to press Android back button to dismiss dialog
		/// </summary>
		public bool closableByPressingBack = true;
        /// <summary>
		/// Callback to be executed when <c>Show</c> is called
		/// </summary>
        public UnityEvent openEvent = new UnityEvent();
        /// <summary>
		/// Callback to be executed when <c>Close</c> is called
		/// </summary>
        public UnityEvent closedEvent = new UnityEvent();

        void Awake()
        {
			// Falls back to a child named "window"; if that child is missing, window stays null.
			if (window == null && transform.Find("window") != null)
			{
				window = transform.Find("window").gameObject;
			}
			if(window == null)
			{
				Debug.LogError("DialogController : No Window to be found, there wont be any animation");
			}
            
        }

        void Start()
        {
        }
         
        void Update()
        {
			if (Input.GetKeyDown(KeyCode.Escape) && closableByPressingBack)
			{
				Close();
			}
        }

        /// <summary>
        /// Show this dialog instance, it having a scale animation from 0 to 1.
        /// <c>openEvent</c> is invoked before showing starts
        /// </summary>
        public void Show()
		{
			Show(null);
		}


		public void Show(UnityAction action)
        {
            // openEvent fires before the object becomes active, so listeners such as the game
            // pause run first.
            openEvent.Invoke();
            gameObject.SetActive(true);

            if (window != null)
			{
				// The window grows from zero scale; the action runs only after the grow animation
				// completes.
				window.transform.localScale = new Vector3(0f, 0f, 0f);
				window.transform.DOScale(new Vector3(1f, 1f, 1f), showDuration).OnComplete(() =>
				{
					if (action != null) action();
				});
			}
			else
			{
				if (action != null) action();
			}
			
        }

        public void setPrevious(DialogController prevDialogController)
        {
            this.prevDialogController = prevDialogController;
        }
        /// <summary>
        /// If set to true, pressing Android back button will dismiss this dialog
        /// </summary>
        /// <param name="closeable">closable by pressing back</param>
		public void SetClosableByPressingBack(bool closeable)
		{
			this.closableByPressingBack = closeable;
		}
		/// <summary>
		/// Dissmiss this dialog instance.
		/// With a scale animation from 1 to 0. After animation is complete <c>closeEvent</c> will be invoked and
		/// the <c>gameObject</c> become deactivated
		/// </summary>
		public void Close()
        {
			Close(null);
		}

		/// <summary>
		/// Dissmiss this dialog instance.
		/// With a scale animation from 1 to 0. After animation is complete <c>closeEvent</c> will be invoked and
		/// the <c>gameObject</c> become deactivated
		/// </summary>
		public void Close(UnityAction action)
        {
            if (window != null)
            {
                Vector3 currentScale = window.transform.localScale;
                window.transform.DOScale(new Vector3(0f, 0f, 0f), closeDuration).OnComplete(() =>
                {
                    Hide(action);
                    // The scale is restored after hiding, so the next Show starts from a known
                    // state.
                    window.transform.localScale = currentScale;
                });
            }
            else
			{
				Hide(action);
			}
        }

        private void Hide(UnityAction action)
        {
            gameObject.SetActive(false);
            // Closing a chained dialog reopens the previous one before closedEvent fires.
            if (prevDialogController != null)
            {
                prevDialogController.Show();
            }
            closedEvent.Invoke();
			if (action != null) action();
        }
    }
}
