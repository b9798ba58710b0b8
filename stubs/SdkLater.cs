// Part of the publisher SDK stand-ins: runs their answers on the next frame, as a network answer
// would arrive, from a hidden object of the scene.
using System;
using System.Collections.Generic;
using UnityEngine;

internal class SdkLater : MonoBehaviour
{
    static SdkLater runner;
    readonly List<Action> pending = new List<Action>();

    internal static void Run(Action answer)
    {
        if (runner == null) runner = new GameObject("SdkLater").AddComponent<SdkLater>();
        runner.pending.Add(answer);
    }

    void Update()
    {
        var answers = pending.ToArray();
        pending.Clear();
        foreach (var answer in answers) answer();
    }
}
