// Stands in for the publisher SDK's analytics (LANRIDORFlurry). There is no analytics service
// here, so each event is logged through Debug.Log with its name and value.
using UnityEngine;

public class LANRIDORFlurry
{
    static readonly LANRIDORFlurry instance = new LANRIDORFlurry();

    public static LANRIDORFlurry Instance { get { return instance; } }

    public void pSetEventStr(string eventName)
    {
        Debug.Log("Analytics event: " + eventName);
    }

    public void pSetEventKeyVal(string eventName, string value)
    {
        Debug.Log("Analytics event: " + eventName + " = " + value);
    }
}
