// Stand-in for TouchScript's PressGesture: a component with the Pressed event; the host's "send <object> Press" presses it.
using System;
using UnityEngine;

namespace TouchScript.Gestures
{
    public class PressGesture : MonoBehaviour
    {
        public event EventHandler<EventArgs> Pressed;

        // What a press does: raises Pressed, as a tap on a Button invokes onClick.
        void Press()
        {
            if (isActiveAndEnabled) Pressed?.Invoke(this, EventArgs.Empty);
        }
    }
}
