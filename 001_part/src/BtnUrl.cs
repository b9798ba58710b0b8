/*
 * Opens publisher web pages chosen by Application.companyName. OpenPolicy opens the URL from
 * GBNHZinit.GetUrlPolicy, replacing it with a per-company address when it is shorter than 10
 * characters. OpenGameURL opens either this app's store listing or, when isMoreGames is set, the
 * company's developer catalogue page.
 */
using UnityEngine;
using UnityEngine.UI;

public class BtnUrl : MonoBehaviour {
	
	/// <summary>
	/// Selects between this app's store listing and the publisher catalogue in OpenGameURL.
	/// </summary>
	public bool isMoreGames;


	public void OpenPolicy(){
		string url = GBNHZinit.GetUrlPolicy ();
		// Values of 10 or more characters are opened as given; shorter ones go through the company
		// table below.
		if (url.Length < 10) {
			// Spaces are removed before the match, so a company name such as "Brine Lix" still
			// matches "DorsaTix".
			string companyName = Application.companyName.Replace (" ", "");
			switch (companyName) {
			// The match is case-sensitive, and a name that matches no case keeps the short value
			// from GetUrlPolicy, which is then opened unchanged.
			case "DorsaTix":
				url = "https://publisher01.example/privacy-policy";
				break;
			case "TalneDex":
				url = "http://publisher02.example/privacy-policy";
				break;
			case "LANRIDOR":
				url = "http://publisher03.example/privacy-policy";
				break;
			case "DalbeVex":
				url = "http://publisher04.example/privacy-policy";
				break;
			case "TalneLor":
				url = "http://publisher05.example/privacy-policy";
				break;
			case "FensaZo":
				url = "http://publisher06.example/privacy-policy";
				break;
			case "BribeRio":
				url = "https://publisher07.example/privacy-policy";
				break;
			case "ZendeVex":
				url = "https://publisher08.example/privacy-policy";
				break;
			case "NorroTec":
				url = "https://publisher09.example/privacy-policy";
				break;

			case "FenviVo":
				url = "https://publisher10.example/privacy-policy";

				break;
			case "ValdaTix":
				url = "https://publisher11.example/privacy-policy";
				break;

			case "GalnoNor":
				url = "https://publisher12.example/privacy-policy";
				break;
			case "TorsaVia":
				url = "https://publisher13.example/privacy-policy";
				break;
			case "BranoTor":
				url = "https://publisher14.example/privacy-policy";
				break;
			case "MelleTo":
				url = "https://publisher15.example/privacy-policy";
				break;
			case "IxsaRo":
				url = "https://publisher16.example/privacy-policy";
				break;
			case "ValreZa":
				url = "https://publisher17.example/privacy-policy";
				break;
			case "CalroLor":
				url = "https://publisher18.example/privacy-policy";
				break;
			case "TorroVik":
				url = "https://publisher19.example/privacy-policy";
				break;
			case "CalmeVex":
				url = "https://publisher20.example/privacy-policy";
				break;
			case "EvveNor":
				url = "https://publisher21.example/privacy-policy";
				break;
			case "QuasaTo":
				url = "https://publisher22.example/privacy-policy";
				break;
			case "MelveVan":
				url = "https://publisher23.example/privacy-policy";
				break;
			case "LannoVex":	
				url = "https://publisher24.example/privacy-policy";
				break;
			case "BranoNex":	
				url = "https://publisher25.example/privacy-policy";
				break;
			case "DraleVan":
				url = "https://publisher26.example/privacy-policy";
				break;
			}
		}
		// Every path reaches this call: a matched case, an unmatched name and a long fetched URL
		// alike.
		Application.OpenURL(url);
	}
	/// <summary>
	/// In the catalogue branch, the if-else chain tests space-free names in order and opens the
	/// first match's page; two names share one page, and a name that matches none opens nothing.
	/// </summary>
	public void OpenGameURL(){
		if (!isMoreGames) { 
			if(Application.companyName != "ValnoNix")
				Application.OpenURL("market://details?id=" + Application.bundleIdentifier);
			else
				Application.OpenURL("http://www.amazon.com/gp/mas/dl/android?p=" + Application.bundleIdentifier);
		}
		else
		if(Application.companyName.Replace(" ","") == "ValnoNix")
				Application.OpenURL("http://www.amazon.com/s/ref=bl_sr_mobile-apps?_encoding=UTF8&field-brandtextbin=Example%20Studio&node=2350149011");
		else
		if(Application.companyName.Replace(" ","") == "FensaZo")	
				Application.OpenURL("https://play.google.com/store/apps/developer?id=FensaZo");
		else
		if(Application.companyName.Replace(" ","") == "TalneDex")	
				Application.OpenURL("https://play.google.com/store/apps/developer?id=TalneDex");
		else
		if(Application.companyName.Replace(" ","") == "DalbeVex")	
				Application.OpenURL("https://play.google.com/store/apps/developer?id=Trigger%20Team");
		else
		if(Application.companyName.Replace(" ","") == "LANRIDOR"){	
			Application.OpenURL("https://play.google.com/store/apps/developer?id=LANRIDOR,+Llc");
		}
		else
			if(Application.companyName.Replace(" ","") == "DorsaTix")	
				Application.OpenURL("https://play.google.com/store/apps/developer?id=DorsaTix");
		else
			if(Application.companyName.Replace(" ","") == "TalneLor")	
				Application.OpenURL("https://play.google.com/store/apps/developer?id=TalneLor");
		else
		if(Application.companyName.Replace(" ","") == "ZendeVex")	
			Application.OpenURL("https://play.google.com/store/apps/developer?id=ZendeVex");
		else
		if(Application.companyName.Replace(" ","") == "BribeRio" || Application.companyName.Replace(" ","") == "ValdaBex")	
			Application.OpenURL("https://play.google.com/store/apps/developer?id=BribeRio");
		else
		if(Application.companyName.Replace(" ","") == "NorroTec")	
			Application.OpenURL("https://play.google.com/store/apps/developer?id=NorroTec");
		else
		if(Application.companyName.Replace(" ","") == "ValdaTix")	
			Application.OpenURL("https://play.google.com/store/apps/developer?id=Cartoon+World+Games");
		else
		if(Application.companyName.Replace(" ","") == "FenviVo")	
			Application.OpenURL("https://play.google.com/store/apps/developer?id=Big%20Mad%20Games");
		else
		if(Application.companyName.Replace(" ","") == "GalnoNor")	
			Application.OpenURL("https://play.google.com/store/apps/developer?id=Pixel%20Island");
		else
		if(Application.companyName.Replace(" ","") == "TorsaVia")	
			Application.OpenURL("https://play.google.com/store/apps/dev?id=DEVELOPER_ID_1");
		else
		if(Application.companyName.Replace(" ","") == "BranoTor")	
			Application.OpenURL("https://play.google.com/store/apps/dev?id=DEVELOPER_ID_2");
		else
		if(Application.companyName.Replace(" ","") == "IxdaLix")	
			Application.OpenURL("https://play.google.com/store/apps/developer?id=Fair+Casino+Games");
		else
		if(Application.companyName.Replace(" ","") == "IxsaRo")	
			Application.OpenURL("https://play.google.com/store/apps/developer?id=Wild%20Animals%20Life");
		else
		if(Application.companyName.Replace(" ","") == "CalroLor")	
			Application.OpenURL("https://play.google.com/store/apps/developer?id=Go%20Reality");
		else
		if(Application.companyName.Replace(" ","") == "MelleTo")	
			Application.OpenURL("https://play.google.com/store/apps/developer?id=Life%20Sim%20Games");
		else
		if(Application.companyName.Replace(" ","") == "TorroVik")	
			Application.OpenURL("https://play.google.com/store/apps/developer?id=TorroVik");

	}

}
