// Stand-in for UnityMainThreadDispatcher (PimDeWitte): queued actions run on the main thread on the next frame.
using System;
using StubsCommon;
using UnityEngine;

public class UnityMainThreadDispatcher : MonoBehaviour
{
    static UnityMainThreadDispatcher instance;

    public static UnityMainThreadDispatcher Instance()
    {
        if (instance == null)
        {
            var go = new GameObject("[UnityMainThreadDispatcher]") { hideFlags = HideFlags.HideAndDontSave };
            DontDestroyOnLoad(go);
            instance = go.AddComponent<UnityMainThreadDispatcher>();
        }
        return instance;
    }

    public void Enqueue(Action action) => NextFrame.Post(action);
}
