using System;
using System.Collections.Generic;

/// <summary>
/// Messages by key between parts of the game that do not know each other (quest tasks listen here).
/// </summary>
public class MessageBus
{
    readonly Dictionary<string, List<Action<object[]>>> handlers = new Dictionary<string, List<Action<object[]>>>();

    public void Register(string key, Action<object[]> handler)
    {
        List<Action<object[]>> list;
        if (!handlers.TryGetValue(key, out list))
        {
            list = new List<Action<object[]>>();
            handlers[key] = list;
        }
        list.Add(handler);
    }

    public void Unregister(string key, Action<object[]> handler)
    {
        List<Action<object[]>> list;
        if (handlers.TryGetValue(key, out list)) list.Remove(handler);
    }

    public void Send(string key, params object[] args)
    {
        List<Action<object[]>> list;
        if (!handlers.TryGetValue(key, out list)) return;
        foreach (Action<object[]> handler in list.ToArray()) handler(args);
    }
}
