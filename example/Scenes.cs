/*
 * Builds the objects of the two scenes that Host.Launch hands to Engine.Launch, wiring each
 * serialized reference, array and prefab that the scripts read. Game makes the controller and
 * player first, then the level, diver, coin, jump-text and splash prefabs, then every menu under
 * one Canvas, most of them hidden, and last the debug console. Buttons get their onClick listeners
 * in the order given, standing in for the editor's persistent calls, so several buttons hide one
 * menu, show another and then call the controller. The small builders at the end create, parent,
 * label and hide objects, and Set writes private serialized fields. Host finds objects by these
 * names, so they are part of the command language.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// What the editor's scene files would hold, built in code: every object, component and
/// serialized field, and the prefabs the scripts instantiate. Scene 0 is the game, scene 1 the
/// ads and cloud test.
/// </summary>
public static class Scenes
{
    public const string BookId = "testbook";
    /// <summary>
    /// Level i is built for Locations[i], and Level checks these names to add the Port trampoline
    /// and the Lighthouse lamp; the seven entries match the seven location sprites of the market.
    /// </summary>
    public static readonly string[] Locations = { "Lighthouse", "Canyon", "Ship", "Rocks", "New lighthouse", "Port", "Pool" };

    public static void Game()
    {
        MainCamera();
        var startLight = Obj("Directional Light");
        var startCamera = Obj("StartCameraLocation");
        startCamera.transform.position = new Vector3(0, 6, -12);
        foreach (var sound in new[] { "MainMusic", "MenuSound", "Splash", "CoinSound" })
            Obj(sound).AddComponent<AudioSource>();

        var pc = Obj("Player").AddComponent<PlayerController>();
        pc.enabled = false;
        var gc = Obj("GameController").AddComponent<GameController>();
        gc.humanContainer = Obj("HumanContainer");
        gc.pc = pc;
        gc.startCameraLocation = startCamera;
        gc.startLight = startLight;
        // ToArray<UnityEngine.Object> gives an array whose element type is Object rather than
        // GameObject.
        gc.levels = Enumerable.Range(0, Locations.Length).Select(Level).ToArray<UnityEngine.Object>();
        // Six divers, matching the six human sprites of the market.
        gc.humans = Enumerable.Range(0, 6).Select(Human).ToArray<UnityEngine.Object>();
        var coin = Prefab("Coin");
        coin.AddComponent<SphereCollider>().isTrigger = true;
        coin.AddComponent<Coin>();
        gc.coin = coin;
        gc.jumpTextPrefab = Prefab("JumpText");
        gc.jumpTextPrefab.AddComponent<TextMesh>();
        gc.jumpTextPrefab.AddComponent<JumpText>();
        var splash = Prefab("SplashEffect");
        splash.AddComponent<ParticleSystem>();
        splash.AddComponent<Splash>();
        gc.splashObject = splash;

        var canvas = Obj("Canvas");
        canvas.AddComponent<RectTransform>();
        var t = canvas.transform;

        gc.startMenu = Obj("StartMenu", t);
        var start = gc.startMenu.transform;
        Label("Title", start, "Diving");
        // Listeners run in this order, so GotoShop runs with the start menu already hidden and the
        // market already shown.
        Btn("Play", start, "Play", () => gc.startMenu.SetActive(false), () => gc.marketMenu.SetActive(true), gc.GotoShop);
        With<BtnUrl>(Btn("Policy", start, "Privacy policy"), b => b.OpenPolicy);
        With<BtnUrl>(Btn("StorePage", start, "Store page"), b => b.OpenGameURL);
        // isMoreGames is set on the same component whose OpenGameURL this button calls.
        With<BtnUrl>(Btn("MoreGames", start, "More games"), b => b.OpenGameURL).isMoreGames = true;
        With<ButtonYouTube>(Btn("YouTube", start, "Video channel"), b => b.OpenUrlYouTube);
        var rate = Obj("RatePanel", start).AddComponent<RateAs>();
        rate.starsOn = new GameObject[5];
        rate.starsOff = new GameObject[5];
        for (int i = 0; i < 5; i++)
        {
            // A copy per pass, so the five star buttons rate 1 to 5; capturing i itself would
            // leave every lambda reading its value after the loop, 5.
            int stars = i + 1;
            var star = Btn("Star", rate.transform, null, () => rate.RateAsButton(stars)).transform;
            rate.starsOn[i] = Obj("On", star);
            // Each star starts showing its Off child only.
            rate.starsOn[i].SetActive(false);
            rate.starsOff[i] = Obj("Off", star);
        }
        var switcher = Obj("Stores", start).AddComponent<AdsVersionSwitcher>();
        switcher.showInGoogle = new[] { Label("GooglePlay", switcher.transform, "Google Play").gameObject };
        // Only the Amazon label starts shown.
        switcher.showInGoogle[0].SetActive(false);
        switcher.showInAmazon = new[] { Label("Amazon", switcher.transform, "Amazon").gameObject };
        var loading = Label("Loading", start, "");
        loading.gameObject.AddComponent<LoadingAnim>().texts = new[] { "Loading.", "Loading..", "Loading..." };
        With<SceneSwaper>(Btn("NextScene", start, "Ads test"), s => s.NextScene);

        gc.marketMenu = Hidden("MarketMenu", t);
        var mc = gc.marketController = gc.marketMenu.AddComponent<MarketController>();
        var market = mc.transform;
        mc.content = Obj("Content", market);
        mc.content.AddComponent<RectTransform>();
        mc.moneyMarketValue = Label("MarketMoney", market, "0");
        // A null label makes Btn add no default Text child, so the caller adds its own named label
        // instead.
        mc.nextPageText = Label("NextPageText", Btn("Forward", market, null, mc.Forward).transform, "");
        mc.rightButton = Btn("Right", market, ">", mc.Right).gameObject;
        mc.leftButton = Btn("Left", market, "<", mc.Left).gameObject;
        Btn("Back", market, "Back", mc.Back);
        mc.humanSprites = Enumerable.Range(0, 6).Select(i => new Sprite { name = "human" + i }).ToArray();
        mc.locationSprites = Enumerable.Range(0, 7).Select(i => new Sprite { name = "location" + i }).ToArray();
        mc.shopItem = ShopItemPrefab();

        gc.gameMenuChooser = Hidden("ChooserMenu", t);
        var chooser = gc.gameMenuChooser.transform;
        // The mode is set before NewGame runs: 0 for Solo, 1 for Mirror.
        Btn("Solo", chooser, "Solo", () => gc.ChangeMode(0), gc.NewGame);
        Btn("Mirror", chooser, "Mirror", () => gc.ChangeMode(1), gc.NewGame);
        Btn("ChooserBack", chooser, "Back", gc.BackFromChooser);

        gc.gameMenu = Hidden("GameMenu", t);
        var game = gc.gameMenu.transform;
        gc.gameMoneyText = Label("GameMoney", game, "0");
        gc.lookImage = Label("Look", game, "Watch the bot").gameObject;
        gc.repeatImage = Label("Repeat", game, "Repeat its dive").gameObject;
        // The full-screen tap area: press calls TapDown, release calls TapUp. Host's click fires
        // only the PointerDown entry, so a click command reaches TapDown and never TapUp.
        var tap = Obj("Tap", game).AddComponent<EventTrigger>();
        tap.triggers.Add(Entry(EventTriggerType.PointerDown, pc.TapDown));
        tap.triggers.Add(Entry(EventTriggerType.PointerUp, pc.TapUp));
        Btn("Pause", game, "Pause", () => gc.SetPause(true), () => gc.pauseMenu.SetActive(true));

        gc.pauseMenu = Hidden("PauseMenu", t);
        Btn("Resume", gc.pauseMenu.transform, "Resume", () => gc.SetPause(false), () => gc.pauseMenu.SetActive(false));

        gc.winMenu = Hidden("WinMenu", t);
        var win = gc.winMenu.transform;
        gc.winStreakText = Label("WinStreak", win, "");
        gc.winMoneyGetText = Label("WinMoneyGet", win, "");
        gc.winMoneyNowText = Label("WinMoneyNow", win, "");
        gc.winSomersaultText = Label("WinSomersault", win, "");
        Btn("Next", win, "Next", () => gc.winMenu.SetActive(false), () => gc.gameMenu.SetActive(true), gc.NextLevel);

        gc.loseMenu = Hidden("LoseMenu", t);
        var lose = gc.loseMenu.transform;
        gc.reason = Label("Reason", lose, "");
        gc.loseStreakText = Label("LoseStreak", lose, "");
        gc.loseMoneyGetText = Label("LoseMoneyGet", lose, "");
        gc.loseMoneyNowText = Label("LoseMoneyNow", lose, "");
        Btn("Restart", lose, "Restart", () => gc.loseMenu.SetActive(false), () => gc.gameMenu.SetActive(true), gc.RestartLevel);
        Btn("LoseShop", lose, "Shop", () => gc.loseMenu.SetActive(false), () => gc.marketMenu.SetActive(true), gc.GotoShop);

        gc.tutor = Obj("Tutorial", t).AddComponent<Tutorial>();
        var hints = new[] { ("touchDown", "Touch and hold to crouch"), ("release", "Release to jump"),
            ("collectCoins", "Hold to tuck and spin, open before the water, catch the coins"), ("goodLuck", "Good luck!") };
        // Each hint object is named after its tutorial event and starts inactive; all four have a
        // Close button, and since Host clicks only active objects, "click Close" reaches the shown
        // hint.
        foreach (var (ev, hint) in hints)
        {
            var item = Obj(ev, gc.tutor.transform);
            Label("Hint", item.transform, hint);
            Btn("Close", item.transform, "OK", gc.tutor.Close);
            item.SetActive(false);
        }

        // global:: is needed because with using System, a bare Console would be ambiguous with
        // System.Console.
        var console = Obj("Console", t).AddComponent<global::Console>();
        console.vSystems = new[] { new global::Console.SystemVariableListener { type = global::Console.SystemVariableType.FPS },
            new global::Console.SystemVariableListener { type = global::Console.SystemVariableType.TimeScale } };
        // The variable and class names are strings, so renaming numOfQ or angularSpeed in
        // PlayerController is not caught at compile time.
        console.vListeners = new[] {
            new global::Console.VariableListener { variableName = "numOfQ", className = "PlayerController", type = global::Console.VariableType.Int, gameObject = pc.gameObject },
            new global::Console.VariableListener { variableName = "angularSpeed", className = "PlayerController", type = global::Console.VariableType.Float, gameObject = pc.gameObject, editSensivity = 0.5f } };
        var gimme = new global::Console.ButtonAction { buttonText = "Gimme 100 coins", action = new UnityEvent() };
        gimme.action.AddListener(() => gc.GimmeMoney(100));
        console.vButtons = new[] { gimme };
    }

    public static void AdsTest()
    {
        MainCamera();
        var canvas = Obj("Canvas").transform;
        var panel = Obj("LoadingPanel", canvas);
        Label("Text", panel.transform, "Loading...");
        var ads = Obj("TestAds", canvas).AddComponent<TestAds>();
        // Set is used because these TestAds fields are private serialized fields.
        Set(ads, "bookId", BookId);
        Set(ads, "loadingPanel", panel);
        Set(ads, "charText", Label("CharText", canvas, ""));
        Btn("Restart", canvas, "Restart", ads.Restart);
        Btn("Reward", canvas, "Reward", ads.Reward);
        With<SceneSwaper>(Btn("NextScene", canvas, "Next scene"), s => s.NextScene);
        var body = Obj("Rotor");
        var rb = body.AddComponent<Rigidbody>();
        // A heavy body with gravity off, for the rotor component to turn.
        rb.mass = 100;
        rb.useGravity = false;
        body.AddComponent<rotor>();
    }

    /// <summary>A location: a Map over two jump places, each with its camera, positions, coin spots and buoys.</summary>
    static GameObject Level(int index)
    {
        var map = Prefab("Level" + index).AddComponent<Map>();
        map.places = new JumpPlace[2];
        for (int p = 0; p < 2; p++)
        {
            var jp = map.places[p] = Obj("Place" + p, map.transform).AddComponent<JumpPlace>();
            // Place 0 stands at height 10, place 1 at 12; the camera sits at half that height, 12
            // to the side.
            float height = 10 + 2 * p;
            jp.camera = Obj("Camera", jp.transform);
            jp.camera.transform.position = new Vector3(12, height / 2, 5);
            jp.camera.transform.rotation = Quaternion.Euler(10, -90, 0);
            jp.playerPosition = Obj("PlayerPosition", jp.transform).transform;
            jp.playerPosition.position = new Vector3(0, height, 0);
            jp.botPosition = Obj("BotPosition", jp.transform).transform;
            jp.botPosition.position = new Vector3(-2, height, 0);
            jp.coins = Obj("Coins", jp.transform);
            jp.coins.AddComponent<CoinList>().list = Enumerable.Range(0, 3).Select(i => Obj("Spot" + i, jp.coins.transform)).ToArray();
            // Children keep creation order, so child i is Spot i and gets CoinSpots[p, i].
            for (int i = 0; i < 3; i++) jp.coins.transform.GetChild(i).position = CoinSpots[p, i];
            jp.buoyMin = Obj("BuoyMin", jp.transform);
            jp.buoyMax = Obj("BuoyMax", jp.transform);
            // On the Port the trampoline throws the diver further.
            jp.bMiddle = BuoyMiddle[p] + (Locations[index] == "Port" ? 8 : 0);
            // The buoys span 5 around the middle: place 0 gives 7.5 to 12.5, and on the Port 15.5
            // to 20.5 from a middle of 18.
            jp.bMin = jp.bMiddle - 2.5f;
            jp.bMax = jp.bMiddle + 2.5f;
            jp.udMin = jp.udMax = 1;
        }
        Obj("Water", map.transform).AddComponent<Renderer>();
        // Find returns the Water object made on the line above, so ScrollUV sits beside its
        // Renderer.
        map.transform.Find("Water").gameObject.AddComponent<ScrollUV>();
        if (Locations[index] == "Lighthouse")
        {
            var flare = Obj("LighthouseLamp", map.transform);
            flare.AddComponent<LensFlare>();
            flare.AddComponent<Flare>();
        }
        if (Locations[index] == "Port")
        {
            var batut = Obj("Batut", map.transform);
            batut.transform.position = BatutPosition;
            var trigger = batut.AddComponent<BoxCollider>();
            trigger.isTrigger = true;
            // The trigger box is slightly larger than the solid box added next, enclosing it on
            // every axis.
            trigger.size = new Vector3(6.4f, 1.2f, 2.4f);
            batut.AddComponent<BoxCollider>().size = new Vector3(6, 0.4f, 2);
            batut.AddComponent<Batut>();
        }
        return map.gameObject;
    }

    /// <summary>
    /// Indexed by jump place, 0 or 1.
    /// </summary>
    public static readonly float[] BuoyMiddle = { 10, 11 };
    public static readonly Vector3 BatutPosition = new Vector3(0, 2, 10);
    /// <summary>
    /// Rows are places 0 and 1; each spot of place 1 is 2 higher, as its platform is.
    /// </summary>
    static readonly Vector3[,] CoinSpots = {
        { new Vector3(0, 11, 3), new Vector3(0, 10, 5), new Vector3(0, 7, 7.5f) },
        { new Vector3(0, 13, 3), new Vector3(0, 12, 5), new Vector3(0, 9, 7.5f) } };

    /// <summary>A diver: body, capsule, stats, a model with the Animator and joints (child 0) and the aim arrow (child 1).</summary>
    static GameObject Human(int index)
    {
        var human = Prefab("Human" + index);
        var rb = human.AddComponent<Rigidbody>();
        rb.mass = 50;
        var capsule = human.AddComponent<CapsuleCollider>();
        capsule.radius = 0.4f;
        // The collider starts at the largest size that HumanStats allows, radius 0.4 and height
        // 1.8.
        capsule.height = 1.8f;
        var stats = human.AddComponent<HumanStats>();
        stats.minRadius = 0.25f;
        stats.maxRadius = 0.4f;
        stats.minHeight = 1.0f;
        stats.maxHeight = 1.8f;
        var model = Obj("Model", human.transform);
        model.AddComponent<Animator>();
        human.AddComponent<PoseController>().joints = Enumerable.Range(0, 3)
            .Select(i => Obj("Joint" + i, model.transform).AddComponent<SpringJoint>()).ToArray();
        // Made after Model, so Model stays child 0 and Arrow child 1.
        Obj("Arrow", human.transform);
        return human;
    }

    static GameObject ShopItemPrefab()
    {
        var go = Prefab("ShopItem");
        go.AddComponent<RectTransform>().sizeDelta = new Vector2(400, 600);
        var item = go.AddComponent<ShopItem>();
        var t = go.transform;
        item.image = Obj("Image", t).AddComponent<Image>();
        item.itemName = Label("Name", t, "");
        item.itemValue = Label("Value", t, "");
        item.coinImage = Obj("Coin", t).AddComponent<Image>();
        item.lockImage = Obj("Lock", t).AddComponent<Image>();
        item.buyButton = Btn("Buy", t, "Buy", item.Buy);
        item.soldButton = Label("Sold", t, "Sold").gameObject;
        item.soldButton.SetActive(false);
        item.nemObject = Label("NotEnoughMoney", t, "Not enough money").gameObject;
        // The selection frame and Sold label start hidden, while the Not enough money label starts
        // shown.
        item.selection = Hidden("Selection", t);
        item.selectText = Label("SelectText", Btn("Select", t, null, item.SelectYourself).transform, "Select");
        item.accelBar = Obj("AccelBar", t).AddComponent<Image>();
        item.frictBar = Obj("FrictBar", t).AddComponent<Image>();
        item.turnBar = Obj("TurnBar", t).AddComponent<Image>();
        return go;
    }

    static GameObject Obj(string name, Transform parent = null)
    {
        var go = new GameObject(name);
        // With no parent the object stays at the scene root.
        if (parent != null) go.transform.SetParent(parent);
        return go;
    }

    /// <summary>A menu that starts hidden.</summary>
    static GameObject Hidden(string name, Transform parent)
    {
        var go = Obj(name, parent);
        go.SetActive(false);
        return go;
    }

    static GameObject Prefab(string name) { return Engine.Prefab(new GameObject(name)); }

    static void MainCamera()
    {
        var camera = Obj("Main Camera");
        // The tag lets Camera.main find this camera.
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
    }

    /// <summary>Adds a handler component to a button and calls it on click.</summary>
    static T With<T>(Button button, Func<T, UnityAction> handler) where T : Component
    {
        var c = button.gameObject.AddComponent<T>();
        // The handler is bound to the new component, and the component is returned so the caller
        // can set its fields.
        button.onClick.AddListener(handler(c));
        return c;
    }

    static Text Label(string name, Transform parent, string text)
    {
        var label = Obj(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    /// <summary>A button whose onClick calls the given methods in order, with its label as a child Text.</summary>
    static Button Btn(string name, Transform parent, string label, params UnityAction[] onClick)
    {
        var button = Obj(name, parent).AddComponent<Button>();
        if (label != null) Label("Text", button.transform, label);
        foreach (var call in onClick) button.onClick.AddListener(call);
        return button;
    }

    static EventTrigger.Entry Entry(EventTriggerType type, UnityAction call)
    {
        var entry = new EventTrigger.Entry { eventID = type };
        // The event data is ignored, so any no-argument method can serve as a pointer handler.
        entry.callback.AddListener(data => call());
        return entry;
    }

    /// <summary>Sets a private [SerializeField], as the editor's inspector does.</summary>
    static void Set(object target, string field, object value)
    {
        // A wrong field name gives a NullReferenceException, since GetField returns null; private
        // fields declared on a base class are not found this way either.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }
}
