// Stands in for the publisher SDK's start (GBNHZinit). Its remote settings and ad data can't load
// here: the policy address is "", and each load listener hears false once, on a later frame.
using System;
using System.Collections.Generic;

public static class GBNHZinit
{
    static readonly List<Action<bool>> listeners = new List<Action<bool>>();

    public static string GetUrlPolicy()
    {
        return string.Empty;
    }

    public static void AddOnLoadListener(Action<bool> listener)
    {
        listeners.Add(listener);
        SdkLater.Run(() => { if (listeners.Remove(listener)) listener(false); });
    }

    public static void RemoveOnLoadListener(Action<bool> listener)
    {
        listeners.Remove(listener);
    }
}
