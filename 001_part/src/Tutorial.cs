/*
 * Shows each tutorial popup once, named after a game event. RecieveEvent waits briefly, then shows
 * the event's child object only if it hasn't been shown before and no popup is open. Release,
 * collectCoins and goodLuck each also require the previous step's flag (touchDown, release,
 * collectCoins). Showing a popup saves its flag and pauses time, and Close hides it and resumes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Tutorial : MonoBehaviour
{
    public GameObject gameTextObject;

    public Text textToOutput;
    public static string quest = "animal";

    public string lastEvent;

    GameObject item;

    public void RecieveEvent(string ev)
    {
        StartCoroutine(LateEvent(ev));
    }

    IEnumerator LateEvent(string ev)
    {
        // WaitForSeconds uses scaled time, so events received while a popup has timeScale at 0
        // wait until Close restores it.
        yield return new WaitForSeconds(0.02f);
        // A stored flag or an open popup drops the event for good. It isn't queued.
        if (PlayerPrefs.GetInt("tutorial_" + ev, 0) == 0 && item == null)
        {
            bool correct = true;
            switch (ev)
            {
                case "release":
                    if (PlayerPrefs.GetInt("tutorial_touchDown", 0) == 0)
                        correct = false;
                    break;
                case "collectCoins":
                    if (PlayerPrefs.GetInt("tutorial_release", 0) == 0)
                        correct = false;
                    break;
                case "goodLuck":
                    if (PlayerPrefs.GetInt("tutorial_collectCoins", 0) == 0)
                        correct = false;
                    break;
                default:
                    break;
            }

            // The popup is the child whose name matches the event. An unmatched event changes
            // nothing.
            var obj = transform.Find(ev);
            if (correct && obj != null)
            {
                item = obj.gameObject;
                PlayerPrefs.SetInt("tutorial_" + ev, 1);
                item.SetActive(true);
                Time.timeScale = 0;
            }
        }
        yield break;
    }

    public void Close()
    {
        // This step assumes a popup is currently open.
        item.SetActive(false);
        item = null;
        Time.timeScale = 1;
    }

    IEnumerator LateClose()
    {
        yield return new WaitForSeconds(0.1f);
        yield break;
    }
}
