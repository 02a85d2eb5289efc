using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 定时回调: AddTick may be called from any thread (socket callbacks); the callbacks run on the
/// main thread in UpdateTick once their seconds of game time have passed.
/// </summary>
public class TimeControl
{
    public static TimeControl TC;

    class Tick
    {
        public CallbackEvent callback;
        public float time;
    }

    List<Tick> ticks = new List<Tick>();

    public void AddTick(CallbackEvent callback, float time)
    {
        lock (ticks)
        {
            ticks.Add(new Tick { callback = callback, time = time });
        }
    }

    public void UpdateTick()
    {
        List<Tick> due = new List<Tick>();
        lock (ticks)
        {
            for (int i = ticks.Count - 1; i >= 0; i--)
            {
                ticks[i].time -= Time.deltaTime;
                if (ticks[i].time <= 0)
                {
                    due.Insert(0, ticks[i]);
                    ticks.RemoveAt(i);
                }
            }
        }
        for (int i = 0; i < due.Count; i++)
        {
            due[i].callback();
        }
    }
}
