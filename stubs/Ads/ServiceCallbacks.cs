// Not a stand-in of its own: the queue the service stand-ins (Facebook, Google Mobile Ads,
// Unity Ads, Unity IAP, OneSignal) use to answer on a later frame, as the real services answer
// asynchronously. It runs from the engine's lateTick; an exception in one answer is logged the
// way Unity logs exceptions from callbacks, and the other answers still run.
using System;
using System.Collections.Generic;
using UnityEngine;

internal static class ServiceCallbacks
{
    class Pending
    {
        public int queuedAt;
        public Action action;
    }

    static readonly List<Pending> pending = new List<Pending>();
    static int ticks;
    static bool hooked;
    static bool inTick;

    /// <summary>
    /// Runs the action at the end of the next frame (never the frame it was queued in).
    /// </summary>
    public static void Later(Action action)
    {
        if (!hooked)
        {
            hooked = true;
            EngineHost.lateTick += Tick;
        }
        // Queued from an answer running in this frame's tick: this frame is already over.
        pending.Add(new Pending { queuedAt = inTick ? ticks - 1 : ticks, action = action });
    }

    static void Tick()
    {
        ticks++;
        List<Pending> due = pending.FindAll(p => ticks - p.queuedAt >= 2);
        if (due.Count == 0)
        {
            return;
        }
        pending.RemoveAll(p => due.Contains(p));
        inTick = true;
        foreach (Pending p in due)
        {
            try
            {
                p.action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
        inTick = false;
    }
}
