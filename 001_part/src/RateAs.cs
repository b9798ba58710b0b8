/*
 * Star-rating panel. RateAsButton lights the first n of five stars and sends the rating onward,
 * either as a feedback e-mail to an address GetEmail picks from the company name or to the store
 * page. Disabling the panel turns all stars off again.
 */
using UnityEngine;

public class RateAs : MonoBehaviour {
	public GameObject[] starsOn;
	public GameObject[] starsOff;
	string email = "support@publisher03.example";

	void OnDisable(){
		// starsOn and starsOff need at least five entries each, both here and in RateAsButton.
		for (int i = 0; i < 5; i++){
			starsOn[i].SetActive(false);
			starsOff[i].SetActive(true);
		}
	}
	void Awake(){
		email = GetEmail ();
	}
	/// <summary>
	/// Normalises the company name to lowercase with spaces removed before matching, so case and
	/// spacing may differ; a name that matches no case yields an empty result.
	/// </summary>
	string GetEmail(){
		string compName = Application.companyName;
		compName = compName.ToLower ().Replace (" ", "").Trim();
		switch (compName) {
		case "dorsatix":
			compName = "support@publisher01.example";
			break;
		case "talnedex":
			compName = "support@publisher02.example";
			break;

		case "talnelor":
			compName = "support@publisher05.example";
			break;
		case "dalbevex":
			compName = "support@publisher04.example";
			break;
		case "fensazo":
			compName = "support@publisher06.example";
			break;
		case "zendevex":
			compName = "support@publisher08.example";
			break;
		case "briberio":
			compName = "support@publisher07.example";
			break;
		case "lanridor":
			compName = "support@publisher03.example";
			break;
		case "norrotec":
			compName = "support@publisher09.example";
			break;
		case "fenvivo":
			compName = "support@publisher10.example";
			break;
		case "valdatix":
			compName = "support@publisher11.example";
			break;
		case "galnonor":
			compName = "support@publisher12.example";
			break;
		case "torsavia":
			compName = "support@publisher13.example";
			break;
		case "branotor":
			compName = "support@publisher14.example";
			break;
		case "ixsaro":
			compName = "support@publisher16.example";
			break;
		case "melleto":
			compName = "support@publisher15.example";
			break;
		case "calrolor":
			compName = "support@publisher18.example";
			break;

		default:
			compName = string.Empty;
			break;
		}

		return compName;
	}

	public void RateAsButton(int n){
		// n is the star count: 3 turns stars 0 to 2 on and 3 to 4 off, 0 turns all off, and 5
		// turns all on.
		for (int i = 0; i < n; i++){
			starsOn[i].SetActive(true);
			starsOff[i].SetActive(false);
		}
		for (int i = n; i < 5; i++){
			starsOn[i].SetActive(false);
			starsOff[i].SetActive(true);
		}
		// Outside "ValnoNix", 1 to 3 stars open a feedback e-mail and 4 or 5 open the store review
		// page. "ValnoNix" always goes to the Amazon page.
		if(Application.companyName != "ValnoNix")
		{
			// The mail subject is the product name and the body carries the star count.
			if (n < 4)
				Application.OpenURL ("mailto:" + GetEmail () + "?subject=" + Application.productName + "&body=I rate this game at " + n.ToString ());
			else
				Application.OpenURL ("market://details?id=" + Application.bundleIdentifier);
		}
		else
			Application.OpenURL("http://www.amazon.com/gp/mas/dl/android?p=" + Application.bundleIdentifier);
	}
}
