/*
 * Instance finds the AdsCounter in the scene on first use and caches it, searching again while
 * none is found.
 */
using UnityEngine;
using UnityEngine.UI;

public class AdsCounter : MonoBehaviour {
	private static AdsCounter _instance;
	float adsTimer = -1;
	
	public static AdsCounter Instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = FindObjectOfType<AdsCounter>();
			}
			return _instance;
		}
	}

    public void Update () {
	}
	
	public void ADSCounter(string type){
	}
}
