/*
 * A runtime on-screen console that builds all of its own uGUI objects in code. It mirrors Unity
 * log messages into a scrolling log column, shows a side column of modules (buttons, FPS readout,
 * time-scale editor, reflected component fields) and can be hidden behind a corner open button.
 * Every message goes through PrintMessage into textList, and visibleLogs indexes the entries that
 * currently own a pooled text box. ChangeMode and SetVisible rebuild that visible set, and
 * UpdateLogPositions lays it out. Start must build the info and log holders before ChangeMode,
 * SetVisible or the log hook run, because those reach into the pool and containers created there.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Console : MonoBehaviour
{
    private static Console _instance;
    /// <summary>
    /// Finds the scene's Console lazily on first access and caches it; yields null when no Console
    /// exists in the scene.
    /// </summary>
    public static Console Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = (Console)FindObjectOfType(typeof(Console));
            }

            return _instance;
        }
    }

    #region Constants
    public enum SystemVariableType
    {
        FPS = 0,
        TimeScale = 1,
    }

    public enum VariableType
    {
        Int = 0,
        Float = 1,
        String = 2,
        Bool = 3,
    }

    /// <summary>
    /// Pixel height of one text row; a log's box height and vertical offset are multiples of this.
    /// </summary>
    private const float LOG_HEIGHT = 18;
    /// <summary>
    /// Highest index written by SaveLogs and the cap LoadLogs reads up to, so at most 101 entries
    /// are persisted.
    /// </summary>
    private const int LOG_SAVE_MAX = 100;
    /// <summary>
    /// Used twice: SaveLogs runs whenever the entry count is a multiple of this, and the pool grows
    /// by this many boxes when empty.
    /// </summary>
    private const int LOG_SAVE_EVERY = 10;
    /// <summary>
    /// Seconds of scaled game time between refreshes of the FPS text.
    /// </summary>
    private const float FPS_UPDATE_EVERY = 0.5f;

    /// <summary>
    /// TempLog shows only entries younger than logLifetime and drops them as they expire; FullLog
    /// shows every stored entry in a scrollable list.
    /// </summary>
    public enum Mode
    {
        TempLog = 0,
        FullLog = 1,
    };
    #endregion

    #region Log
    [HeaderAttribute("Настройка логов")]
    [SerializeField] private bool writeOnlyError = false;
    /// <summary>
    /// When set, errors and exceptions still get a visible box while the console is hidden.
    /// </summary>
    [SerializeField] private bool writeErrorsWhileHidden = false;
    [HeaderAttribute("Основные")]
    [SerializeField] private bool showOpenButton = true;
    /// <summary>
    /// Messages that do not contain this substring are ignored; an empty filter lets every message
    /// through.
    /// </summary>
    [SerializeField] private string filter = string.Empty;
    /// <summary>
    /// Seconds a log stays on screen in TempLog mode.
    /// </summary>
    [SerializeField] [RangeAttribute(0f, 20f)]private float logLifetime = 5f;

    #endregion

    #region Listener
    [HeaderAttribute("Слушатели на переменные")]
    [SerializeField] [RangeAttribute(0f, 5f)] private float updateVariableEvery = 0.2f;
    [SerializeField] public SystemVariableListener[] vSystems;
    [SerializeField] public VariableListener[] vListeners;
    [SerializeField] public ButtonAction[] vButtons;
    /// <summary>
    /// Countdown for UpdateVariableListeners; its starting value makes the first refresh happen
    /// about 0.1 s after start.
    /// </summary>
    private float variableTimer = 0.1f;
    #endregion

    #region Info

    [System.Serializable]
    public class Info
    { }

    [System.Serializable]
    public class SystemVariableListener : Info
    {
        public SystemVariableType type;

        public SystemVariableListener() { }
    }

    [System.Serializable]
    public class VariableListener : Info
    {
        public string variableName;
        public string className;
        public VariableType type;
        public GameObject gameObject;
        /// <summary>
        /// Step per button press; for Int fields it is floored, so 1.7 steps by 1 and 0.5 steps by
        /// 0.
        /// </summary>
        public float editSensivity = 1f;

        public VariableListener() { }
    }

    [System.Serializable]
    public class ButtonAction : Info
    {
        public string buttonText;
        public UnityEvent action;

        public ButtonAction() { }
    }

    [System.Serializable]
    private class Module
    {
        public Info info;
        public GameObject go;

        /// <summary>
        /// Reads the field by reflection (component looked up by name, then its public field) and
        /// formats it by the declared VariableType. A mismatch between type and the field's real
        /// type makes the cast throw. Float uses width 6 with two decimals, so 3.14159 becomes "
        /// 3.14".
        /// </summary>
        protected string GetStringValueFromListener(VariableListener vl)
        {
            string s = string.Empty;
            object value = vl.gameObject.GetComponent(vl.className).GetType().GetField(vl.variableName).GetValue(vl.gameObject.GetComponent(vl.className));
            switch (vl.type)
            {
                case VariableType.Int:
                    s = ((int)value).ToString();
                    break;

                case VariableType.Float:
                    s = string.Format("{0,6:F2}", (float)value);
                    break;

                case VariableType.String:
                    s = (string)value;
                    break;

                case VariableType.Bool:
                    if ((bool)value)
                        s = "true";
                    else
                        s = "false";
                    break;
            }

            return s;
        }

        /// <summary>
        /// Same reflective lookup as above, cast directly to T; T must match the field's actual
        /// type or the unboxing cast throws.
        /// </summary>
        protected T GetValueFromListener<T>(VariableListener vl)
        {
            return (T)vl.gameObject.GetComponent(vl.className).GetType().GetField(vl.variableName).GetValue(vl.gameObject.GetComponent(vl.className));
        }

        /// <summary>
        /// Writes value back into the field by reflection; the boxed T must be assignable to the
        /// field's type.
        /// </summary>
        protected void SetValueFromListener<T>(VariableListener vl, T value)
        {
            vl.gameObject.GetComponent(vl.className).GetType().GetField(vl.variableName).SetValue(vl.gameObject.GetComponent(vl.className), value);
        }

        /// <summary>
        /// Called on a timer by UpdateVariableListeners; the base does nothing, so cells with fixed
        /// text such as ButtonModule stay unchanged.
        /// </summary>
        public virtual void UpdateValue()
        {

        }
    }

    [System.Serializable]
    private class TextModule : Module
    {
        public Text txt;

        public TextModule(Info _info, Vector2 cellSize)
        {
            go = new GameObject("Module");
            info = _info;
            txt = go.AddComponent<Text>();
            txt.font = (Font)Resources.GetBuiltinResource(typeof(Font), "Arial.ttf");
            txt.raycastTarget = false;
            txt.fontSize = 50;
            txt.alignment = TextAnchor.MiddleCenter;
            txt.resizeTextForBestFit = true;

            UpdateValue();
        }

        public override void UpdateValue()
        {
            VariableListener vl = (VariableListener)info;
            txt.text = vl.variableName + " = " + GetStringValueFromListener(vl);
        }
    }

    [System.Serializable]
    private class EditableModule : Module
    {
        public Text txt;

        public EditableModule(Info _info, Vector2 cellSize)
        {
            go = new GameObject("Module");
            info = _info;
            txt = go.AddComponent<Text>();
            txt.font = (Font)Resources.GetBuiltinResource(typeof(Font), "Arial.ttf");
            txt.raycastTarget = false;
            txt.fontSize = 50;
            txt.alignment = TextAnchor.MiddleCenter;
            txt.resizeTextForBestFit = true;

            GameObject btnIncrease = new GameObject("btnIncrease");
            btnIncrease.transform.SetParent(go.transform);
            btnIncrease.AddComponent<Image>();
            btnIncrease.GetComponent<Image>().color = new Color(0f, 0.2f, 0f, 0.3f);
            btnIncrease.GetComponent<RectTransform>().sizeDelta = new Vector2(cellSize.x * 0.5f, cellSize.y);
            btnIncrease.GetComponent<RectTransform>().pivot = new Vector2(1, 1);
            btnIncrease.GetComponent<RectTransform>().anchorMax = new Vector2(1, 1);
            btnIncrease.GetComponent<RectTransform>().anchorMin = new Vector2(1, 1);
            btnIncrease.AddComponent<Button>();
            btnIncrease.GetComponent<Button>().onClick.AddListener(() => EditValue(true));

            GameObject btnDecrease = new GameObject("btnDecrease");
            btnDecrease.transform.SetParent(go.transform);
            btnDecrease.AddComponent<Image>();
            btnDecrease.GetComponent<Image>().color = new Color(0.2f, 0f, 0f, 0.3f);
            btnDecrease.GetComponent<RectTransform>().sizeDelta = new Vector2(cellSize.x * 0.5f, cellSize.y);
            btnDecrease.GetComponent<RectTransform>().pivot = new Vector2(0, 1);
            btnDecrease.GetComponent<RectTransform>().anchorMax = new Vector2(0, 1);
            btnDecrease.GetComponent<RectTransform>().anchorMin = new Vector2(0, 1);
            btnDecrease.AddComponent<Button>();
            btnDecrease.GetComponent<Button>().onClick.AddListener(() => EditValue(false));

            UpdateValue();
        }

        public override void UpdateValue()
        {
            VariableListener vl = (VariableListener)info;
            txt.text = vl.variableName + " = " + GetStringValueFromListener(vl);
        }

        /// <summary>
        /// Reads the current value, applies the step and writes it back, then redraws at once
        /// rather than waiting for the timer. Float 2.0 with sensitivity 0.5 becomes 2.5 or 1.5;
        /// Int always moves by the floored sensitivity; Bool flips on either button. String is
        /// never routed here.
        /// </summary>
        public void EditValue(bool increase)
        {
            VariableListener vl = (VariableListener)info;
            switch (vl.type)
            {
                case VariableType.Int:
                    int i = GetValueFromListener<int>(vl);
                    SetValueFromListener(vl, i + ((increase) ? 1 : -1) * Mathf.FloorToInt(vl.editSensivity));
                    break;

                case VariableType.Float:
                    float f = GetValueFromListener<float>(vl);
                    SetValueFromListener(vl, f + ((increase) ? 1 : -1) * vl.editSensivity);
                    break;

                case VariableType.Bool:
                    bool b = GetValueFromListener<bool>(vl);
                    SetValueFromListener(vl, !b);
                    break;
            }

            UpdateValue();
        }
    }

    [System.Serializable]
    private class ButtonModule : Module
    {
        public ButtonModule(Info _info, Vector2 cellSize)
        {
            go = new GameObject("Module");
            info = _info;
            Text txt = go.AddComponent<Text>();
            txt.font = (Font)Resources.GetBuiltinResource(typeof(Font), "Arial.ttf");
            txt.raycastTarget = false;
            txt.fontSize = 50;
            txt.alignment = TextAnchor.MiddleCenter;
            txt.resizeTextForBestFit = true;
            txt.text = ((ButtonAction)info).buttonText;
            GameObject btn = new GameObject("btn");
            btn.transform.SetParent(go.transform);
            btn.AddComponent<Image>();
            btn.GetComponent<Image>().color = new Color(0, 0, 0.2f, 0.3f);
            btn.GetComponent<RectTransform>().sizeDelta = new Vector2(cellSize.x, cellSize.y);
            btn.GetComponent<RectTransform>().pivot = new Vector2(1, 1);
            btn.GetComponent<RectTransform>().anchorMax = new Vector2(1, 1);
            btn.GetComponent<RectTransform>().anchorMin = new Vector2(1, 1);
            btn.AddComponent<Button>();
            btn.GetComponent<Button>().onClick.AddListener(() => InvokeAction());
        }

        public void InvokeAction()
        {
            ((ButtonAction)info).action.Invoke();
        }
    }

    [System.Serializable]
    private class FPSModule : Module
    {
        public Text txt;
        private float fpsDeltaTime = 0.0f;
        private float fpsUpdateTime = 0.0f;

        public FPSModule(Vector2 cellSize)
        {
            go = new GameObject("Module");
            txt = go.AddComponent<Text>();
            txt.font = (Font)Resources.GetBuiltinResource(typeof(Font), "Arial.ttf");
            txt.raycastTarget = false;
            txt.fontSize = 50;
            txt.alignment = TextAnchor.MiddleCenter;
            txt.resizeTextForBestFit = true;

            UpdateValue();
        }

        public override void UpdateValue()
        {
            // Exponential moving average of unscaled frame time: each call moves 10% toward the
            // latest delta, so an average of 0.020 with a 0.030 frame becomes 0.021.
            fpsDeltaTime = fpsDeltaTime + (Time.unscaledDeltaTime - fpsDeltaTime) * 0.1f;
            // fpsUpdateTime advances by a fixed 0.5 s from zero rather than jumping to now, so
            // after a stall it catches up one step per call while the text refreshes each time.
            if (fpsUpdateTime <= Time.time)
            {
                fpsUpdateTime = fpsUpdateTime + FPS_UPDATE_EVERY;
                float msec = fpsDeltaTime * 1000.0f;
                float fps = 1f / fpsDeltaTime;
                txt.text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
            }
        }
    }

    [System.Serializable]
    private class TimeScaleModule : Module
    {
        public Text txt;
        
        public TimeScaleModule(Vector2 cellSize)
        {
            go = new GameObject("Module");
            txt = go.AddComponent<Text>();
            txt.font = (Font)Resources.GetBuiltinResource(typeof(Font), "Arial.ttf");
            txt.raycastTarget = false;
            txt.fontSize = 50;
            txt.alignment = TextAnchor.MiddleCenter;
            txt.resizeTextForBestFit = true;

            GameObject btnIncrease = new GameObject("btnIncrease");
            btnIncrease.transform.SetParent(go.transform);
            btnIncrease.AddComponent<Image>();
            btnIncrease.GetComponent<Image>().color = new Color(0f, 0.2f, 0f, 0.3f);
            btnIncrease.GetComponent<RectTransform>().sizeDelta = new Vector2(cellSize.x * 0.5f, cellSize.y);
            btnIncrease.GetComponent<RectTransform>().pivot = new Vector2(1, 1);
            btnIncrease.GetComponent<RectTransform>().anchorMax = new Vector2(1, 1);
            btnIncrease.GetComponent<RectTransform>().anchorMin = new Vector2(1, 1);
            btnIncrease.AddComponent<Button>();
            btnIncrease.GetComponent<Button>().onClick.AddListener(() => EditValue(true));

            GameObject btnDecrease = new GameObject("btnDecrease");
            btnDecrease.transform.SetParent(go.transform);
            btnDecrease.AddComponent<Image>();
            btnDecrease.GetComponent<Image>().color = new Color(0.2f, 0f, 0f, 0.3f);
            btnDecrease.GetComponent<RectTransform>().sizeDelta = new Vector2(cellSize.x * 0.5f, cellSize.y);
            btnDecrease.GetComponent<RectTransform>().pivot = new Vector2(0, 1);
            btnDecrease.GetComponent<RectTransform>().anchorMax = new Vector2(0, 1);
            btnDecrease.GetComponent<RectTransform>().anchorMin = new Vector2(0, 1);
            btnDecrease.AddComponent<Button>();
            btnDecrease.GetComponent<Button>().onClick.AddListener(() => EditValue(false));

            UpdateValue();
        }

        public override void UpdateValue()
        {
            txt.text = string.Format("Timescale = {0:0.00}", Time.timeScale);
        }

        /// <summary>
        /// Steps the global time scale by 0.05 and clamps it to [0, 100]; 1.00 becomes 1.05 or
        /// 0.95, and 0.03 decreased clamps to 0.
        /// </summary>
        public void EditValue(bool increase)
        {
            float editSensivity = 0.05f;
            float ts = Time.timeScale + editSensivity * ((increase) ? 1f : -1f);
            Time.timeScale = Mathf.Clamp(ts, 0f, 100f);

            UpdateValue();
        }
    }
    #endregion

    #region Other

    /// <summary>
    /// Mode currently in effect; the Change mode button reads it to decide the next mode.
    /// </summary>
    private Mode currentMode = Mode.TempLog;
    /// <summary>
    /// True while the console is hidden; it decides whether new logs get boxes and whether TempLog
    /// rebuilds show anything.
    /// </summary>
    private bool hided = false;
    /// <summary>
    /// Mode saved when hiding, so SetVisible(true) can restore it.
    /// </summary>
    private Mode lastMode = Mode.TempLog;

    GameObject infoScrollView;
    GameObject infoViewport;
    GameObject infoContent;

    /// <summary>
    /// Every received entry in arrival order; indices stored in visibleLogs point into it.
    /// </summary>
    List<ConsoleText> textList;
    /// <summary>
    /// Value type, so changing go or any field means copying the element out, editing it and
    /// assigning it back to the list, as the code does each time.
    /// </summary>
    struct ConsoleText
    {
        /// <summary>
        /// Time.time when printed; 0 marks entries restored by LoadLogs, which TempLog rebuilds
        /// skip.
        /// </summary>
        public float bornTime;
        public string text;
        public LogType type;
        public GameObject go;
        /// <summary>
        /// Line count of text, used for box height and for stacking offsets.
        /// </summary>
        public int rows;
    }

    /// <summary>
    /// Indices into textList of entries that currently own a text box, oldest first; index 0 is the
    /// first to expire in TempLog.
    /// </summary>
    [SerializeField] private List<int> visibleLogs;
    /// <summary>
    /// Last vertical normalized scroll value reported by the log ScrollRect (0 = bottom).
    /// </summary>
    float verticalLogPosition;
    GameObject logScrollView;
    GameObject logViewport;
    GameObject logContent;
    TextBoxPool textPool;

    List<Module> moduleList;
    /// <summary>
    /// Also kept in moduleList, so these two get UpdateValue from both UpdateInfo every frame and
    /// the listener timer.
    /// </summary>
    FPSModule fpsModule;
    TimeScaleModule timeScaleModule;

    /// <summary>
    /// Order matters: the holders create the pool, containers and info panel that ChangeMode and
    /// SetVisible use, and the log hook is attached last so no message arrives before the UI
    /// exists.
    /// </summary>
    private void Start()
    {
        DeleteLogs();
        visibleLogs = new List<int>();
        LoadLogs();
        InitInfoHolder();
        InitLogHolder();
        if (showOpenButton)
            InitOpenButton();

        currentMode = Mode.TempLog;
        ChangeMode(currentMode);
        SetVisible(false);
        Application.logMessageReceived += HandleUnityLog;
    }

    private void OnDestroy()
    {
        Application.logMessageReceived -= HandleUnityLog;
    }

    private void Update()
    {
        UpdateVariableListeners();
        UpdateLogs();
        UpdateInfo();
        if(showOpenButton)
            UpdateOpenButtonStuff();
    }

    /// <summary>
    /// Ends a pending multi-tap sequence once its 0.2 s window runs out.
    /// </summary>
    private void UpdateOpenButtonStuff()
    {
        if (dragTimer > 0)
        {
            dragTimer -= Time.unscaledDeltaTime;
            if (dragTimer < 0)
            {
                firstTap = false;
                dragTimer = -1;
            }
        }
    }

    /// <summary>
    /// Counts down in unscaled time, so refreshes keep going when timeScale is 0; on expiry it
    /// resets to updateVariableEvery and refreshes every module.
    /// </summary>
    private void UpdateVariableListeners()
    {
        if (variableTimer > 0)
        {
            variableTimer -= Time.unscaledDeltaTime;
            if (variableTimer <= 0)
            {
                variableTimer = updateVariableEvery;
                for (int i = 0; i < moduleList.Count; i++)
                {
                    moduleList[i].UpdateValue();
                }
            }
        }
    }

    /// <summary>
    /// In TempLog, retires at most one expired log per frame, always the oldest visible one, by
    /// returning its box to the pool and re-stacking the rest.
    /// </summary>
    private void UpdateLogs()
    {
        if (currentMode == Mode.TempLog && visibleLogs.Count > 0 && textList.Count > visibleLogs[0])
        {
            if (Time.time - textList[visibleLogs[0]].bornTime > logLifetime)
            {
                ConsoleText old = textList[visibleLogs[0]];
                textPool.AddObject(old.go);
                old.go = null;
                textList[visibleLogs[0]] = old;
                visibleLogs.RemoveAt(0);
                UpdateLogPositions();
            }
        }
    }

    private void UpdateInfo()
    {
        if (fpsModule != null)
            fpsModule.UpdateValue();
        if (timeScaleModule != null)
            timeScaleModule.UpdateValue();
    }
    #endregion

    #region OpenButton

    GameObject openButton;
    /// <summary>
    /// Set by the second tap; the next tap inside the window toggles visibility.
    /// </summary>
    private bool firstTap = false;
    /// <summary>
    /// Seconds left in the current tap window; negative means no window is open.
    /// </summary>
    private float dragTimer = -1f;

    /// <summary>
    /// Needs three presses, each within 0.2 s of the one before. The first opens the window, the
    /// second sets firstTap and reopens it, and the third calls SetVisible(hided). The button is
    /// only active while hidden, so that call shows the console.
    /// </summary>
    private void OnOpenButtonDown(UnityEngine.EventSystems.PointerEventData data)
    {
        if (!firstTap && dragTimer < 0)
        {
            dragTimer = 0.2f;
        }
        else if (!firstTap)
        {
            firstTap = true;
            dragTimer = 0.2f;
        }
        else if (firstTap)
        {
            firstTap = false;
            dragTimer = -1;
            SetVisible(hided);
        }
    }

    private void InitOpenButton()
    {
        openButton = new GameObject("OpenButton");

        openButton.AddComponent<RectTransform>();
        // Sized to 10% of the screen in each axis and pinned to the top-right corner.
        openButton.GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width * 0.1f, Screen.height * 0.1f);
        openButton.GetComponent<RectTransform>().pivot = new Vector2(1, 1);
        openButton.GetComponent<RectTransform>().anchorMax = new Vector2(1, 1);
        openButton.GetComponent<RectTransform>().anchorMin = new Vector2(1, 1);
        
        openButton.AddComponent<Image>();
        openButton.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0.1f);

        // EventTrigger with PointerDown is used instead of Button.onClick so every press is seen
        // at once for tap counting.
        openButton.AddComponent<EventTrigger>();
        
        EventTrigger.Entry entryDown = new EventTrigger.Entry();
        entryDown.eventID = EventTriggerType.PointerDown;
        entryDown.callback.AddListener((data) => { OnOpenButtonDown((PointerEventData)data); });
        openButton.GetComponent<EventTrigger>().triggers.Add(entryDown);
        
        openButton.transform.SetParent(transform);
        openButton.transform.position = new Vector3(Screen.width, Screen.height, 0);
    }
    #endregion

    #region LogHolder
    /// <summary>
    /// Stacks visible boxes top-down by accumulated rows: rows 1, 3, 2 land at y 0, -18 and -72,
    /// and content height becomes 6 × 18 = 108. Entries without a box still add their rows. FullLog
    /// keeps the view at half the screen height so the content scrolls, while TempLog shrinks the
    /// view to fit the content. If the user was within 5% of the bottom, the list is snapped to the
    /// bottom to follow new messages.
    /// </summary>
    private void UpdateLogPositions()
    {
        int index = 0;
        for (int i = 0; i < visibleLogs.Count; i++)
        {
            ConsoleText log = textList[visibleLogs[i]];
            if (log.go != null)
            {
                log.go.transform.localPosition = new Vector3(0f, -LOG_HEIGHT * index, 0f);
            }
            index += textList[visibleLogs[i]].rows;
        }
        if (currentMode == Mode.FullLog)
        {
            Vector3 size = logContent.GetComponent<RectTransform>().sizeDelta;
            size.y = index * LOG_HEIGHT;
            logContent.GetComponent<RectTransform>().sizeDelta = size;
            size.y = Screen.height / 2;
            logScrollView.GetComponent<RectTransform>().sizeDelta = size;
            logViewport.GetComponent<RectTransform>().sizeDelta = size;
        }
        else if (currentMode == Mode.TempLog)
        {
            Vector3 size = logContent.GetComponent<RectTransform>().sizeDelta;
            size.y = index * LOG_HEIGHT;
            logContent.GetComponent<RectTransform>().sizeDelta = size;
            logScrollView.GetComponent<RectTransform>().sizeDelta = size;
            logViewport.GetComponent<RectTransform>().sizeDelta = size;
        }
        if (verticalLogPosition <= 0.05f)
        {
            logScrollView.GetComponent<ScrollRect>().verticalNormalizedPosition = 0f;
            verticalLogPosition = 0f;
        }
    }

    /// <summary>
    /// Builds the left log column: a ScrollRect 90% of the screen wide and half as tall, a masked
    /// viewport of the same size, and a top-left-pivoted content whose height UpdateLogPositions
    /// sets.
    /// </summary>
    private void InitLogHolder()
    {
        logScrollView = new GameObject("Scroll Log View");

        logScrollView.AddComponent<RectTransform>();
        logScrollView.GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width * 0.9f, Screen.height / 2);
        logScrollView.GetComponent<RectTransform>().pivot = new Vector2(0, 1);
        logScrollView.GetComponent<RectTransform>().anchorMax = new Vector2(0, 1);
        logScrollView.GetComponent<RectTransform>().anchorMin = new Vector2(0, 1);

        logScrollView.AddComponent<ScrollRect>();
        logScrollView.GetComponent<ScrollRect>().horizontal = false;
        // Records the scroll position so UpdateLogPositions can tell whether to keep following the
        // newest entry.
        logScrollView.GetComponent<ScrollRect>().onValueChanged.AddListener(OnSliderMoveTo);
        logScrollView.AddComponent<Image>();
        logScrollView.GetComponent<Image>().raycastTarget = false;
        // Scroll view image ignores raycasts; in FullLog the viewport image takes raycasts so
        // dragging scrolls the list.
        logScrollView.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.2f);

        logScrollView.transform.SetParent(transform);
        logScrollView.transform.position = new Vector3(0, Screen.height, 0);


        logViewport = new GameObject("Viewport");

        logViewport.AddComponent<RectTransform>();
        logViewport.GetComponent<RectTransform>().sizeDelta = new Vector2(logScrollView.GetComponent<RectTransform>().sizeDelta.x, logScrollView.GetComponent<RectTransform>().sizeDelta.y);
        logViewport.GetComponent<RectTransform>().pivot = new Vector2(0, 1f);
        logViewport.GetComponent<RectTransform>().anchorMax = new Vector2(0, 1);
        logViewport.GetComponent<RectTransform>().anchorMin = new Vector2(0, 1);

        logViewport.AddComponent<Mask>();
        logViewport.AddComponent<Image>();
        logViewport.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.01f);


        logViewport.transform.SetParent(logScrollView.transform);
        logViewport.transform.localPosition = Vector3.zero;


        logContent = new GameObject("Content");
        logContent.AddComponent<RectTransform>();
        logContent.GetComponent<RectTransform>().sizeDelta = new Vector2(logViewport.GetComponent<RectTransform>().sizeDelta.x, 0f);
        logContent.GetComponent<RectTransform>().pivot = new Vector2(0, 1f);
        logContent.GetComponent<RectTransform>().anchorMax = new Vector2(0, 1);
        logContent.GetComponent<RectTransform>().anchorMin = new Vector2(0, 1);
        
        logContent.transform.SetParent(logViewport.transform);
        logContent.transform.localPosition = Vector3.zero;

        logScrollView.GetComponent<ScrollRect>().viewport = logViewport.GetComponent<RectTransform>();
        logScrollView.GetComponent<ScrollRect>().content = logContent.GetComponent<RectTransform>();


        // The pool's parent sits inside logContent, so boxes returned to it stay under the content
        // object while inactive.
        textPool = new TextBoxPool(logContent);
    }

    void OnSliderMoveTo(Vector2 t)
    {
        verticalLogPosition = t.y;
    }

    /// <summary>
    /// Restores up to 101 saved entries with bornTime 0 and no box; a missing count key (-1) leaves
    /// the list empty.
    /// </summary>
    private void LoadLogs()
    {
        textList = new List<ConsoleText>();
        visibleLogs = new List<int>();

        int count = PlayerPrefs.GetInt("Console_logCount", -1);
        if (count < 0)
            return;

        for (int i = 0; i < Mathf.Min(count, LOG_SAVE_MAX + 1); i++)
        {
            ConsoleText ct = default(ConsoleText);
            ct.bornTime = 0;
            ct.text = PlayerPrefs.GetString("Console_log" + i);
            ct.type = (LogType)PlayerPrefs.GetInt("Console_type" + i);
            ct.go = null;
            textList.Add(ct);
        }
    }
    #endregion

    #region Logger
    /// <summary>
    /// Removes the count key and every per-index key up to the stored count; GetInt yields 0 when
    /// the key is absent, so nothing else is deleted.
    /// </summary>
    public void DeleteLogs()
    {
        int count = PlayerPrefs.GetInt("Console_logCount");
        PlayerPrefs.DeleteKey("Console_logCount");
        for (int i = 0; i < count; i++)
        {
            PlayerPrefs.DeleteKey("Console_log" + i);
            PlayerPrefs.DeleteKey("Console_type" + i);
        }
    }

    /// <summary>
    /// Stores the total count but writes only indices 0 through min(100, Count - 1), the oldest
    /// entries. An empty list writes count 0 and skips the loop.
    /// </summary>
    public void SaveLogs()
    {
        PlayerPrefs.SetInt("Console_logCount", textList.Count);
        for (int i = Mathf.Min(LOG_SAVE_MAX, textList.Count - 1); i >= 0; i--)
        {
            PlayerPrefs.SetString("Console_log" + i, textList[i].text);
            PlayerPrefs.SetInt("Console_type" + i, (int)textList[i].type);
        }
    }

    /// <summary>
    /// True means drop the message.
    /// </summary>
    bool Filtering(string logString)
    {
        return (filter != string.Empty && !logString.Contains(filter));
    }
    /// <summary>
    /// Hooked to Application.logMessageReceived. It adds a short caller hint in debug builds and
    /// always a timestamp truncated to tenths (12.37 s gives "12.3s."), then passes the result to
    /// PrintMessage.
    /// </summary>
    void HandleUnityLog(string logString, string stackTrace, LogType type)
    {
        if (Filtering(logString)) return;

        string suffix = string.Empty;
        bool trace = false;
        if (UnityEngine.Debug.isDebugBuild || trace)
        {
            suffix += " // ";
            // Takes at most the first two stack-trace lines, splits each on '/' and ')', and keeps
            // the second-to-last piece when there are more than three pieces.
            var frames = stackTrace.Split('\n');
            for (int i = 0; i < 2 && i < frames.Length; i++)
            {
                var frame = frames[i];
                var pieces = frame.Split('/', ')');
                if (pieces.Length > 3) suffix += pieces[pieces.Length - 2] + ", ";
            }
        }
        suffix += "// time: " + (Mathf.Floor(Time.time * 10) / 10).ToString() + "s.";
        PrintMessage(logString + suffix, type);
    }
    #endregion

    #region LogText

    /// <summary>
    /// Takes a box from the pool, sets its text, sizes it to the content width × rows × LOG_HEIGHT
    /// and tints it: red for Error and Exception, yellow for Assert and Warning, white otherwise,
    /// all at 0.7 alpha. The caller still has to parent it under logContent.
    /// </summary>
    private GameObject CreateTextBox(int rows, string text, LogType type)
    {
        GameObject newText = textPool.GetObject();
        newText.GetComponent<Text>().text = text;
        newText.GetComponent<RectTransform>().sizeDelta = new Vector2(logContent.GetComponent<RectTransform>().sizeDelta.x, LOG_HEIGHT * rows);
        Color c = Color.white;
        if (type == LogType.Error || type == LogType.Exception)
        {
            c = Color.red;
        }
        else if (type == LogType.Assert || type == LogType.Warning)
        {
            c = Color.yellow;
        }
        else if (type == LogType.Log)
        {
            c = Color.white;
        }

        c.a = 0.7f;
        newText.GetComponent<Text>().color = c;
        newText.name = type.ToString() + "Log: " + text;
        return newText;
    }
    #endregion

    #region InfoHolder
    /// <summary>
    /// Builds the right-hand info column, 10% of the screen wide and half as tall, with a grid of
    /// cells each one tenth of the screen high. It then fills moduleList in a fixed order: Hide and
    /// Change mode buttons, system variables, variable listeners, then custom buttons. Content
    /// height is set to cell height × module count so everything can scroll.
    /// </summary>
    private void InitInfoHolder()
    {
        infoScrollView = new GameObject("Scroll Info View");

        infoScrollView.AddComponent<RectTransform>();
        infoScrollView.GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width * 0.1f, Screen.height / 2);
        infoScrollView.GetComponent<RectTransform>().pivot = new Vector2(0, 1);
        infoScrollView.GetComponent<RectTransform>().anchorMax = new Vector2(0, 1);
        infoScrollView.GetComponent<RectTransform>().anchorMin = new Vector2(0, 1);

        infoScrollView.AddComponent<ScrollRect>();
        infoScrollView.GetComponent<ScrollRect>().horizontal = false;
        infoScrollView.AddComponent<Image>();
        infoScrollView.GetComponent<Image>().raycastTarget = false;
        infoScrollView.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0.2f);

        infoScrollView.transform.SetParent(transform);
        infoScrollView.transform.position = new Vector3(Screen.width - infoScrollView.GetComponent<RectTransform>().sizeDelta.x, Screen.height, 0);


        infoViewport = new GameObject("Viewport");

        infoViewport.AddComponent<RectTransform>();
        infoViewport.GetComponent<RectTransform>().sizeDelta = new Vector2(infoScrollView.GetComponent<RectTransform>().sizeDelta.x, infoScrollView.GetComponent<RectTransform>().sizeDelta.y);
        infoViewport.GetComponent<RectTransform>().pivot = new Vector2(0, 1f);
        infoViewport.GetComponent<RectTransform>().anchorMax = new Vector2(0, 1);
        infoViewport.GetComponent<RectTransform>().anchorMin = new Vector2(0, 1);

        infoViewport.AddComponent<Mask>();
        infoViewport.AddComponent<Image>();
        infoViewport.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.01f);

        infoViewport.transform.SetParent(infoScrollView.transform);
        infoViewport.transform.localPosition = Vector3.zero;


        infoContent = new GameObject("Content");

        infoContent.AddComponent<RectTransform>();
        infoContent.GetComponent<RectTransform>().sizeDelta = new Vector2(infoViewport.GetComponent<RectTransform>().sizeDelta.x, 0f);
        infoContent.GetComponent<RectTransform>().pivot = new Vector2(0, 1f);
        infoContent.GetComponent<RectTransform>().anchorMax = new Vector2(0, 1);
        infoContent.GetComponent<RectTransform>().anchorMin = new Vector2(0, 1);
        
        infoContent.transform.SetParent(infoViewport.transform);
        infoContent.transform.localPosition = Vector3.zero;

        Vector2 cellSize = new Vector2(infoViewport.GetComponent<RectTransform>().sizeDelta.x, Screen.height * 0.1f);
        infoContent.AddComponent<GridLayoutGroup>();
        infoContent.GetComponent<GridLayoutGroup>().cellSize = cellSize;

        infoScrollView.GetComponent<ScrollRect>().viewport = infoViewport.GetComponent<RectTransform>();
        infoScrollView.GetComponent<ScrollRect>().content = infoContent.GetComponent<RectTransform>();

        moduleList = new List<Module>();
        
        Module m;
        
        ButtonAction HideButtonAction = new ButtonAction();
        HideButtonAction.buttonText = "Hide console";
        HideButtonAction.action = new UnityEvent();
        HideButtonAction.action.AddListener(() =>
        {
            SetVisible(false);
        });
        m = new ButtonModule(HideButtonAction, cellSize);
        m.UpdateValue();
        m.go.transform.SetParent(infoContent.transform);
        moduleList.Add(m);

        ButtonAction ShowMode = new ButtonAction();
        ShowMode.buttonText = "Change mode";
        ShowMode.action = new UnityEvent();
        ShowMode.action.AddListener(() =>
        {
            // Toggles between the two modes: TempLog + 1 is FullLog, FullLog + 1 is capped at
            // FullLog, which equals current and so wraps to TempLog.
            Mode mode = (Mode)(Mathf.Min((int)currentMode + 1, (int)Mode.FullLog));
            if (currentMode == mode)
                mode = Mode.TempLog;
            ChangeMode(mode);
        });
        m = new ButtonModule(ShowMode, cellSize);
        m.UpdateValue();
        m.go.transform.SetParent(infoContent.transform);
        moduleList.Add(m);

        for (int i = 0; i < vSystems.Length; i++)
        {
            SystemVariableType svType = vSystems[i].type;
            // Any type other than TimeScale becomes the FPS module; only one of each is allowed,
            // and duplicates are logged and skipped.
            if (svType != SystemVariableType.TimeScale)
            {
                if (fpsModule != null)
                {
                    Debug.LogError("FPSModule already exist");
                    continue;
                }
                fpsModule = new FPSModule(cellSize);
                m = fpsModule;
            }
            else
            {
                if (timeScaleModule != null)
                {
                    Debug.LogError("TimeScaleModule already exist");
                    continue;
                }
                timeScaleModule = new TimeScaleModule(cellSize);
                m = timeScaleModule;
            }
            // The system modules' constructors take no Info, so the descriptor is attached here.
            m.info = vSystems[i];
            m.UpdateValue();
            m.go.transform.SetParent(infoContent.transform);
            moduleList.Add(m);
        }

        for (int i = 0; i < vListeners.Length; i++)
        {
            // String fields get a read-only cell; every other type gets increment and decrement
            // buttons.
            if (vListeners[i].type == VariableType.String)
            {
                m = new TextModule(vListeners[i], cellSize);
            }
            else
            {
                m = new EditableModule(vListeners[i], cellSize);
            }
            
            m.UpdateValue();
            m.go.transform.SetParent(infoContent.transform);
            moduleList.Add(m);
        }

        for (int i = 0; i < vButtons.Length; i++)
        {
            m = new ButtonModule(vButtons[i], cellSize);
            m.UpdateValue();
            m.go.transform.SetParent(infoContent.transform);
            moduleList.Add(m);
        }
        
        infoContent.GetComponent<RectTransform>().sizeDelta = new Vector2(infoViewport.GetComponent<RectTransform>().sizeDelta.x, cellSize.y * moduleList.Count);
    }
    #endregion

    #region Visualizer

    /// <summary>
    /// Returns all current boxes to the pool and rebuilds visibleLogs for the chosen mode, then
    /// re-stacks them. TempLog walks from newest to oldest, stops at the first expired entry, skips
    /// restored ones (bornTime 0) and is empty while hidden. It then reverses to oldest-first.
    /// FullLog gives every entry a box and enables viewport raycasts for scrolling.
    /// </summary>
    public void ChangeMode(Mode mode)
    {
        currentMode = mode;
        if (hided)
        {
            currentMode = Mode.TempLog;
        }
        for (int i = 0; i < visibleLogs.Count; i++)
        {
            ConsoleText text = textList[visibleLogs[i]];
            // AddObject ignores null, so entries that had no box are harmless here.
            textPool.AddObject(text.go);
            text.go = null;
            textList[visibleLogs[i]] = text;
        }
        switch (mode)
        {
            case Mode.TempLog:
                visibleLogs = new List<int>();
                if (!hided)
                {
                    for (int i = textList.Count - 1; i >= 0; i--)
                    {
                        if (textList[i].bornTime != 0)
                        {
                            if (textList[i].bornTime + logLifetime < Time.time)
                                break;
                            visibleLogs.Add(i);
                        }
                    }
                }
                visibleLogs.Reverse();
                for (int i = 0; i < visibleLogs.Count; i++)
                {
                    ConsoleText text = textList[visibleLogs[i]];
                    text.go = CreateTextBox(textList[visibleLogs[i]].rows, textList[visibleLogs[i]].text, textList[visibleLogs[i]].type);
                    text.go.transform.SetParent(logContent.transform);
                    textList[visibleLogs[i]] = text;
                }
                logViewport.GetComponent<Image>().raycastTarget = false;
                break;

            case Mode.FullLog:
                visibleLogs = new List<int>();
                for (int i = 0; i < textList.Count; i++)
                {
                    ConsoleText text = textList[i];
                    text.go = CreateTextBox(textList[i].rows, textList[i].text, textList[i].type);
                    text.go.transform.SetParent(logContent.transform);
                    textList[i] = text;
                    visibleLogs.Add(i);
                }
                logViewport.GetComponent<Image>().raycastTarget = true;
                break;
        }
        currentMode = mode;
        UpdateLogPositions();
    }

    /// <summary>
    /// Hiding saves the current mode and drops to TempLog, which shows nothing while hidden.
    /// Showing restores the saved mode. The open button is active only while hidden, and the info
    /// panel only while shown.
    /// </summary>
    public void SetVisible(bool show)
    {
        infoScrollView.SetActive(show);
        hided = !show;
        if (openButton != null)
            openButton.SetActive(hided);
        if (hided)
        {
            lastMode = currentMode;
            ChangeMode(Mode.TempLog);
        }
        else
        {
            ChangeMode(lastMode);
        }
        UpdateLogPositions();
    }

    public void PrintMessage(string text)
    {
        PrintMessage(text, LogType.Log);
    }
    /// <summary>
    /// Every message that passes writeOnlyError is stored, even when no box is created. rows counts
    /// newline-separated lines, so "a\nb" is 2. Every tenth stored entry triggers SaveLogs.
    /// </summary>
    public void PrintMessage(string text, LogType type)
    {

        if (writeOnlyError)
        {
            if (type != LogType.Exception && type != LogType.Error)
            {
                return;
            }
        }

        int rows = text.Split('\n').Length;
        GameObject newText = null;
        if (!hided || (writeErrorsWhileHidden && (type == LogType.Exception || type == LogType.Error)))
        {
            newText = CreateTextBox(rows, text, type);
            newText.transform.SetParent(logContent.transform);
            // textList.Count before the Add below equals the new entry's index.
            visibleLogs.Add(textList.Count);
        }
        
        ConsoleText ct;
        ct.bornTime = Time.time;
        ct.text = text;
        ct.type = type;
        ct.go = newText;
        ct.rows = rows;
        textList.Add(ct);
        
        if (textList.Count % LOG_SAVE_EVERY == 0)
            SaveLogs();
        UpdateLogPositions();
    }
    #endregion

    #region Pool
    /// <summary>
    /// Recycles log text boxes. pool holds inactive boxes ready for reuse, and poolAvail records
    /// which ones are in it so a box handed back twice is not added twice.
    /// </summary>
    private class TextBoxPool
    {
        GameObject parent;
        List<GameObject> pool;
        Dictionary<GameObject, bool> poolAvail;
        int count;

        public TextBoxPool(GameObject p)
        {
            parent = new GameObject("pool");
            parent.transform.SetParent(p.transform);
            parent.transform.localPosition = Vector3.zero;
            pool = new List<GameObject>();
            poolAvail = new Dictionary<GameObject, bool>();
        }

        /// <summary>
        /// Null and already-pooled objects are ignored; others are renamed, deactivated and moved
        /// under the pool parent.
        /// </summary>
        public void AddObject(GameObject obj)
        {
            if (obj != null && !poolAvail.ContainsKey(obj))
            {
                CreateItem(obj);
                obj.SetActive(false);
                obj.transform.SetParent(parent.transform);
            }
        }

        /// <summary>
        /// Pops the most recently pooled box. When the pool is empty it creates LOG_SAVE_EVERY (10)
        /// new boxes and recurses once, which then succeeds. The returned box is active and removed
        /// from poolAvail.
        /// </summary>
        public GameObject GetObject()
        {
            GameObject obj = null;
            if (pool.Count > 0)
            {
                obj = pool[pool.Count - 1];
                pool.RemoveAt(pool.Count - 1);
                poolAvail.Remove(obj);
            }
            else
            {
                for (int i = 0; i < LOG_SAVE_EVERY; i++)
                {
                    obj = NewTextBox();
                    CreateItem(obj);
                }
                obj = GetObject();
            }
            obj.SetActive(true);
            return obj;
        }

        private void CreateItem(GameObject obj)
        {
            obj.name = "obj";
            pool.Add(obj);
            poolAvail[obj] = true;
        }

        /// <summary>
        /// Makes an inactive best-fit text box with a black 1-pixel outline, pivoted and anchored
        /// top-left so UpdateLogPositions can place it by negative y offsets.
        /// </summary>
        public GameObject NewTextBox()
        {
            Font font = (Font)Resources.GetBuiltinResource(typeof(Font), "Arial.ttf");
            GameObject logTextObject = new GameObject("obj");

            logTextObject.AddComponent<Text>();
            logTextObject.GetComponent<Text>().font = font;
            logTextObject.GetComponent<Text>().raycastTarget = false;


            logTextObject.GetComponent<Text>().resizeTextForBestFit = true;
            logTextObject.GetComponent<Text>().fontSize = 22;

            if (!logTextObject.GetComponent<RectTransform>())
                logTextObject.AddComponent<RectTransform>();

            logTextObject.GetComponent<RectTransform>().pivot = new Vector2(0f, 1f);
            logTextObject.GetComponent<RectTransform>().anchorMax = new Vector2(0f, 1f);
            logTextObject.GetComponent<RectTransform>().anchorMin = new Vector2(0f, 1f);
            logTextObject.AddComponent<Outline>();
            logTextObject.GetComponent<Outline>().effectColor = Color.black;
            logTextObject.GetComponent<Outline>().effectDistance = new Vector2(1f, -1f);
            logTextObject.transform.SetParent(parent.transform);
            logTextObject.SetActive(false);
            return logTextObject;
        }
    }
    #endregion
}
