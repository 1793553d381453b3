// Stand-in for TouchScript's PressGesture: a component with the Pressed event (no touch input here).
using System;
using UnityEngine;

namespace TouchScript.Gestures
{
    public class PressGesture : MonoBehaviour
    {
        public event EventHandler<EventArgs> Pressed;
    }
}
