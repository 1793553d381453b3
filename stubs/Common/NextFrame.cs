// Shared by the service stand-ins (not outside code): runs a callback on a later frame of the player loop, as an
// answer from a server or an SDK would come.
using System;
using System.Collections;
using UnityEngine;

namespace StubsCommon
{
    internal class NextFrame : MonoBehaviour
    {
        static NextFrame runner;

        /// <summary>Runs the action on the next frame.</summary>
        internal static void Post(Action action)
        {
            if (runner == null)
            {
                var go = new GameObject("[Services]");
                DontDestroyOnLoad(go);
                runner = go.AddComponent<NextFrame>();
            }
            runner.StartCoroutine(Later(action));
        }

        static IEnumerator Later(Action action)
        {
            yield return null;
            action();
        }
    }
}
