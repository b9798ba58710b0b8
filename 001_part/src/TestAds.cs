/*
 * A status screen keeps loadingPanel visible while waiting on load callbacks from GBNHZinit and
 * LANRIDORCloud. When they arrive, it writes status lines and the rows of the "characters" sheet
 * into charText. Listeners are added in OnEnable and removed in OnDisable, so callbacks only
 * arrive while the object is active. The ads callback hides the panel on its own, while the cloud
 * callback hides it only once ads have loaded.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.SceneManagement;

public class TestAds : MonoBehaviour
{
    [SerializeField] string bookId;
    [SerializeField] GameObject loadingPanel;
    [SerializeField] Text charText;

    private bool balanceLoaded = false;
    private bool adsLoaded = false;

    /// <summary>
    /// This is the row type that LANRIDORCloud.ReadSheet fills for each character.
    /// </summary>
    [Serializable]
    public class CharInfo
    {
        public string name;
        public int age;
        public float health;
    }

    // Use this for initialization
    void Start()
    {
        // Start runs after the first OnEnable and replaces the text instead of appending to it.
        charText.text = "Загрузка данных..\n";
    }

    void OnEnable()
    {
        loadingPanel.SetActive(true);
        GBNHZinit.AddOnLoadListener(OnAdsLoad);
        LANRIDORCloud.AddOnLoadListener(OnLoad);
    }

    void OnDisable()
    {
        GBNHZinit.RemoveOnLoadListener(OnAdsLoad);
        LANRIDORCloud.RemoveOnLoadListener(OnLoad);
    }

    /// <summary>
    /// The panel is hidden whether or not the ads data loaded, and without waiting for the cloud
    /// data.
    /// </summary>
    private void OnAdsLoad(bool ok)
    {
        if (!ok)
            charText.text += "Не загружены данные по Crosspromo и Youtube\n";
        else
            charText.text += "Загружены данные по Crosspromo и Youtube\n";

        adsLoaded = true;
        loadingPanel.SetActive(false);
    }

    void OnLoad(string id, bool succsess)
    {
        // Events for other book ids are ignored.
        if (id == bookId)
        {
            // A null result selects the "no data" messages. Either way, succsess decides whether
            // the status refers to the cloud or the local file.
            var loadedChars = LANRIDORCloud.ReadSheet<CharInfo>(bookId, "characters");
            if (loadedChars != null)
            {
                if (!succsess)
                    charText.text += "<color=red>" + "Облако недоступно" + "</color>" + "\n";
                else
                    charText.text += "Облако доступно" + "\n";

                if (!succsess)
                    charText.text += "Загружены данные из " + "<b>файла</b>\n";
                else
                    charText.text += "Загружены данные из " + "<b>облака</b>\n";
                for (int i = 0; i < loadedChars.Length; i++)
                {
                    // Each row is written as "index - name (age) health", with health in red rich
                    // text, for example "0 - X (30) 75.5".
                    charText.text += i + " - " + loadedChars[i].name + " (" + loadedChars[i].age + ") " + "<color=red>" + loadedChars[i].health + "</color>" + "\n";
                }
            }
            else
            {
                if (!succsess)
                    charText.text += "<color=red>" + "Облако недоступно" + "</color>" + "\n";
                else
                    charText.text += "Облако доступно" + "\n";

                if (!succsess)
                    charText.text += "Данных в файле нет\n";
                else
                    charText.text += "Данных нет\n";
            }

            balanceLoaded = true;
            if(adsLoaded)
                loadingPanel.SetActive(false);
        }
    }

    public void Restart()
    {
        loadingPanel.SetActive(true);
        // The loading panel is shown before scene 0 reloads.
        SceneManager.LoadScene(0);
    }
    public void Reward()
    {
        // Overwrites all earlier status text.
        charText.text = "Reward\n";
    }
}
