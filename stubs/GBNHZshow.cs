// Stands in for the publisher SDK's ads (GBNHZshow). There is no ad network here: Show logs that
// no ad was shown for that placement.
using UnityEngine;

public class GBNHZshow
{
    static readonly GBNHZshow instance = new GBNHZshow();

    public static GBNHZshow Instance { get { return instance; } }

    public void Show(string placement)
    {
        Debug.Log("No ad shown for " + placement + ": no ad network here");
    }
}
