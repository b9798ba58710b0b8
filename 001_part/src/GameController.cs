/*
 * Runs the dive game's level loop and the saved money total. On first launch, Start seeds
 * PlayerPrefs with the shop catalog. NewGame and StartLevel tear down the old level, spawn the
 * chosen location prefab and call SetupLevel, which picks a jump place from the win streak,
 * scatters coins, spawns the chosen human and, in Mirror mode, a bot for the player to copy.
 * EndLevel judges a landing at once for the floating text, and LateEndLevel judges it again after
 * a delay and calls WinLevel or LoseLevel. A win restarts the same location after two seconds with
 * a longer streak.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class GameController : MonoBehaviour
{
    /// <summary>
    /// Cached singleton that the Instance getter fills on first use.
    /// </summary>
    private static GameController _instance;

    public static GameController Instance
    {
        get
        {
            // Finds the scene instance on first access; if none exists, the getter returns null
            // and searches again on each call.
            if(_instance == null)
            {
                _instance = FindObjectOfType<GameController>();
            }
            return _instance;
        }
    }

    [Header("ui gameObjects")]
    public GameObject gameMenu;
    public GameObject gameMenuChooser;
    public GameObject pauseMenu;
    public GameObject winMenu;
    public GameObject loseMenu;
    public GameObject marketMenu;
    public GameObject startMenu;

    [Header("other controllers")]
    public MarketController marketController;
    public PlayerController pc;
    public Tutorial tutor;

    [Header("win menu")]
    public Text winStreakText;
    public Text winMoneyGetText;
    public Text winMoneyNowText;
    public Text winSomersaultText;
    /// <summary>
    /// Handle of the pending LateWinClose. NextLevel stops it so that a manual continue and the
    /// timed one cannot both start a level.
    /// </summary>
    public Coroutine winCoroutine;
    /// <summary>
    /// Handle of the pending LateEndLevel. DeleteLevel stops it so that a torn-down level's verdict
    /// never arrives.
    /// </summary>
    public Coroutine resultCoroutine;

    [Header("lose menu")]
    public Text reason;
    public Text loseStreakText;
    public Text loseMoneyGetText;
    public Text loseMoneyNowText;

    [Header("levels")]
    public Object[] levels;
    public Object coin;
    public List<GameObject> coinsInLevel;
    public Object[] humans;

    [Header("startMenu")]
    public GameObject startCameraLocation;
    public GameObject startLight;

    [Header("gameMenu")]
    public Text gameMoneyText;
    public GameObject jumpTextPrefab;
    public GameObject jumpText;
    public GameObject lookImage;
    public GameObject repeatImage;

    [Header("game objects")]
    public Object splashObject;
    public GameObject humanContainer;

    [Header("byScripts")]
    public GameMode currentGameMode;
    public GameObject bot;

    /// <summary>
    /// Money earned in the current level from AddMoney and the somersault payout; StartLevel and
    /// LoseLevel reset it.
    /// </summary>
    int collectedMoney;

    public Map currentMap;
    public JumpPlace jp;
    public int currentMapIdent;
    GameObject currentHuman;
    GameObject currentBot;
    string loseReason;
    /// <summary>
    /// Count passed to the bot's Jump in Mirror mode, drawn from the jump place's udMin to udMax
    /// inclusive.
    /// </summary>
    int needUpDownInMirror;
    int mirrorModeBotUndown;
    /// <summary>
    /// Rotation the bot completed, captured in BotDone and compared with the player's rotation in
    /// EndLevel and LateEndLevel.
    /// </summary>
    float botRotationDone;
    float playerRotationDone;
    /// <summary>
    /// Consecutive wins. This value selects the jump place and narrows the buoy range in
    /// SetupLevel; NewGame and LoseLevel reset it.
    /// </summary>
    int winStreak;
    /// <summary>
    /// Landing result computed in EndLevel and read after the delay in LateEndLevel.
    /// </summary>
    bool isInRange;

    public enum GameMode
    {
        Solo,
        Mirror
    }

    void Start()
    {
        // The "init" key marks that the catalog has been seeded, so later launches keep purchases
        // and money.
        if (!PlayerPrefs.HasKey("init"))
        {
            PlayerPrefs.SetInt("init", 1);
            PlayerPrefs.SetInt("money", 0);

            //human init
            PlayerPrefs.SetInt("numberOfhuman", 6);
            // MarketController.ChangePage reads these keys as "numberOf" + page and "current" +
            // page. SetupLevel also uses "currenthuman" as the prefab index.
            PlayerPrefs.SetInt("currenthuman", 0);

            PlayerPrefs.SetString("itemName_human_0", "Swimmer");
            PlayerPrefs.SetString("itemName_human_1", "Sport Girl");
            PlayerPrefs.SetString("itemName_human_2", "Beach Guy");
            PlayerPrefs.SetString("itemName_human_3", "Beach Girl");
            PlayerPrefs.SetString("itemName_human_4", "Fat Guy");
            PlayerPrefs.SetString("itemName_human_5", "Soldier");

            PlayerPrefs.SetInt("value_human_0", 0);
            PlayerPrefs.SetInt("value_human_1", 25);
            PlayerPrefs.SetInt("value_human_2", 35);
            PlayerPrefs.SetInt("value_human_3", 45);
            PlayerPrefs.SetInt("value_human_4", 60);
            PlayerPrefs.SetInt("value_human_5", 80);

            // An item flag of 1 marks the item as owned. Index 0 on each page starts owned at
            // value 0, so a fresh save always has a usable choice.
            PlayerPrefs.SetInt("item_human_0", 1);
            PlayerPrefs.SetInt("item_human_1", 0);
            PlayerPrefs.SetInt("item_human_2", 0);
            PlayerPrefs.SetInt("item_human_3", 0);
            PlayerPrefs.SetInt("item_human_4", 0);
            PlayerPrefs.SetInt("item_human_5", 0);

            //location init
            PlayerPrefs.SetInt("numberOflocation", 7);
            // NewGame passes currentlocation to StartLevel as the level index.
            PlayerPrefs.SetInt("currentlocation", 0);

            PlayerPrefs.SetString("itemName_location_0", "Lighthouse");
            PlayerPrefs.SetString("itemName_location_1", "Canyon");
            PlayerPrefs.SetString("itemName_location_2", "Ship");
            PlayerPrefs.SetString("itemName_location_3", "Rocks");
            PlayerPrefs.SetString("itemName_location_4", "New lighthouse");
            PlayerPrefs.SetString("itemName_location_5", "Port");
            PlayerPrefs.SetString("itemName_location_6", "Pool");

            PlayerPrefs.SetInt("value_location_0", 0);
            PlayerPrefs.SetInt("value_location_1", 120);
            PlayerPrefs.SetInt("value_location_2", 170);
            PlayerPrefs.SetInt("value_location_3", 200);
            PlayerPrefs.SetInt("value_location_4", 250);
            PlayerPrefs.SetInt("value_location_5", 280);
            PlayerPrefs.SetInt("value_location_6", 300);

            PlayerPrefs.SetInt("item_location_0", 1);
            PlayerPrefs.SetInt("item_location_1", 0);
            PlayerPrefs.SetInt("item_location_2", 0);
            PlayerPrefs.SetInt("item_location_3", 0);
            PlayerPrefs.SetInt("item_location_4", 0);
            PlayerPrefs.SetInt("item_location_5", 0);
            PlayerPrefs.SetInt("item_location_6", 0);
        }

        // Unlike the catalog above, these two keys are reset to 0 on every launch.
        PlayerPrefs.SetInt("ads_pause", 0);
        PlayerPrefs.SetInt("ads_jump", 0);
    }

    /// <summary>
    /// Resets the streak and Mirror count, re-enables player input (GotoShop turns it off), then
    /// loads the location saved as current.
    /// </summary>
    public void NewGame()
    {
        gameMenu.SetActive(true);
        needUpDownInMirror = 0;
        winStreak = 0;
        pc.enabled = true;
        StartLevel(PlayerPrefs.GetInt("currentlocation", 0));
    }

    void Update()
    {
    }

    public void OpenStartMenu()
    {
        startMenu.SetActive(true);
        marketMenu.SetActive(false);
        Camera.main.transform.position = startCameraLocation.transform.position;
        Camera.main.transform.rotation = startCameraLocation.transform.rotation;
        startLight.SetActive(true);
    }

    public void OpenGameMenu()
    {
        gameMenuChooser.SetActive(true);
        marketMenu.SetActive(false);
    }

    public void BackFromChooser()
    {
        gameMenuChooser.SetActive(false);
        marketMenu.SetActive(true);
    }

    public void ChangeMode(int gm)
    {
        gameMenuChooser.SetActive(false);
        currentGameMode = (GameMode)gm;
    }

    /// <summary>
    /// The old level must be torn down before the new prefab spawns, and SetupLevel must run after
    /// Instantiate because it reads currentMap.
    /// </summary>
    public void StartLevel(int type)
    {
        GameObject.Find("MainMusic").GetComponent<AudioSource>().Stop();
        GameObject.Find("MenuSound").GetComponent<AudioSource>().Play();

        currentMapIdent = type;
        // Restores a time scale of 1 after a pause. The post-jump WaitForSeconds delays run on
        // scaled time and would stall at 0.
        SetPause(false);
        startLight.SetActive(false);
        lookImage.SetActive(false);
        repeatImage.SetActive(false);

        DeleteLevel();
        collectedMoney = 0;

        // Removes floating result text left over from the previous jump.
        if(jumpText != null)
            Destroy(jumpText);

        // type indexes levels directly, so it must be below levels.Length.
        GameObject m = Instantiate(levels[type], Vector3.zero, Quaternion.identity) as GameObject;
        m.name = "map" + type;
        currentMap = m.GetComponent<Map>();

        SetupLevel(winStreak);
        tutor.RecieveEvent("touchDown");
        tutor.RecieveEvent("goodLuck");
        pc.isIdle = true;
    }

    public void GotoShop()
    {

        pc.enabled = false;

        GameObject.Find("MainMusic").GetComponent<AudioSource>().Play();
        GameObject.Find("MenuSound").GetComponent<AudioSource>().Stop();
    }

    /// <summary>
    /// The difficult argument only feeds the analytics event name; the place choice and the buoy
    /// range read winStreak directly.
    /// </summary>
    public void SetupLevel(int difficult = 0)
    {
        LANRIDORFlurry.Instance.pSetEventStr("Start Level " + difficult);
        // Cycles through places by streak; with 3 places, streak 4 uses place 1.
        jp = currentMap.places[winStreak % currentMap.places.Length];

        for (int i = 0; i < currentMap.places.Length; i++)
        {
            currentMap.places[i].gameObject.SetActive(false);
        }
        jp.gameObject.SetActive(true);

        coinsInLevel = new List<GameObject>();
        // Copying the CoinList's list lets chosen markers be removed without changing the
        // CoinList's own list.
        List<GameObject> list = new List<GameObject>(jp.coins.GetComponent<CoinList>().list);

        // Places two coins on distinct markers. Each pick is removed from the copy, so at least
        // two markers are needed.
        for (int i = 0; i < 2; i++)
        {
            GameObject m = Instantiate(coin, Vector3.zero, Quaternion.identity) as GameObject;
            // Coins are parented to this object, and each marker's world position is used as the
            // coin's local position.
            m.transform.SetParent(transform);
            int c = Random.Range(0, list.Count);
            m.transform.localPosition = list[c].transform.position;
            list.RemoveAt(c);
            coinsInLevel.Add(m);
        }

        gameMoneyText.text = PlayerPrefs.GetInt("money", 0).ToString();

        Camera.main.transform.position = jp.camera.transform.position;
        Camera.main.transform.rotation = jp.camera.transform.rotation;

        currentHuman = Instantiate(humans[PlayerPrefs.GetInt("currenthuman")], Vector3.zero, Quaternion.identity) as GameObject;

        humanContainer.transform.position = jp.playerPosition.position;
        humanContainer.transform.rotation = jp.playerPosition.rotation;

        currentHuman.transform.SetParent(humanContainer.transform);
        currentHuman.transform.localPosition = Vector3.zero;
        currentHuman.transform.localRotation = Quaternion.identity;

        // Hands the new human to the player controller; DeleteLevel later destroys it through
        // pc.human.
        pc.Init(currentHuman);

        // In Mirror mode the bot jumps first, and player input stays off until BotDone turns it
        // back on.
        if (currentGameMode == GameMode.Mirror)
        {
            currentBot = Instantiate(humans[Random.Range(0, humans.Length - 1)], Vector3.zero, Quaternion.identity) as GameObject;
            currentBot.transform.SetParent(humanContainer.transform);
            currentBot.transform.position = jp.botPosition.position;
            currentBot.transform.rotation = jp.botPosition.rotation;

            // Integer Random.Range excludes its upper bound, so the +1 makes udMax possible.
            needUpDownInMirror = Random.Range(jp.udMin, jp.udMax + 1);

            currentBot.AddComponent<BotController>();
            currentBot.GetComponent<BotController>().human = currentBot;
            currentBot.GetComponent<BotController>().an = currentBot.transform.GetChild(0).GetComponent<Animator>();
            currentBot.GetComponent<BotController>().currentJumpPlace = jp;
            currentBot.GetComponent<BotController>().Jump(needUpDownInMirror);

            pc.enabled = false;

            lookImage.SetActive(true);
        }


        // The buoy range shrinks by one for each full pass through the map's places, from 5 down
        // to 1. With 3 places, streak 0 clamps 6 to 5, streak 3 gives 5, streak 6 gives 4, and
        // streak 15 onward gives 1.
        float range = Mathf.Clamp(5 - Mathf.FloorToInt(winStreak / currentMap.places.Length) + 1, 1, 5);

        Vector3 v = Vector3.zero;
        // Buoys sit half the range either side of bMiddle, clipped to bMin and bMax. For example,
        // bMiddle 10, range 4 and bMin 9 give 9 and 12 when bMax allows.
        v.z = Mathf.Max(jp.bMiddle - range * 0.5f, jp.bMin);
        jp.buoyMin.transform.localPosition = v;

        v = Vector3.zero;
        v.z = Mathf.Min(jp.bMiddle + range * 0.5f, jp.bMax);
        jp.buoyMax.transform.localPosition = v;
    }

    public void WinLevel()
    {
        print("win");
        LANRIDORFlurry.Instance.pSetEventStr("Win Level " + winStreak);
        gameMenu.SetActive(false);
        winMenu.SetActive(true);
        winStreak++;
        GBNHZshow.Instance.Show("missiontrigger1");

        //get money
        int modMoney = Mathf.FloorToInt(pc.numOfQ * 0.5f);
        // The payout is half of pc.numOfQ rounded down, plus one; numOfQ 3 gives 1 + 1 = 2.
        modMoney++;
        collectedMoney += modMoney;
        int money = PlayerPrefs.GetInt("money", 0);
        money += modMoney;

        // The Mirror bonus adds the streak itself after each even streak, so the second win adds 2
        // and the fourth adds 4. It enters the saved total but not collectedMoney.
        if (currentGameMode == GameMode.Mirror)
        {
            if (winStreak % 2 == 0)
            {
                money += winStreak;
            }
        }

        winStreakText.text = winStreak.ToString();
        winMoneyGetText.text = "+ " + collectedMoney.ToString();
        winSomersaultText.text = modMoney.ToString();
        winMoneyNowText.text = money.ToString();

        //setup
        gameMoneyText.text = money.ToString();
        PlayerPrefs.SetInt("money", money);

        // The next level follows automatically after two seconds unless NextLevel is called first.
        winCoroutine = StartCoroutine(LateWinClose());
    }

    IEnumerator LateWinClose()
    {
        yield return new WaitForSeconds(2.0f);
        winMenu.SetActive(false);
        gameMenu.SetActive(true);
        // The handle is cleared first so that NextLevel does not try to stop the coroutine that is
        // running it.
        winCoroutine = null;
        NextLevel();
    }

    /// <summary>
    /// Restarts the same location; the higher streak makes SetupLevel pick the next place.
    /// </summary>
    public void NextLevel()
    {
        if (winCoroutine != null)
        {
            StopCoroutine(winCoroutine);
            winCoroutine = null;
        }
        StartLevel(currentMapIdent);
    }

    /// <summary>
    /// Shows the streak that just ended, then zeroes it and collectedMoney; a loss adds no money.
    /// </summary>
    public void LoseLevel()
    {
        print("lose");
        LANRIDORFlurry.Instance.pSetEventStr("Lose Level " + winStreak);
        gameMenu.SetActive(false);
        loseMenu.SetActive(true);
        GBNHZshow.Instance.Show("missiontrigger1");

        int money = PlayerPrefs.GetInt("money", 0);

        loseStreakText.text = winStreak.ToString();
        loseMoneyGetText.text = "+ " + collectedMoney.ToString();
        loseMoneyNowText.text = money.ToString();

        collectedMoney = 0;
        winStreak = 0;

        // EndLevel set loseReason before this delayed verdict.
        reason.text = loseReason;

        gameMoneyText.text = money.ToString();
        PlayerPrefs.SetInt("money", money);
    }

    /// <summary>
    /// Replays the current location without changing winStreak.
    /// </summary>
    public void RestartLevel()
    {
        StartLevel(currentMapIdent);
    }

    /// <summary>
    /// Removes everything a level spawns; StartLevel calls it before spawning a new level.
    /// </summary>
    public void DeleteLevel()
    {
        if (currentMap != null)
        {
            Destroy(currentMap.gameObject);
            currentMap = null;
        }

        if (pc.human != null)
        {
            Destroy(pc.human);
            currentHuman = null;
            currentMap = null;
        }

        for (int i = 0; i < coinsInLevel.Count; i++)
        {
            Destroy(coinsInLevel[i]);
        }

        // Stopping a pending LateEndLevel keeps an earlier jump's verdict from calling WinLevel or
        // LoseLevel on the new level.
        if (resultCoroutine != null)
        {
            StopCoroutine(resultCoroutine);
            resultCoroutine = null;
        }

        if (currentBot != null)
            Destroy(currentBot);
    }

    public void CreateSplash(Vector3 v)
    {
        GameObject spl = (GameObject)Instantiate(splashObject, Vector3.zero, Quaternion.Euler(-90, 0, 0));
        spl.GetComponent<Splash>().SplashAt(v);
    }

    /// <summary>
    /// The text chosen here and the verdict in LateEndLevel use the same thresholds. A t below 0.75
    /// is a cannonball, angles in (40, 140) or (220, 320) are flops, and in Mirror mode a rotation
    /// gap of 70 or more from the bot fails.
    /// </summary>
    public void EndLevel(float angle, float t)
    {
        lookImage.SetActive(false);
        repeatImage.SetActive(false);

        GameObject.Find("Splash").GetComponent<AudioSource>().Play();

        // Floating result text, offset from the diver and turned to the jump camera's yaw.
        jumpText = Instantiate(jumpTextPrefab, 
            pc.human.transform.position + new Vector3(-1, 2, -2.5f),
            Quaternion.Euler(0, jp.camera.transform.rotation.eulerAngles.y, 0));

        CreateSplash(pc.human.transform.position);

        // True when the landing z lies strictly between the two buoys.
        isInRange = jp.buoyMin.transform.position.z < pc.human.transform.position.z &&
            pc.human.transform.position.z < jp.buoyMax.transform.position.z;

        // Saved so that LateEndLevel compares the same player rotation after the delay.
        playerRotationDone = pc.GetRotationDone();

        bool isBomb = t < 0.75f;
        bool mirrorModeDone = true;

        if (currentGameMode == GameMode.Mirror)
        {
            if (Mathf.Abs(botRotationDone - playerRotationDone) < 70.0f)
            {
                mirrorModeDone = true;
            }
            else
            {
                mirrorModeDone = false;
            }
        }

        // Only the first failing check, in this order, names the reason, so an out-of-range
        // cannonball reports Out of Range.
        if (!isInRange)
        {
            loseReason = "Out of Range";
            jumpText.GetComponent<TextMesh>().text = "Out of Range";
        }

        else if (isBomb)
        {
            loseReason = "Cannonball";
            jumpText.GetComponent<TextMesh>().text = "Cannonball";
        }

        else if (40.0f < angle && angle < 140.0f)
        {
            loseReason = "Bellyflop";
            jumpText.GetComponent<TextMesh>().text = "Bellyflop";
        }

        else if (220.0f < angle && angle < 320.0f)
        {
            loseReason = "Backflop";
            jumpText.GetComponent<TextMesh>().text = "Backflop";
        }

        else if (!mirrorModeDone)
        {
            loseReason = "Wrong angle";
            jumpText.GetComponent<TextMesh>().text = "Wrong angle";
        }

        else
        {
            loseReason = string.Empty;
            jumpText.GetComponent<TextMesh>().text = "Success";
        }

        // The verdict waits for the splash, and DeleteLevel cancels it if the level is torn down
        // first.
        resultCoroutine = StartCoroutine(LateEndLevel(angle, t));
    }

    /// <summary>
    /// Recomputes the checks after 1.7 seconds of scaled time. Any single failure loses, so the
    /// result matches the text EndLevel chose.
    /// </summary>
    IEnumerator LateEndLevel(float angle, float t)
    {
        yield return new WaitForSeconds(1.7f);

        bool mirrorModeDone = true;
        if (currentGameMode == GameMode.Mirror)
        {
            if (Mathf.Abs(botRotationDone - playerRotationDone) < 70.0f)
            {
                mirrorModeDone = true;
            }
            else
            {
                mirrorModeDone = false;
            }
        }

        // Cleared before the verdict so that a later DeleteLevel finds nothing to stop.
        resultCoroutine = null;
        bool wrongAngle = (40.0f < angle && angle < 140.0f) || (220.0f < angle && angle < 320.0f);
        bool isBomb = t < 0.75f;
        print(wrongAngle + " " + isBomb + " " + !isInRange + " " + !mirrorModeDone);

        if (wrongAngle || isBomb || !isInRange || !mirrorModeDone)
        {
            LoseLevel();
        }
        else
        {
            WinLevel();
        }
    }

    /// <summary>
    /// Stores the bot's completed rotation for comparison, gives control to the player and swaps
    /// the watch prompt for the repeat prompt.
    /// </summary>
    public void BotDone(int num)
    {
        print("botDone " + num);
        mirrorModeBotUndown = num;
        pc.enabled = true;
        botRotationDone = currentBot.GetComponent<BotController>().GetRotationDone();
        lookImage.SetActive(false);
        repeatImage.SetActive(true);
    }

    /// <summary>
    /// A time scale of 0 also freezes the WaitForSeconds delays above.
    /// </summary>
    public void SetPause(bool value)
    {
        if (value)
        {
            Time.timeScale = 0f;
        }
        else
        {
            Time.timeScale = 1.0f;
        }
    }

    /// <summary>
    /// Adds to the saved total only, not to collectedMoney, and refreshes the shop so the Buy
    /// labels reflect the new balance.
    /// </summary>
    public void GimmeMoney(int value)
    {
        int money = PlayerPrefs.GetInt("money", 0);
        money += value;
        marketController.moneyMarketValue.text = money.ToString();
        PlayerPrefs.SetInt("money", money);
        marketController.UpdateItems();
    }

    /// <summary>
    /// Counts toward both the saved total and this level's collectedMoney, and updates the market
    /// label.
    /// </summary>
    public void AddMoney(int value)
    {
        int money = PlayerPrefs.GetInt("money", 0);
        money += value;
        collectedMoney += value;
        marketController.moneyMarketValue.text = money.ToString();
        PlayerPrefs.SetInt("money", money);
    }
}
