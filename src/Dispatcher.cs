using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs work handed over from other threads on the main thread, in its Update.
/// </summary>
public class Dispatcher : MonoBehaviour
{
    static readonly Queue<Action> pending = new Queue<Action>();

    /// <summary>
    /// Reaching the instance through Singleton creates it; nothing more is needed.
    /// </summary>
    public void Ensure()
    {
    }

    /// <summary>
    /// Queues the action for the next Update; safe from any thread.
    /// </summary>
    public static void RunOnMainThread(Action action)
    {
        lock (pending)
            pending.Enqueue(action);
    }

    void Update()
    {
        while (true)
        {
            Action action;
            lock (pending)
            {
                if (pending.Count == 0)
                    return;
                action = pending.Dequeue();
            }
            action();
        }
    }
}
