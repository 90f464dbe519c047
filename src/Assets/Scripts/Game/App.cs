/*
 * Runs the game's application object. The static constructor and Awake set up screen sizes, native
 * window hooks, localization, cursors, the tool registry and console commands, then load the first
 * scene. Each frame DoUpdate updates the camera aspect and window size, then StaticUpdate raycasts
 * under the mouse and sends hover, click, zoom and tool-drop events to MouseResponder objects,
 * limited to the target responders when a list is set. LoadLevel clears the shared screen stack
 * before loading a scene, while LoadScreen freezes the top screen and stacks a new one. Cursors
 * use a type stack plus an optional override, and drag or mouse tracking runs as coroutines.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Xml;
using UnityEngine;

public class App : MonoBehaviourEx
{
    /// <summary>
    /// The native window hooks are called through P/Invoke. Awake and InitEx wrap each call in
    /// try/catch, so a missing library or entry point only logs an exception and startup carries
    /// on.
    /// </summary>
    [DllImport("U3DWindowEventsControl", EntryPoint = "win32_proc_set_fullscreen_callback")]
    protected static extern void win32_proc_set_fullscreen_callback(FullScreenCallback clbck);

    [DllImport("U3DWindowEventsControl", EntryPoint = "win32_proc_set_log_callback")]
    protected static extern void win32_proc_set_log_callback(LogCallback clbck);

    /// <summary>
    /// InitEx calls this only when WindowsOS.CurrentGeneration is not 0. OnDestroy calls the
    /// matching release function even when init was skipped, and catches any exception from it.
    /// </summary>
    [DllImport("U3DWindowEventsControl", EntryPoint = "win32_proc_intercept_init")]
    protected static extern bool win32_proc_intercept_init();

    [DllImport("U3DWindowEventsControl", EntryPoint = "win32_proc_intercept_release")]
    protected static extern void win32_proc_intercept_release();

    /// <summary>
    /// The set of publisher values that PUBLISHER can return. GET_REAL_PUBLISHER fixes the value,
    /// and both Start (side borders or a plain camera aspect) and GetTitleCESufix (edition suffix
    /// text) branch on it.
    /// </summary>
    public enum Publisher
    {
        Default,
        PELLARA,
        G5,
        SOLVELIX,
        C1,
        CYDERIX,
        PellaNo,
        Zallelio,
        ixviRen,
        Valdefen,
        GameHouse, iWin, Wildtangent
    }

    /// <summary>
    /// Signatures of the callbacks handed to native code. fsCBKDel and logCBKDel hold the instances
    /// in static fields, which keeps the delegates reachable for as long as native code may still
    /// call them.
    /// </summary>
    public delegate void FullScreenCallback();
    public delegate void LogCallback(string str);

    /// <summary>
    /// Scales the desktop-derived size when SetFullscreen(false) is used. For example, a
    /// 1080-pixel-high monitor with a 16:9 camera aspect gives a 1920×1080 target, and windowed
    /// mode turns that into 1536×864.
    /// </summary>
    private const float c_windowModeFactor = 0.8f;

    /// <summary>
    /// Guards the pause handling so it runs once per focus change. OnFocusLost opens the pause
    /// screen only while this is true, and OnFocusGain pops it only after a loss has been recorded.
    /// </summary>
    private bool m_haveFocus = true;

    public App()
    {
    }

    /// <summary>
    /// Runs before any static member is used. The statements after the field resets depend on their
    /// order: the screen size starts at 1024×768, and GET_REAL_SCREEN_SIZE then overwrites it with
    /// 1920×1080. The resolution is seeded from that size before its own getter replaces it.
    /// UI.viewSize begins equal to the screen size until Init recomputes it from the monitor
    /// aspect.
    /// </summary>
    static App()
    {
        is_textures_compressed = true;
        is_video_compressed = true;

        // Method groups become delegate instances that live in static fields. Awake passes exactly
        // these instances to native code, so they stay reachable for as long as native code holds
        // them.
        fsCBKDel = FullscreenModeChanged;
        logCBKDel = DOLOG;

        s_zoomedObj = null;

        s_debugInformer = null;

        s_wrongToolApplyingByClick = null;
        s_wrongToolApplying = null;
        s_bundleIdentifier = string.Empty;
        s_defaultSystemCursor = IntPtr.Zero;
        s_pinchedNow = false;

        s_correctDragPos = null;

        s_instance = null;
        s_screenStack = null;
        s_objUnderMouse = null;
        s_mousePosition = new Vector2(0f, 0f);
        s_targetResponders = null;

        s_currentCursor = null;
        s_wideScreen = false;
        s_useSystemCursor = false;
        s_currentCursorType = null;
        s_cursorOverride = null;

        s_draggedItem = null;
        s_onDragFinish = null;
        s_onDragAbort = null;

        SkipLevelLoading = false;

        s_toolsHelp = new Dictionary<string, KeyValuePair<string, string>[]>();

        s_screenOffset = null;
        SYS_TEX_SIZE = new Vector2(32f, 32f);

        s_fullscreenForbiddenShown = false;

        s_cheatsEnabled = null;
        s_title_ce_sufix = null;

        s_screenSize = new Point(1024, 768);
        // The ref-style getters overwrite the default arguments. With the values in the Delegates
        // region, both the screen size and the resolution end up as 1920×1080.
        GET_REAL_SCREEN_SIZE(ref s_screenSize);
        s_screenResolution = s_screenSize;
        GET_REAL_SCREEN_RESOLUTION(ref s_screenResolution);
        UI.viewSize = s_screenSize;

        s_screenStack = new ScreenStack();
    }

    /// <summary>
    /// Supplies the value that the isHD property reports. It always sets the result to true, so
    /// GetLevelName always takes the HD suffix branch.
    /// </summary>
    private static void IsHD(ref bool result)
    {
        result = true;
    }

    public static Localization.Language GetPreferredLanguage()
    {
        return Localization.Language.EN;
    }

    /// <summary>
    /// Forces a full managed collection and then asks Unity to unload assets that nothing
    /// references. This costs a frame hitch and is not called on a schedule in this class.
    /// </summary>
    void GCCollect()
    {
        Debug.Log("Collect call");
        System.GC.Collect();
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Shifts the mouse position by InventoryPanel.iconSeek while a tool is held by dragging, so
    /// hit tests use the tool icon's point instead of the pointer. It returns without changes when
    /// there is no inventory panel or active tool, when the tool was taken by a click, or when the
    /// candidate is the object named button_hint. The corrected flag is only ever set to true here,
    /// never cleared.
    /// </summary>
    static void CorrectMousePosition(MouseResponder activeCandidate, ref Vector3 mousePosition, ref bool corrected)
    {
        if (GenericPanel<InventoryPanel>.instance == null ||
            GenericPanel<InventoryPanel>.instance.activeTool == null ||
            GenericPanel<InventoryPanel>.instance.toolTakedByClick ||
            (activeCandidate != null && activeCandidate.name == "button_hint"))
            return;

        mousePosition += new Vector3(InventoryPanel.iconSeek.x, InventoryPanel.iconSeek.y, 0.0f);
        corrected = true;
    }

    /// <summary>
    /// Maps a tool name to pairs of texture and condition strings. The _RegisterToolHelp overloads
    /// fill it, and Dictionary.Add throws if the same tool name is registered twice.
    /// </summary>
    private static Dictionary<string, KeyValuePair<string, string>[]> s_toolsHelp = new Dictionary<string, KeyValuePair<string, string>[]>();

    #region Media

    /// <summary>
    /// Both flags are set to true in the static constructor. is_textures_compressed decides whether
    /// GetLevelName adds a _webp scene suffix.
    /// </summary>
    public static bool is_textures_compressed;
    public static bool is_video_compressed;

    public static FullScreenCallback fsCBKDel;
    public static LogCallback logCBKDel;

    #endregion

    /// <summary>
    /// Optional hooks used on left mouse up in _UpdateMouse. The Func decides whether a tool taken
    /// by click should drop, and the Action runs just before any tool drop.
    /// </summary>
    private static Func<MouseResponder, bool> s_wrongToolApplyingByClick = null;
    private static Action<MouseResponder> s_wrongToolApplying = null;
    private static string s_bundleIdentifier = string.Empty;
    /// <summary>
    /// Filled in Awake from the native library's default cursor handle.
    /// </summary>
    private static IntPtr s_defaultSystemCursor = IntPtr.Zero;

    [DllImport("user32.dll", EntryPoint = "LoadCursorFromFile", CharSet = CharSet.Auto)]
    private static extern IntPtr LoadCursorFromFile(string filename);

    #region Properties

    /// <summary>
    /// Setting this to null makes a tool taken by click always drop on mouse up, because drop
    /// starts as true and only this delegate can clear it.
    /// </summary>
    public static Func<MouseResponder, bool> wrongToolApplyingByClick
    {
        get { return s_wrongToolApplyingByClick; }
        set { s_wrongToolApplyingByClick = value; }
    }

    public static Action<MouseResponder> wrongToolApplying
    {
        get { return s_wrongToolApplying; }
        set { s_wrongToolApplying = value; }
    }

    public static bool isPhone
    {
        get { return false; }
    }

    /// <summary>
    /// Calls IsHD on each read instead of caching the result, so it always reflects what IsHD
    /// returns; here that is true.
    /// </summary>
    public static bool isHD
    {
        get
        {
            bool val = false;
            IsHD(ref val);
            return val;                
        }
    }

    public static bool isWideDevice
    {
        get
        {
            return false;
        }
    }

    public static string bundleIdentifier
    {
        get
        {
            return s_bundleIdentifier;
        }
    }

    #endregion

    /// <summary>
    /// Lazily computed by ScreenOffset on its first read. It is not recomputed when UI.viewSize
    /// changes afterwards.
    /// </summary>
    private static System.Nullable<Vector2> s_screenOffset;
    /// <summary>
    /// Size given to the small sprite that CreateSystemCursor builds for each cursor.
    /// </summary>
    private static Vector2 SYS_TEX_SIZE = new Vector2(32f, 32f);

    /// <summary>
    /// Allows only one fullscreen-related message dialog at a time. The dialog's close callback
    /// resets it.
    /// </summary>
    private static bool s_fullscreenForbiddenShown = false;

    /// <summary>
    /// Registers the native callbacks, stores the default OS cursor, and sets s_instance before
    /// InitEx runs. The order is required: PrepareCursors parents cursor objects to
    /// s_instance.transform, and Init's SetFullscreen reads s_instance.camera.
    /// </summary>
    void Awake()
    {
        try
        {
            win32_proc_set_fullscreen_callback(fsCBKDel);
            win32_proc_set_log_callback(logCBKDel);
        }
        catch (Exception ex)
        {
            DebugUtils.Log(ex.ToString());
        }

        s_defaultSystemCursor = win32_proc_get_default_cursor();

        s_instance = this;

        InitEx();

        // The debug informer is looked up after InitEx. _GetObjUnderMouse checks it for null
        // before use, so it is fine if it is missing during init.
        s_debugInformer = GetComponent<DebugInformer>();
    }

    static void OnStart()
    {
        AudioSystem.UseUnlockedMusic(true);
    }

    /// <summary>
    /// Performs one-time startup in a fixed order: native hook, language, localization, cursors,
    /// tools, screen metrics and profiles, optional panels, console commands, and finally the first
    /// scene. Tools register after Localization.Init because each tool's localized name is looked
    /// up at registration.
    /// </summary>
    static void InitEx()
    {
        if (WindowsOS.CurrentGeneration != 0)
        {
            try
            {
                win32_proc_intercept_init();
            }
            catch (Exception ex)
            {
                Debug.Log(ex.ToString());
            }
        }

        if (isPhone)
            TouchScreenHint.minLowBound = 190f;

        Localization.currentLanguage = GetPreferredLanguage();

        // A localization.xml file one folder above the data path replaces the built-in text.
        // Otherwise the text resource for the current language is loaded; with EN that is
        // "text/en".
        string localizationPath = System.IO.Path.Combine(Application.dataPath, "../localization.xml");
        if (System.IO.File.Exists(localizationPath))
        {
            XmlDocument localizationDoc = new XmlDocument();
            // With a null XmlResolver, loading the document does not fetch external DTDs or
            // entities referenced by the file.
            localizationDoc.XmlResolver = null;
            localizationDoc.Load(localizationPath);
            Localization.Init(localizationDoc);
        }
        else
            Localization.Init("text/" + Localization.currentLanguage.ToString().ToLower());

        PrepareCursors();
        _RegisterTools();
        Init();

        // With SkipLevelLoading set, the three in-game panel scenes are added right away instead
        // of showing the publisher logo scene. The inventory scene variant depends on UI.wide,
        // which Init has just set.
        if (SkipLevelLoading)
        {
            Application.LoadLevelAdditive(GetLevelName("ingame_panel"));
            Application.LoadLevelAdditive(GetLevelName(UI.wide ? "inventory_panel" : "inventory_panel_small"));
            Application.LoadLevelAdditive(GetLevelName("symbol_ho_panel"));
        }

        _RegisterConsoleCommands();

        if (!SkipLevelLoading)
        {
            LoadLevel("publisher_logo");
            // When audio is unavailable, a message dialog is shown for 7 seconds on top of the
            // logo scene.
            if (!AudioSystem.AudioEnabled)
                MessageDialog.DoShow("message_dialog", Localization.GetString("no_sound_card"), null, 7f);
        }
    }

    // helpers
    public static string GetLevelName(string level_name)
    {
        if (isHD)
        {
            if (is_textures_compressed)
            {
                if (DEMO)
                    return level_name + "_shdd_webp";
                else
                    return level_name + "_shd_webp";
            }
        }
        else
        {
            if (is_textures_compressed)
            {
                if (DEMO)
                    return level_name + "_ssdd_webp";
                else
                    return level_name + "_ssd_webp";
            }
        }
        return level_name;
    }

    // Use this for initialization
    void Start()
    {
        OnStart();
        // For two publisher values, black side planes cover the area outside the view. For all
        // others, the camera aspect is set from the 1920×1080 logical size, about 1.778. DoUpdate
        // overwrites camera.aspect with UI.viewSizeAspect every frame in either case.
        if (PUBLISHER == Publisher.SOLVELIX || PUBLISHER == Publisher.C1)
            CreateBorders();
        else
            App.instance.camera.aspect = ScreenWidth / (float)ScreenHeight;
    }

    void OnDestroy()
    {
        try
        {
            win32_proc_intercept_release();
        }
        catch (Exception ex)
        {
            Debug.Log(ex.ToString());
        }
    }

    // Update is called once per frame
    public override void DoUpdate(float timeDelta)
    {
        s_instance.camera.aspect = UI.viewSizeAspect;

        if (!Application.isEditor && Time.frameCount % 30 == 0)
            System.GC.Collect();
        AdjustWindowSize();
        DoUpdateEx(timeDelta);
        StaticUpdate();
    }

    void OnRenderObject()
    {
        Render();
    }

    /// <summary>
    /// Uses the monitor's current resolution, not the window size. For example, 1920×1200 gives 1.6
    /// and 1024×768 gives about 1.333.
    /// </summary>
    static float GetScreenAspectRatio()
    {
        return UnityEngine.Screen.currentResolution.width / (float)UnityEngine.Screen.currentResolution.height;
    }

    /// <summary>
    /// Computes the mouse scale and the view width from the monitor aspect at the fixed logical
    /// height. For example, a 4:3 monitor with a 1080 logical height gives UI.viewSize 1440×1080.
    /// Widescreen means an aspect above 1.5, so 16:10 counts but 3:2 does not. A saved profile's
    /// options are applied if one loads; otherwise the fullscreen default is used.
    /// </summary>
    public static void Init()
    {
        s_mouseScale = new Vector3(1f * ScreenWidth / UnityEngine.Screen.width, 1f * ScreenHeight / UnityEngine.Screen.height, 1.0f);

        AppState.Load();
        float aspectRatio = GetScreenAspectRatio();
        widescreen = aspectRatio > 1.5f;
        // The flag goes through AppState and back, so App, AppState and UI.wide all hold the same
        // value afterwards.
        AppState.widescreen = widescreen;
        widescreen = AppState.widescreen;
        UI.viewSize = new Point(s_screenSize.y * aspectRatio, s_screenSize.y);
        UI.wide = widescreen;
        _InitCursors();
        if (Profiles.Load())
            Profiles.ApplyCurrent();
        else
        {
            bool fullScreen = true;
            DefaultIsFullscreen(ref fullScreen);

            SetFullscreen(fullScreen);
        }
        RegisterLogCallback();
    }

    /// <summary>
    /// Builds two black planes, each the size of the logical screen. They sit one screen width left
    /// and right of the App transform at z = 1 and ignore the mouse, which masks content outside
    /// the 1920-wide view.
    /// </summary>
    void CreateBorders()
    {
        SpriteBase leftMargin = null;
        SpriteBase rightMargin = null;
        if (leftMargin == null || rightMargin == null)
        {
            leftMargin = ColorPlane.Create("leftMargin", new Vector2(ScreenWidth, ScreenHeight));
            leftMargin.color = Color.black;
            leftMargin.transform.parent = transform;
            leftMargin.transform.localPosition = new Vector3(-ScreenWidth, 0, 1);
            leftMargin.ignoreMouse = true;

            rightMargin = ColorPlane.Create("rightMargin", new Vector2(ScreenWidth, ScreenHeight));
            rightMargin.color = Color.black;
            rightMargin.transform.parent = transform;
            rightMargin.transform.localPosition = new Vector3(ScreenWidth, 0, 1);
            rightMargin.ignoreMouse = true;
        }
    }

    /// <summary>
    /// Stops music and ambient noise, makes sure the in-game, inventory and symbol panels exist,
    /// and then loads the level saved in the current profile. If there is no profile or its saved
    /// level is empty, defaulLevelName is used.
    /// </summary>
    public static void StartPlaying(string defaulLevelName = "00_intro")
    {
        AudioSystem.StopMusic();
        AudioSystem.StopInternoise();

        if (IngamePanel.instance == null)
            Application.LoadLevelAdditive(GetLevelName("ingame_panel"));
        else
        {
            // When the in-game panel already exists, its start state is checked again. The hint
            // cooldown is restored from GameState; SetIfNot gives it 0 only if no value is stored
            // yet.
            IngamePanel.instance.ValidateStartState();
            GameState.SetIfNot("hint_cooldown", 0f);
            IngamePanel.instance.hintCooldown = (float)GameState.Get("hint_cooldown");
        }

        if (!GenericPanel<InventoryPanel>.instance)
        {
            if (isPhone)
                Application.LoadLevelAdditive(GetLevelName("inventory_panel_small"));
            else
                Application.LoadLevelAdditive(GetLevelName(UI.wide ? "inventory_panel" : "inventory_panel_small"));
        }

        if (!GenericPanel<SymbolHOPanel>.instance)
            Application.LoadLevelAdditive(GetLevelName("symbol_ho_panel"));

        if (Profiles.current != null && Profiles.current.lastLevel.Length > 0)
            LoadLevel(Profiles.current.lastLevel);
        else
            LoadLevel(defaulLevelName);
    }

    public static void RegisterTools()
    {
        _RegisterTools();
    }

    #region Tools

    /// <summary>
    /// Registers every inventory tool by name. Each name's text before the first underscore is the
    /// texture folder, and the optional second argument is how many pieces must be found to
    /// complete the tool. Tools.RegisterTool receives each one, so how it treats duplicate names
    /// decides what happens on a repeat.
    /// </summary>
    static void _RegisterTools()
    {
        _RegisterToolEx("01_spoon");
        _RegisterToolEx("01_fork");
        _RegisterToolEx("01_triangular_puzzle", 3);
        _RegisterToolEx("01_collar");
        _RegisterToolEx("02_diamond");
        _RegisterToolEx("02_powder_cases");
        _RegisterToolEx("02_violin");
        _RegisterToolEx("04_crystal_pink");
        _RegisterToolEx("04_key_from_broom");
        _RegisterToolEx("05_handle");
        _RegisterToolEx("06_ruby");
        _RegisterToolEx("06_spiderweb");
        _RegisterToolEx("06_portrait_witch");
        _RegisterToolEx("06_portrait_sb");
        _RegisterToolEx("06_portrait_sw");
        _RegisterToolEx("06_precious_scorpion");
        _RegisterToolEx("07_crystal_blue");
        _RegisterToolEx("08_arrow", 4);
        _RegisterToolEx("08_egg_shell");
        _RegisterToolEx("08_snail", 2);
        _RegisterToolEx("08_pollen");
        _RegisterToolEx("08_berries");
        _RegisterToolEx("08_skull_medallion");
        _RegisterToolEx("08_winged_heart");
        _RegisterToolEx("08_net");
        _RegisterToolEx("09_feathers");
        _RegisterToolEx("09_umbrella");
        _RegisterToolEx("09_chili_pepper");
        _RegisterToolEx("09_fire_salamander");
        _RegisterToolEx("09_puzzle", 4);
        _RegisterToolEx("09_flower");
        _RegisterToolEx("09_blooming_flower");
        _RegisterToolEx("09_bottles_of_liqueurs");
        _RegisterToolEx("10_casket");
        _RegisterToolEx("10_caustic_poison");
        _RegisterToolEx("10_cage");
        _RegisterToolEx("10_disk");
        _RegisterToolEx("11_medal_of_pigs");
        _RegisterToolEx("11_brush");
        _RegisterToolEx("11_oiler");
        _RegisterToolEx("11_ostrich_feather", 3);
        _RegisterToolEx("11_bucket");
        _RegisterToolEx("11_bucket_of_water");
        _RegisterToolEx("11_fleece");
        _RegisterToolEx("12_clippers");
        _RegisterToolEx("12_toy_sheep");
        _RegisterToolEx("12_helmet");
        _RegisterToolEx("12_horn");
        _RegisterToolEx("12_sword");
        _RegisterToolEx("12_cloth_pennants");
        _RegisterToolEx("12_pennant");
        _RegisterToolEx("13_flowerpot");
        _RegisterToolEx("13_part_of_helmet");
        _RegisterToolEx("13_corkscrew");
        _RegisterToolEx("13_drawing_emblem");
        _RegisterToolEx("13_shuttle");
        _RegisterToolEx("13_scissors");
        _RegisterToolEx("14_bone");
        _RegisterToolEx("14_lenses");
        _RegisterToolEx("14_sun");
        _RegisterToolEx("14_key_crown");
        _RegisterToolEx("14_frame");
        _RegisterToolEx("16_dog_medal");
        _RegisterToolEx("16_rope_with_hook");
        _RegisterToolEx("16_notes");
        _RegisterToolEx("16_precious_bird");
        _RegisterToolEx("16_star_map");
        _RegisterToolEx("16_precious_fish");
        _RegisterToolEx("16_precious_cat");
        _RegisterToolEx("16_rope");
        _RegisterToolEx("16_crystal");
        _RegisterToolEx("17_meat");
        _RegisterToolEx("17_crystal_green", 5);
        _RegisterToolEx("17_emblem");
        _RegisterToolEx("17_treble_clef");
        _RegisterToolEx("17_fireball");
        _RegisterToolEx("17_apple");
        _RegisterToolEx("17_resin_apple");
        _RegisterToolEx("17_sack");
        _RegisterToolEx("17_thread");
        _RegisterToolEx("17_needle_with_thread");
        _RegisterToolEx("17_cauldron_of_potion");
        _RegisterToolEx("17_black_pearl");
        _RegisterToolEx("18_gold_miners_symbol");
        _RegisterToolEx("18_lid_with_a_mole");
        _RegisterToolEx("18_glass_shard");
        _RegisterToolEx("18_barrel");
        _RegisterToolEx("18_plank");
        _RegisterToolEx("18_reflector_1");
        _RegisterToolEx("18_reflector_2");
        _RegisterToolEx("18_reflector_3");
        _RegisterToolEx("19_part_of_labyrinth", 4);
        _RegisterToolEx("19_sealed_bottle");
        _RegisterToolEx("19_fishing_rod");
        _RegisterToolEx("19_grapling_hook");
        _RegisterToolEx("20_tweezers");
        _RegisterToolEx("20_key_owl");
        _RegisterToolEx("20_clock_hands");
        _RegisterToolEx("20_forged_stars", 6);
        _RegisterToolEx("20_gemstone_apple", 7);
        _RegisterToolEx("20_slingshot");
        _RegisterToolEx("21_screwdriver");
        _RegisterToolEx("21_mold_for_chess", 6);
        _RegisterToolEx("21_icicles");
        _RegisterToolEx("21_energy_crystal", 4);
        _RegisterToolEx("21_candle");
        _RegisterToolEx("22_pick");
        _RegisterToolEx("22_handwheel");
        _RegisterToolEx("23_bucket_of_water");
        _RegisterToolEx("24_preform_star");
        _RegisterToolEx("24_megaphone");
        _RegisterToolEx("24_liquid_chess");
        _RegisterToolEx("25_bucket_of_ice");
        _RegisterToolEx("25_steering_wheel");
        _RegisterToolEx("25_ice_squirrel");
        _RegisterToolEx("25_pliers");
        _RegisterToolEx("25_spyglass");
        _RegisterToolEx("25_sail");
        _RegisterToolEx("26_frozen_frog");
        _RegisterToolEx("26_hoop");
        _RegisterToolEx("26_ice_chess");
        _RegisterToolEx("27_dented_handwheel");
        _RegisterToolEx("27_slitting_saws");
        _RegisterToolEx("27_rope");
        _RegisterToolEx("27_part_of_iron_fish");
        _RegisterToolEx("28_string_cello");
        _RegisterToolEx("28_clockwork_key");
        _RegisterToolEx("28_bamboo", 4);
        _RegisterToolEx("28_energy_crystal");
        _RegisterToolEx("28_metal_stingray");
        _RegisterToolEx("29_flat_spring");
        _RegisterToolEx("29_belt_transmission");
        _RegisterToolEx("29_puzzle", 5);
        _RegisterToolEx("29_bamboo_stalk");
        _RegisterToolEx("29_board");
        _RegisterToolEx("30_wrench");
        _RegisterToolEx("30_log");
        _RegisterToolEx("30_glowing_fish");
        _RegisterToolEx("30_shovel");
        _RegisterToolEx("30_disk_with_picks");
        _RegisterToolEx("31_aquarium");
        _RegisterToolEx("106_portrait_r");
        _RegisterToolEx("107_golden_sun");
        _RegisterToolEx("132_fish");
        _RegisterToolEx("132_part_of_lock", 2);
        _RegisterToolEx("132_cauldron_water");
        _RegisterToolEx("132_orange_fruit");
        _RegisterToolEx("133_key");
        _RegisterToolEx("133_fruit_picker");
        _RegisterToolEx("133_circle");
        _RegisterToolEx("133_nipple_for_bottle");
        _RegisterToolEx("133_bottle_compote");
        _RegisterToolEx("134_grapes");
        _RegisterToolEx("134_bamboo_stalk");
        _RegisterToolEx("134_kettlebell");
        _RegisterToolEx("134_ladle");
        _RegisterToolEx("134_secateurs");
        _RegisterToolEx("134_prickly_fruit");
        _RegisterToolEx("134_wooden_wheel");
        _RegisterToolEx("134_flammable_fruit");
        _RegisterToolEx("134_precious_figurine");
        _RegisterToolEx("134_scarlet_fruit");
        _RegisterToolEx("135_seine");
        _RegisterToolEx("135_handsaw");
        _RegisterToolEx("135_wood_disk");
        _RegisterToolEx("135_bottle");
        _RegisterToolEx("135_rope_loop");
        _RegisterToolEx("136_chameleon", 5);
        _RegisterToolEx("136_drops_key");
        _RegisterToolEx("136_basket");
        _RegisterToolEx("137_part_of_puzzle");
        _RegisterToolEx("137_metal_paw");
        _RegisterToolEx("138_snowflake_key");
        _RegisterToolEx("138_wooden_handle", 3);
        _RegisterToolEx("138_willow_twigs");
        _RegisterToolEx("138_vegetable_chip", 3);
        _RegisterToolEx("139_eggs");
        _RegisterToolEx("139_dolphin_statue");
        _RegisterToolEx("140_hairpin");
        _RegisterToolEx("140_clockwork_key");
        _RegisterToolEx("142_mop_stick");
        _RegisterToolEx("142_crank");
        _RegisterToolEx("142_sugar");
        _RegisterToolEx("142_scoops");
        _RegisterToolEx("142_flour");
        _RegisterToolEx("142_toy_kitchen_boy");
        _RegisterToolEx("142_shortcakes");
        _RegisterToolEx("142_tail");
        _RegisterToolEx("142_butter");
        _RegisterToolEx("142_milk");
        _RegisterToolEx("142_cake_with_frog");
    }

    /// <summary>
    /// Builds the texture paths from the name's prefix. For example, "08_arrow" gives IndexOf('_')
    /// = 2, folder "08", icon "tools/08/08_arrow_icon" and texture "tools/08/08_arrow". A name
    /// without an underscore makes Substring(0, -1) throw ArgumentOutOfRangeException. The
    /// localized name is looked up in the "tools" section.
    /// </summary>
    static Tool _RegisterToolEx(string toolName, int pieces)
    {
        string texturePath = "tools/" + toolName.Substring(0, toolName.IndexOf('_')) + "/" + toolName;
        Tool tool = new Tool(toolName, texturePath + "_icon", texturePath);
        tool.localizedName = Localization.GetString(toolName, "tools");
        tool.pieces = pieces;
        Tools.RegisterTool(tool);
        return tool;
    }

    /// <summary>
    /// A single-piece tool: it counts as complete once one piece is found.
    /// </summary>
    static Tool _RegisterToolEx(string toolName)
    {
        return _RegisterToolEx(toolName, 1);
    }

    static void _RegisterToolHelp(string toolName, KeyValuePair<string, string> textureCondition)
    {
        s_toolsHelp.Add(toolName, new KeyValuePair<string, string>[] { textureCondition });
    }

    static void _RegisterToolHelp(string toolName, params KeyValuePair<string, string>[] textureConditions)
    {
        s_toolsHelp.Add(toolName, textureConditions);
    }

    /// <summary>
    /// Registers one texture with an empty condition string, wrapped into the single-element array
    /// form.
    /// </summary>
    static void _RegisterToolHelp(string toolName, string textureName)
    {
        _RegisterToolHelp(toolName, new KeyValuePair<string, string>(textureName, string.Empty));
    }

    #endregion

    #region Console commands

    /// <summary>
    /// Binds console command words to handlers. Each handler receives the split input, with index 0
    /// being the command word, and returns the text that is echoed back.
    /// </summary>
    static void _RegisterConsoleCommands()
    {
        Console.RegisterCommand("loadlevel", LoadLevelCommand, null, false);
        Console.RegisterCommand("addtool", AddToolCommand, null, false);
        Console.RegisterCommand("resetstates", ResetGameStatesCommand, null, false);
        Console.RegisterCommand("setstate", SetGameState, null, false);
        Console.RegisterCommand("loggamestates", LogGameStates, null, false);
        Console.RegisterCommand("win", WinLevelCommand, null, false);
        Console.RegisterCommand("openinventory", OpenInventoryCommand, null, false);
        Console.RegisterCommand("gettools", GetTools, null, false);
        Console.RegisterCommand("texturesmemoryusage", TexturesMemoryUsage, null, false);
        Console.RegisterCommand("unloadunusedmemory", UnloadUnusedMemory, null, false);
        Console.RegisterCommand("dumprootobjects", DumpRootObjects, null, false);
        Console.RegisterCommand("resetsystemstates", ResetSystemStates, null, false);
        Console.RegisterCommand("enablediarypages", EnableDiaryPages, null, false);
        Console.RegisterCommand("setsystemstate", SetSystemState, null, false);
        Console.RegisterCommand("takeachievements", TakeAchievements, null, false);
        Console.RegisterCommand("sethdstate", SetHDState, null, false);
        Console.RegisterCommand("getalltools", GetAllTools, null, false);
        Console.RegisterCommand("topscreenname", TopScreenName, null, false);
        Console.RegisterCommand("reloadscene", ReloadScene, null, false);
    }

    /// <summary>
    /// Clears all game state and reloads the top screen's scene by name through LoadLevel, which
    /// also clears the screen stack. It returns early without resetting anything when the stack has
    /// no top.
    /// </summary>
    static string ReloadScene(string[] commandInput)
    {
        Screen top = screenStack.Top();
        if (top == null)
            return "empty screen stack";

        GameState.Reset();
        LoadLevel(top.name);
        return "reload scene " + top.name;
    }

    static string TopScreenName(string[] commandInput)
    {
        Screen top = screenStack.Top();
        if (top == null)
            return "empty screen stack";
        return top.name;
    }

    /// <summary>
    /// Expects "sethdstate true|false". bool.TryParse accepts those words in any letter case;
    /// anything else returns the parse error without storing a value.
    /// </summary>
    static string SetHDState(string[] commandInput)
    {
        if (commandInput.Length < 2)
            return "not enough arguments";

        bool hdEnabled;
        if (!bool.TryParse(commandInput[1], out hdEnabled))
            return "parse argument error";

        AppState.Set("HD_TEXTURE_STATE_IS_", hdEnabled);
        return "hd textures is " + (hdEnabled ? "enabled" : "disabled");
    }

    static string ResetSystemStates(string[] commandInput)
    {
        AppState.Reset();
        return "resetting system states";
    }

    /// <summary>
    /// Adds journal pages page_1 through page_24 inclusive to the current profile, 24 pages in
    /// total.
    /// </summary>
    static string EnableDiaryPages(string[] commandInput)
    {
        for (int page = 1; page <= 24; page++)
            Profiles.current.journal.AddPage("page_" + page);
        return "all diary pages enabled";
    }

    static string TakeAchievements(string[] commandInput)
    {
        GameState.Set("achievement_frog_0", "0_1_2_3_4_5");
        GameState.Set("achievement_frog_1", "0_1_2_3_4_5");
        GameState.Set("achievement_frog_2", "0_1_2");
        GameState.Set("achievement_frog_3", "0_1_2_3_4_5");
        return "all achievements enabled";
    }

    /// <summary>
    /// Makes every registered tool fully collected. A tool already held is fetched, a missing one
    /// is added, and piecesFound is set to pieces in both cases. The inventory is reloaded once
    /// after the loop instead of once per tool.
    /// </summary>
    static string GetAllTools(string[] commandInput)
    {
        foreach (KeyValuePair<string, Tool> registered in Tools.Registered())
        {
            Tool tool = Tools.Have(registered.Key) ? Tools.Get(registered.Key) : Tools.Add(registered.Key);
            if (tool != null)
                tool.piecesFound = tool.pieces;
        }
        InventoryPanel.Reload(true);
        return "all tools added";
    }

    /// <summary>
    /// Returns the diagnostic value divided by 1024 as a double, followed by a text label.
    /// </summary>
    static string MemoryUsage(string[] commandInput)
    {
        return MemoryDiagnostic.GetUsedMemory() / 1024d + " mb";
    }

    /// <summary>
    /// Lists the names of all GameObjects that have no parent, one per line. The result is an empty
    /// string when none are found.
    /// </summary>
    static string DumpRootObjects(string[] commandInput)
    {
        string result = string.Empty;
        foreach (UnityEngine.Object obj in FindObjectsOfType(typeof(GameObject)))
        {
            GameObject gameObj = obj as GameObject;
            if (gameObj.transform.parent == null)
                result += gameObj.name + "\n";
        }
        return result;
    }

    static string UnloadUnusedMemory(string[] commandInput)
    {
        Resources.UnloadUnusedAssets();
        return string.Empty;
    }

    static string TexturesMemoryUsage(string[] commandInput)
    {
        return "textures usage: " + MemoryDiagnostic.GetTexturesMemoryUsage() + "??";
    }

    /// <summary>
    /// Gathers the tool names of every ApplyToolTask among the top scene's active tasks and passes
    /// them to AddToolCommand. The leading "addtool " entry fills index 0, which AddToolCommand
    /// skips, so a count above 1 means at least one tool was found.
    /// </summary>
    static string GetTools(string[] commandInput)
    {
        List<string> command = new List<string>();
        Scene scene = screenStack.Top().GetComponent<Scene>();
        if (scene != null)
        {
            command.Add("addtool ");
            foreach (KeyValuePair<string, List<Task>> tasks in scene.activeTasks)
            {
                foreach (Task task in tasks.Value)
                {
                    ApplyToolTask applyTask = task as ApplyToolTask;
                    if (applyTask != null)
                        command.Add(applyTask.toolName);
                }
            }
            if (command.Count > 1)
                return AddToolCommand(command.ToArray());
        }
        return "no active tools";
    }

    /// <summary>
    /// Clears game state, rebuilds the inventory from it, and lets the in-game panel check its
    /// start state again if it exists.
    /// </summary>
    static string ResetGameStatesCommand(string[] commandInput)
    {
        GameState.Reset();
        InventoryPanel.Reload(true);
        if (IngamePanel.instance != null)
            IngamePanel.instance.ValidateStartState();
        return "resetting game states";
    }

    /// <summary>
    /// Picks the value type in a fixed order: bool, then float, then string. For example, "true" is
    /// stored as a bool, "3" or "0.5" as a float, and "abc" as a string; "1" becomes a float, not a
    /// bool.
    /// </summary>
    static string SetGameState(string[] commandInput)
    {
        if (commandInput.Length < 3)
            return "not enough arguments";

        string key = commandInput[1];
        string value = commandInput[2];

        bool boolValue;
        if (bool.TryParse(value, out boolValue))
        {
            GameState.Set(key, boolValue);
            return "setting state " + key + " to " + boolValue + " as bool";
        }

        float floatValue;
        if (float.TryParse(value, out floatValue))
        {
            GameState.Set(key, floatValue);
            return "setting state " + key + " to " + floatValue + " as float";
        }

        GameState.Set(key, value);
        return "setting state " + key + " to " + value + " as string";
    }

    /// <summary>
    /// Uses the same bool, float, string parse order as SetGameState, but writes to AppState
    /// instead of GameState.
    /// </summary>
    static string SetSystemState(string[] commandInput)
    {
        if (commandInput.Length < 3)
            return "not enough arguments";

        string key = commandInput[1];
        string value = commandInput[2];

        bool boolValue;
        if (bool.TryParse(value, out boolValue))
        {
            AppState.Set(key, boolValue);
            return "setting system state " + key + " to " + boolValue + " as bool";
        }

        float floatValue;
        if (float.TryParse(value, out floatValue))
        {
            AppState.Set(key, floatValue);
            return "setting system state " + key + " to " + floatValue + " as float";
        }

        AppState.Set(key, value);
        return "setting system state " + key + " to " + value + " as string";
    }

    static string LogGameStates(string[] commandInput)
    {
        foreach (KeyValuePair<string, object> state in GameState.GetAll())
            Console.LOG(state.Key + " is " + state.Value);
        return string.Empty;
    }

    /// <summary>
    /// Handles each argument after the command word separately. A held tool is completed, a
    /// registered but missing tool is added and completed, and an unknown name is only logged. The
    /// inventory reloads after each successful name.
    /// </summary>
    static string AddToolCommand(string[] commandInput)
    {
        if (commandInput.Length < 2)
            return "not enough arguments";

        for (int i = 1; i < commandInput.Length; i++)
        {
            string toolName = commandInput[i];
            Tool tool = Tools.Get(toolName);
            if (tool != null)
            {
                tool.piecesFound = tool.pieces;
                Console.LOG("tool " + toolName + " already found");
                InventoryPanel.Reload(true);
            }
            else if (Tools.Registered().ContainsKey(toolName))
            {
                tool = Tools.Add(toolName);
                tool.piecesFound = tool.pieces;
                InventoryPanel.Reload(true);
                Console.LOG("adding " + toolName + " to inventory");
            }
            else
            {
                Console.LOG("tool " + toolName + " does not exist");
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Finds a level by the number before its first underscore, optionally narrowed by a kind word
    /// and a 1-based zoom index. For example, "loadlevel 8 zoom 2" walks Levels.List in order,
    /// counts level-8 names containing "_zoom", and loads the second match. The kind "ho" also
    /// requires the name to end in "_ho". Any name without an underscore, or with a non-numeric
    /// prefix, makes int.Parse or Substring throw.
    /// </summary>
    static string LoadLevelCommand(string[] commandInput)
    {
        if (commandInput.Length < 2)
            return "not enough arguments";

        int levelNum;
        if (!int.TryParse(commandInput[1], out levelNum))
            return "first argument should be integer";

        if (levelNum < 0)
            return "level num should be positive.";

        int subLevelIndex = 0;
        int zoomCounter = 0;
        foreach (string levelName in Levels.List().Keys)
        {
            int num = int.Parse(levelName.Substring(0, levelName.IndexOf('_')));
            if (num != levelNum)
                continue;

            if (commandInput.Length > 2)
            {
                string kind = commandInput[2].ToLower();
                if (!levelName.Contains("_" + kind))
                    continue;

                // zoomCounter advances only for names that passed both the number and kind
                // filters, so the index counts zoom scenes of that level in list order, starting
                // at 1.
                if (kind == "zoom")
                {
                    zoomCounter++;
                    if (commandInput.Length > 3)
                    {
                        if (!int.TryParse(commandInput[3], out subLevelIndex))
                            return "sub level index should be integer";
                        if (zoomCounter != subLevelIndex)
                            continue;
                    }
                }

                if (kind == "ho" && levelName.LastIndexOf("_ho") != levelName.Length - 3)
                    continue;
            }

            LoadLevel(levelName);
            return "loading level " + levelName;
        }
        return "level not found";
    }

    /// <summary>
    /// Completes the top screen if it is a MinigameScene or a HiddenObjectScene; other screen types
    /// only get an error message. The minigame cast is tried first.
    /// </summary>
    static string WinLevelCommand(string[] commandInput)
    {
        Screen top = screenStack.Top();
        if (top == null)
            return "Win command error: no screen in screen stack";

        MinigameScene minigame = top as MinigameScene;
        if (minigame != null)
        {
            minigame.OnComplete();
            return "trying to win mg " + minigame.name;
        }

        HiddenObjectScene hiddenObject = top as HiddenObjectScene;
        if (hiddenObject != null)
        {
            hiddenObject.OnComplete();
            return "trying to win ho " + hiddenObject.name;
        }

        return "Win command error: screen is neither minigame or hidden object scene";
    }

    static string OpenInventoryCommand(string[] commandInput)
    {
        InventoryPanel.DoOpen();
        return "opening inventory manually";
    }

    #endregion

    /// <summary>
    /// Persists the profiles. OnApplicationQuit calls this after clearing the screen stack.
    /// </summary>
    public static void Close()
    {
        Profiles.Save();
    }

    static void StaticUpdate()
    {
        _UpdateMouse();
        _UpdateKeyboard();
    }

    /// <summary>
    /// Converts the window mouse position into logical screen coordinates. For example, with a
    /// 1920×1080 logical screen in a 1536×864 window, the scale is 1.25, so (768, 432) becomes
    /// (960, 540). When the view is narrower than the screen, such as 1440 wide, x is remapped to
    /// 960 × 1440 / 1920 + 240 = 960, which keeps the centre fixed and maps the window's left edge
    /// to 240.
    /// </summary>
    public static Vector3 mousePosition
    {
        get
        {
            Vector3 result = Input.mousePosition;

            result.Scale(s_mouseScale);

            if (screenSize != UI.viewSize)
                result.x = result.x * UI.viewSize.x / ScreenWidth + ((ScreenWidth - UI.viewSize.x) / 2f);

            return result;
        }
    }

    /// <summary>
    /// Uses the implicit Vector3 to Vector2 conversion, so z is dropped.
    /// </summary>
    public static Vector2 mousePosition2D { get { return mousePosition; } }

    /// <summary>
    /// Picks the async flag and animation flag from the rule methods before loading. As those
    /// methods stand, the load is async and shows no loading animation.
    /// </summary>
    public static void LoadLevel(string levelID)
    {
        bool showAnimation = false;
        ShowLoadingAnimationRules(ref showAnimation);

        bool loadAsync = false;
        ShowLoadLevelAsync(ref loadAsync);

        LoadLevel(levelID, loadAsync, showAnimation);
    }

    /// <summary>
    /// Starts a full level change. It shows the loading overlay, empties the screen stack, unloads
    /// unused audio data and assets, and clears any target responder restriction so the new scene's
    /// responders get mouse events. Only then is the scene added. Because the load is additive, the
    /// panel scenes loaded earlier remain.
    /// </summary>
    public static void LoadLevel(string levelID, bool async, bool showAnimation)
    {
        LoadingAnimation.ShowLoadingAnim(true, showAnimation);
        screenStack.Clear();

        AudioSystem.UnloadUnusedData();
        Resources.UnloadUnusedAssets();

        SetTargetResponder(null);

        if (async)
            Application.LoadLevelAdditiveAsync(GetLevelName(levelID));
        else
            Application.LoadLevelAdditive(GetLevelName(levelID));
    }

    public static void LoadLevelWithoutAnim(string levelID)
    {
        LoadLevel(levelID, false, false);
    }

    /// <summary>
    /// Defers the load through a timer owned by s_instance, so it requires Awake to have run. The
    /// level name is captured by the lambda.
    /// </summary>
    public static void LoadLevel(string levelID, float delay)
    {
        s_instance.AddTimer(delay, (timer) => LoadLevel(levelID));
    }

    /// <summary>
    /// Calls LoadingAnimation.ShowLoadingAnim here and again inside LoadLevel, always with async
    /// set to true.
    /// </summary>
    public static void LoadLevelAsync(string levelID)
    {
        bool showAnimation = false;
        ShowLoadingAnimationRules(ref showAnimation);
        LoadingAnimation.ShowLoadingAnim(true, showAnimation);
        LoadLevel(levelID, true, showAnimation);
    }

    /// <summary>
    /// Works like LoadLevel but without unloading audio data. The value filled by
    /// ShowLoadingAnimationRules drives both the animation and the async choice.
    /// </summary>
    public static void MobileLoadLevel(string levelID)
    {
        bool loadAsync = false;
        ShowLoadingAnimationRules(ref loadAsync);

        LoadingAnimation.ShowLoadingAnim(true, loadAsync);
        screenStack.Clear();
        Resources.UnloadUnusedAssets();

        SetTargetResponder(null);

        if (loadAsync)
            Application.LoadLevelAdditiveAsync(GetLevelName(levelID));
        else
            Application.LoadLevelAdditive(GetLevelName(levelID));
    }

    /// <summary>
    /// Stacks a screen on top of the current one instead of replacing the level. The current top is
    /// frozen, the stack is not cleared, and the loading overlay is not shown.
    /// </summary>
    public static void LoadScreen(string levelID)
    {
        LoadScreenStandalone(levelID);
    }

    static void LoadScreenStandalone(string levelID)
    {
        Screen screen = screenStack.Top();

        if (screen != null)
            screen.Freeze();

        Application.LoadLevelAdditive(GetLevelName(levelID));
    }

    public static void LoadScreen(string levelID, float delay)
    {
        s_instance.AddTimer(delay, (timer) => LoadScreen(levelID));
    }

    public static void LoadScreenAsync(string levelID)
    {
        bool showAnimation = false;
        ShowLoadingAnimationRules(ref showAnimation);

        LoadScreen(levelID, true, showAnimation);
    }

    /// <summary>
    /// Passes false as the first ShowLoadingAnim argument, where LoadLevel passes true. It then
    /// freezes the current top screen and adds the scene synchronously or asynchronously.
    /// </summary>
    public static void LoadScreen(string levelID, bool async, bool showAnimation)
    {
        LoadingAnimation.ShowLoadingAnim(false, showAnimation);

        Screen screen = screenStack.Top();

        if (screen != null)
            screen.Freeze();

        if (async)
            Application.LoadLevelAdditiveAsync(GetLevelName(levelID));
        else
            Application.LoadLevelAdditive(GetLevelName(levelID));
    }

    /// <summary>
    /// A Comparison for sorting hits by the z position of the object they hit, lowest z first. Rays
    /// start at z = -10000 and point toward +z, so index 0 after sorting is the object closest to
    /// the viewer. Equal z values compare as 0, so their relative order is not fixed by this
    /// comparer.
    /// </summary>
    public static int HitCloser(RaycastHit r1, RaycastHit r2)
    {
        if (r1.transform.position.z == r2.transform.position.z)
            return 0;
        else if (r1.transform.position.z > r2.transform.position.z)
            return 1;
        return -1;
    }

    /// <summary>
    /// Casts a ray from the mouse position, offset by seek, starting at z = -10000 and going 10000
    /// units toward +z. Only colliders with z up to about 0 can be hit, and a null collider returns
    /// false.
    /// </summary>
    public static bool HitTestItemWithSeek(Collider collider, Vector2 seek)
    {
        if (collider != null)
        {
            Vector3 pos = mousePosition;
            pos.z = -10000f;

            RaycastHit hit;

            bool hitStatus = collider.Raycast(new Ray(pos + new Vector3(seek.x, seek.y, 0f), new Vector3(0f, 0f, 1f)), out hit, 10000f);

            return hitStatus;
        }
        return false;
    }

    public static bool HitTestItemWithSeek(Collider collider)
    {
        return HitTestItemWithSeek(collider, InventoryPanel.iconSeek);
    }

    public static bool HitTestItem(Collider collider)
    {
        return HitTestItemWithSeek(collider, Vector2.zero);
    }

    /// <summary>
    /// The ratio of logical screen size to actual window size, z fixed at 1. It is recomputed at
    /// the start of every _UpdateMouse and in Init, so resizing the window takes effect on the next
    /// frame.
    /// </summary>
    private static Vector3 s_mouseScale;
    /// <summary>
    /// Sends mouse events for one frame. It refreshes the scale and then returns early while
    /// TrackMouse or DragItem owns the mouse. When the pointer leaves the logical screen, it sends
    /// MouseLeft, hides the custom cursor and shows the OS cursor. Otherwise it finds the responder
    /// under the mouse, falling back to the top screen, and sends enter, leave, move, button, zoom
    /// and tool-drop events. Non-target responders receive none of these.
    /// </summary>
    static void _UpdateMouse()
    {
        s_mouseScale = new Vector3(1f * ScreenWidth / UnityEngine.Screen.width, 1f * ScreenHeight / UnityEngine.Screen.height, 1.0f);

        Vector3 mousePos = mousePosition;

        if (s_trackingMouse)
            return;

        Vector2 mousePos2 = new Vector2(mousePos.x, mousePos.y);

        mousePos.z = -10000f;

        if (mousePos.x < 0f || mousePos.x > ScreenWidth ||
            mousePos.y < 0f || mousePos.y > ScreenHeight)
        {
            if (s_objUnderMouse)
            {
                s_objUnderMouse.MouseLeft(mousePos2);
                s_objUnderMouse = null;
            }
            if (s_currentCursor != null)
            {
                s_currentCursor.Hide();
                s_currentCursor.useSystemCursor = false;
            }
            UnityEngine.Screen.showCursor = true;
            return; // mouse out of screen area
        }

        MouseResponder objUnderMouse = _GetObjUnderMouse();

        if (objUnderMouse == null)
            objUnderMouse = screenStack.Top();

        // While a pinch is in progress, hover changes and clicks are withheld so the zoom gesture
        // is not also read as taps. s_pinchedNow clears once no touches remain.
        if (!s_pinchedNow)
        {
            if (s_objUnderMouse != objUnderMouse)
            {
                if (s_objUnderMouse)
                    s_objUnderMouse.MouseLeft(mousePos2);

                if (objUnderMouse)
                {
                    // A responder outside the target list gets no MouseEntered. Instead the cursor
                    // falls back to Default so it does not keep a hover cursor from elsewhere.
                    if (s_targetResponders == null || s_targetResponders.Contains(objUnderMouse))
                        objUnderMouse.MouseEntered(mousePos2);
                    else if (currentCursor != Cursor.Type.Default)
                        PushCursor(Cursor.Type.Default);
                }

                s_objUnderMouse = objUnderMouse;
            }
            else if (s_objUnderMouse && s_mousePosition != mousePos2)
            {
                if (s_targetResponders == null || s_targetResponders.Contains(s_objUnderMouse))
                    s_objUnderMouse.MouseMoved(mousePos2);
            }
        }

        s_mousePosition = mousePos2;

        if (s_objUnderMouse)
        {
            if (s_targetResponders == null || s_targetResponders.Contains(s_objUnderMouse))
            {
                if (!s_pinchedNow)
                {
                    if (Input.GetMouseButtonDown(0))
                        s_objUnderMouse.LeftMouseDown(s_mousePosition);

                    if (Input.GetMouseButtonUp(0))
                    {
                        // The flag is cleared before LeftMouseUp so the responder can set it to
                        // keep the held tool. If it stays false, the tool is dropped, or for a
                        // tool taken by click, dropped only when wrongToolApplyingByClick agrees.
                        Scene.s_dontDropTool = false;
                        s_objUnderMouse.LeftMouseUp(s_mousePosition);

                        if (InventoryPanel.instance != null && !Scene.s_dontDropTool)
                        {
                            bool drop = true;

                            if (InventoryPanel.instance.toolTakedByClick)
                            {
                                if (wrongToolApplyingByClick != null)
                                    drop = wrongToolApplyingByClick(s_objUnderMouse);
                            }

                            if (drop)
                            {
                                if (wrongToolApplying != null)
                                    wrongToolApplying(s_objUnderMouse);

                                InventoryPanel.instance.DropActiveTool(true, true);
                            }
                        }
                    }

                    if (Input.GetMouseButtonDown(1))
                        s_objUnderMouse.RightMouseDown(s_mousePosition);

                    if (Input.GetMouseButtonUp(1))
                        s_objUnderMouse.RightMouseUp(s_mousePosition);
                }

                bool toolSelected = (InventoryPanel.instance != null && InventoryPanel.instance.activeTool != null);

                // A second finger touching down starts a zoom on the responder under the mouse,
                // but only when no tool is held. Later Zoom calls go only to that same object.
                if (UnityEngine.Input.touchCount == 2)
                {
                    if (UnityEngine.Input.touches[0].phase == TouchPhase.Began || UnityEngine.Input.touches[1].phase == TouchPhase.Began)
                        if (!toolSelected)
                        {
                            s_objUnderMouse.BegamZoom();
                            s_zoomedObj = s_objUnderMouse;
                        }
                }

                float factor;
                if (!toolSelected && s_zoomedObj == s_objUnderMouse && Input.ZoomGestur(out factor))
                    s_objUnderMouse.Zoom(factor);
            }
        }

        if (UnityEngine.Input.touchCount == 0)
            s_pinchedNow = false;

        _ShowCurrentCursor();

        // Shows the OS cursor in two cases: the system cursor is enabled and the current custom
        // cursor has no system sprite, or there is no custom cursor and the type is not None. In
        // every other case the rendered cursor is shown alone.
        UnityEngine.Screen.showCursor = (s_useSystemCursor && (s_currentCursor == null || s_currentCursor.systemCursor == null)) || (s_currentCursor == null && s_currentCursorType != Cursor.Type.None);
    }

    /// <summary>
    /// A pinch detected here also sets s_pinchedNow, which suspends hover and click dispatch until
    /// all touches end.
    /// </summary>
    public static bool ZoomGestur(out float factor, out float delta)
    {
        bool result = Input.ZoomGestur(out factor, out delta);
        if (result)
            s_pinchedNow = true;
        return result;
    }

    /// <summary>
    /// The RemoveAll predicate. It drops hits whose collider has no MouseResponder, whose responder
    /// ignores the mouse, or whose responder's own HitTest rejects the hit point.
    /// </summary>
    private static bool hitRemove(RaycastHit hit)
    {
        MouseResponder r = hit.collider.GetComponent<MouseResponder>();
        return (r == null || r.ignoreMouse || !r.HitTest(hit));
    }

    /// <summary>
    /// Finds the topmost MouseResponder under the mouse. Colliders on the layers in a fixed mask
    /// are raycast, hits that fail hitRemove are filtered out, and the rest are sorted by z. If the
    /// nearest has a RayCaster, the hit's texture coordinate is treated as a viewport point on the
    /// RayCaster's camera and raycast again on a second mask. This lets a scene rendered into a
    /// texture receive mouse input.
    /// </summary>
    private static MouseResponder _GetObjUnderMouse()
    {
        Vector3 pos = mousePosition;
        pos.z = -10000f;

        List<RaycastHit> hits = new List<RaycastHit>(Physics.RaycastAll(pos, new Vector3(0f, 0f, 1f), float.PositiveInfinity, 268402687));
        hits.RemoveAll(hitRemove);
        hits.Sort(HitCloser);

        MouseResponder result = hits.Count > 0 ? hits[0].collider.GetComponent<MouseResponder>() : null;

        // possible raycast inside texture
        if (result != null)
        {
            RayCaster raycaster = result.gameObject.GetComponent<RayCaster>();
            if (raycaster != null)
            {
                RaycastHit firstHit = hits[0];
                hits = new List<RaycastHit>(Physics.RaycastAll(raycaster.camera.ViewportPointToRay(firstHit.textureCoord), float.PositiveInfinity, 32768));
                hits.RemoveAll(hitRemove);
                hits.Sort(HitCloser);

                result = (hits.Count > 0 ? hits[0].collider.GetComponent<MouseResponder>() : null);
            }
        }

        // With cheats on, the final hit list, from the second raycast when one happened, is copied
        // to the debug informer.
        if (CHEATS_ENABLED && s_debugInformer != null)
            s_debugInformer.rayHits = hits.ToArray();

        return result;
    }

    /// <summary>
    /// Moves the rendered cursor to the logical mouse position at z = -9999 and shows it only when
    /// the system cursor mode is off. The tracking coroutines call this too, because _UpdateMouse
    /// returns before reaching it during tracking.
    /// </summary>
    static void _ShowCurrentCursor()
    {
        if (s_currentCursor)
        {
            s_currentCursor.transform.position = new Vector3(mousePosition.x, mousePosition.y, -9999f);
            s_currentCursor.visible = !s_useSystemCursor;
            s_currentCursor.useSystemCursor = s_useSystemCursor;
        }
    }

    #region dragging helper

    /// <summary>
    /// Starts reporting mouse positions to onTrackUpdate every frame until the left button is
    /// released, then calls onTrackFinish. A call made while tracking or dragging is already active
    /// is ignored. Normal mouse dispatch is suspended meanwhile.
    /// </summary>
    public static void TrackMouse(Action<Vector2> onTrackUpdate, Action<Vector2> onTrackFinish = null)
    {
        if (s_trackingMouse)
            return;
        s_trackingMouse = true;
        s_onMouseTrackUpdate = onTrackUpdate;
        s_onMouseTrackFinalize = onTrackFinish;

        s_instance.StartCoroutine(s_instance.DoTrackMouse());
    }

    /// <summary>
    /// Checks GetMouseButtonUp before each frame's update, so the update is skipped on the release
    /// frame and the finish callback gets the release position. FinishMouseTracking clears
    /// s_trackingMouse.
    /// </summary>
    System.Collections.IEnumerator DoTrackMouse()
    {
        while (!Input.GetMouseButtonUp(0))
        {
            _ShowCurrentCursor();
            ContinueMouseTracking();
            yield return null;
        }
        _ShowCurrentCursor();
        FinishMouseTracking();
        yield return null;
    }

    /// <summary>
    /// Starts dragging a GameElement under the mouse with the Hand cursor forced through the
    /// override. It is ignored when tracking or dragging is already active. onDragFinish decides
    /// whether the item stays where it was dropped, and a right click aborts. sceneTransform is
    /// passed to the coroutine but not used by it.
    /// </summary>
    public static void DragItem(GameElement item, Func<Vector2, bool> onDragFinish, Action<Vector2> onDragAbort, Transform sceneTransform, bool ignorePointAndTap = false)
    {
        if (s_trackingMouse)
            return;

        s_trackingMouse = true;
        s_onDragFinish = onDragFinish;
        s_onDragAbort = onDragAbort;
        s_draggedItem = item;

        s_instance.StartCoroutine(s_instance.DoDragItem(sceneTransform, ignorePointAndTap));
    }

    public static void DragItem(GameElement item, Func<Vector2, bool> onDragFinish, Action<Vector2> onDragAbort = null, bool ignorePointAndTap = false)
    {
        DragItem(item, onDragFinish, onDragAbort, null, ignorePointAndTap);
    }

    /// <summary>
    /// Moves the item each frame, pulled forward to z = -450, until left release or right press. A
    /// release within 5 units of the start position switches to point-and-tap: the item keeps
    /// following until the next left press, and a right press aborts. On abort, or when
    /// onDragFinish returns false, the item goes back to its start position. It then restores z,
    /// clears the drag state and removes the cursor override.
    /// </summary>
    System.Collections.IEnumerator DoDragItem(Transform sceneTransform, bool ignorePointAndTap = false)
    {
        bool waitingForNextClick = false;
        Vector2 initialMousePos = mousePosition;
        Vector2 initialItemPos = s_draggedItem.pos;
        float originalZ = s_draggedItem.z;
        OverrideCursor(Cursor.Type.Hand);
        bool aborted = false;
        while (!Input.GetMouseButtonUp(0))
        {
            _ShowCurrentCursor();
            s_draggedItem.globalPos = CorrectDragPos((Vector2)mousePosition);
            s_draggedItem.z = -450f;
            if (Input.GetMouseButtonDown(1))
            {
                aborted = true;
                break;
            }
            yield return null;
        }

        if (!ignorePointAndTap && !waitingForNextClick && !aborted)
        {
            Vector2 currentMousePos = mousePosition;
            // For example, press at (100, 100) and release at (103, 102): the distance is about
            // 3.6, under 5, so the item stays attached for a second click instead of being
            // dropped.
            if (Vector2.Distance(initialMousePos, currentMousePos) < 5f)
            {
                waitingForNextClick = true;

                do
                {
                    if (Input.GetMouseButtonDown(0))
                    {
                        s_draggedItem.globalPos = CorrectDragPos((Vector2)mousePosition);
                        break;
                    }
                    _ShowCurrentCursor();
                    s_draggedItem.globalPos = CorrectDragPos((Vector2)mousePosition);
                    if (Input.GetMouseButtonDown(1))
                    {
                        aborted = true;
                        break;
                    }
                    yield return null;
                }
                while (true);
            }
        }
        if (aborted)
        {
            s_draggedItem.pos = initialItemPos;
            if (s_onDragAbort != null)
                s_onDragAbort((Vector2)mousePosition);
        }
        else if (!(s_onDragFinish == null || s_onDragFinish((Vector2)mousePosition)))
        {
            s_draggedItem.pos = initialItemPos;
        }
        s_draggedItem.z = originalZ;
        s_draggedItem = null;
        s_onDragFinish = null;
        s_correctDragPos = null;
        s_trackingMouse = false;
        OverrideCursor(null);
        yield return null;
    }

    /// <summary>
    /// An optional mapping applied to every drag position, for example to clamp the item.
    /// DoDragItem resets it to null when the drag ends, so it must be set again for each drag.
    /// </summary>
    public static System.Func<Vector2, Vector2> correctDragPos
    {
        get { return s_correctDragPos; }
        set { s_correctDragPos = value; }
    }

    /// <summary>
    /// Returns the input unchanged when no correction function is set.
    /// </summary>
    static Vector2 CorrectDragPos(Vector2 v)
    {
        if (correctDragPos != null)
            v = correctDragPos(v);
        return v;
    }

    static void ContinueMouseTracking()
    {
        if (s_onMouseTrackUpdate != null)
            s_onMouseTrackUpdate(mousePosition);
    }

    static void FinishMouseTracking()
    {
        if (s_onMouseTrackFinalize != null)
            s_onMouseTrackFinalize(mousePosition);
        s_trackingMouse = false;
    }

    /// <summary>
    /// While tracking, s_objUnderMouse is not updated, so a fresh raycast is done on each read
    /// instead of returning the stale value.
    /// </summary>
    public static MouseResponder objectUnderMouse
    {
        get { return (s_trackingMouse) ? _GetObjUnderMouse() : s_objUnderMouse; }
    }

    public static bool trackingMouse
    {
        get { return s_trackingMouse; }
    }

    #endregion

    /// <summary>
    /// F11 saves a numbered screenshot in the user's Pictures folder. Existing files named
    /// &lt;codename&gt;_screenshot&lt;N&gt;.png are scanned for the highest N, so files numbered 1
    /// and 3 lead to ..._screenshot4.png. Names whose middle part is not an integer are skipped,
    /// and an empty folder gives number 1.
    /// </summary>
    static void _UpdateKeyboard()
    {
        if (Input.GetKeyDown(KeyCode.F11))
        {
            string dir = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
            System.IO.DirectoryInfo dirInfo = new System.IO.DirectoryInfo(dir);
            var files = dirInfo.GetFiles(PRODUCT_CODENAME + "_screenshot*.png");
            int maxIndex = 0;
            int curIndex = 0;
            foreach (var file in files)
            {
                int indexPos = file.Name.IndexOf("_screenshot") + "_screenshot".Length;
                if (int.TryParse(file.Name.Substring(indexPos, file.Name.IndexOf(".png") - indexPos), out curIndex) && curIndex > maxIndex)
                    maxIndex = curIndex;
            }
            Application.CaptureScreenshot(dir + "/" + PRODUCT_CODENAME + "_screenshot" + (maxIndex + 1) + ".png");
        }
    }

    public static void Render()
    {
    }

    /// <summary>
    /// Creates a fresh cursor type stack and pushes Default, so later PopCursor and
    /// OverrideCursor(null) calls always have a base entry to return to. The cursor dictionary is
    /// reused if PrepareCursors already filled it.
    /// </summary>
    static void _InitCursors()
    {
        s_cursorStack = new Stack<Cursor.Type>();
        if (s_cursors == null)
            s_cursors = new Dictionary<Cursor.Type, GameObject>();
        PushCursor(Cursor.Type.Default);
    }

    /// <summary>
    /// Returns null when the texture is missing. Otherwise it builds a hidden GUI-layer sprite just
    /// behind its parent cursor and removes its MeshCollider, so the sprite is never picked by the
    /// mouse raycasts.
    /// </summary>
    static Sprite CreateSystemCursor(Cursor parent, Texture texture, Vector2 hotSpot)
    {
        Sprite systemCursor = null;
        if (texture != null)
        {
            systemCursor = Sprite.Create(parent.name + "(system)", (Shader)null, texture, hotSpot, SYS_TEX_SIZE);
            systemCursor.transform.parent = parent.transform;
            systemCursor.gameObject.layer = LayerMask.NameToLayer("GUI");
            systemCursor.transform.localPosition = new Vector3(0f, 0f, 1f);
            systemCursor.Hide();
            systemCursor.omitColliderAutoCreation = true;
            Destroy(systemCursor.GetComponent<MeshCollider>());
        }
        return systemCursor;
    }

    /// <summary>
    /// Builds a hidden animated cursor from a sprite sheet of colsCount × rowsCount cells, playing
    /// framesCount frames in a loop at 30 FPS. The arrow cursors reuse one sheet rotated about z:
    /// the right arrow is the left sheet at 180°, down at 90°, up at 270°. When a .cur file name is
    /// given, a native handle is loaded into systemRepresentation. Adding the same type twice makes
    /// Dictionary.Add throw.
    /// </summary>
    static void AddAnimatedCursor(Cursor.Type type, string objectName, Vector2 hotSpot, string texture,
        int colsCount, int rowsCount, int framesCount, float width, float height, float angle,
        string systemCursorFile, string systemTexture, Vector2 systemHotSpot)
    {
        GameObject cursorGO = new GameObject(objectName);
        Cursor cursor = cursorGO.AddComponent<Cursor>();
        cursor.hotSpot = hotSpot;
        cursor.Init(Shader.Find("vexillum/GUI/Normal"), WebPTexturesCache.GetTextureEx(texture));
        cursor.Hide();
        cursor.colsCount = colsCount;
        cursor.rowsCount = rowsCount;
        cursor.framesCount = framesCount;
        cursor.FPS = 30f;
        cursor.width = width;
        cursor.height = height;
        cursor.Resize();
        cursor.autoPlayType = ChangeType.StartToEndCycled;
        if (angle != 0f)
            cursor.transform.eulerAngles = new Vector3(0f, 0f, angle);
        cursorGO.transform.parent = s_instance.transform;
        if (systemCursorFile != null)
            cursor.systemRepresentation = LoadCursorFromFile(Application.dataPath + "/extra_data/system_cursors/" + systemCursorFile);
        cursor.systemCursor = CreateSystemCursor(cursor, WebPTexturesCache.GetTextureEx(systemTexture), systemHotSpot);
        s_cursors.Add(type, cursorGO);
    }

    /// <summary>
    /// Replaces the cursor dictionary with one entry per cursor type used by the game. All entries
    /// are animated except Hand, which is a single static image. Every cursor object is then moved
    /// to the GUI layer, the same layer as their system sprites.
    /// </summary>
    static void PrepareCursors()
    {
        s_cursors = new Dictionary<Cursor.Type, GameObject>();

        AddAnimatedCursor(Cursor.Type.Default, "GlobalCursorDefault", new Vector2(10f, 106f), "gui/cursor/default",
            5, 4, 20, 100f, 110f, 0f, null, "gui/cursor/system/default", new Vector2(0f, 32f));
        AddAnimatedCursor(Cursor.Type.Zoom, "GlobalCursorZoom", new Vector2(44f, 85f), "gui/cursor/zoom",
            4, 4, 16, 108f, 116f, 0f, "Magnify.cur", "gui/cursor/system/zoom", new Vector2(10f, 22f));
        AddAnimatedCursor(Cursor.Type.Apply, "GlobalCursorGears", new Vector2(38f, 40f), "gui/cursor/gears",
            6, 6, 36, 76f, 75f, 0f, "Magnify.cur", "gui/cursor/system/apply", new Vector2(0f, 32f));
        AddAnimatedCursor(Cursor.Type.MoveLeft, "GlobalCursorLeft", new Vector2(50f, 47f), "gui/cursor/left",
            3, 6, 18, 165f, 85f, 0f, "Left.cur", "gui/cursor/system/left", new Vector2(16f, 16f));
        AddAnimatedCursor(Cursor.Type.MoveRight, "GlobalCursorRight", new Vector2(50f, 47f), "gui/cursor/left",
            3, 6, 18, 165f, 85f, 180f, "Right.cur", "gui/cursor/system/right", new Vector2(16f, 16f));
        AddAnimatedCursor(Cursor.Type.MoveUp, "GlobalCursorUp", new Vector2(50f, 47f), "gui/cursor/left",
            3, 6, 18, 165f, 85f, 270f, "Up.cur", "gui/cursor/system/up", new Vector2(16f, 16f));
        AddAnimatedCursor(Cursor.Type.MoveDown, "GlobalCursorDown", new Vector2(50f, 47f), "gui/cursor/left",
            3, 6, 18, 165f, 85f, 90f, "Down.cur", "gui/cursor/system/down", new Vector2(16f, 16f));
        AddAnimatedCursor(Cursor.Type.MoveLeftUp, "GlobalCursorLeftUp", new Vector2(50f, 47f), "gui/cursor/left",
            3, 6, 18, 165f, 85f, 315f, "LeftUp.cur", "gui/cursor/system/left_up", new Vector2(16f, 16f));
        AddAnimatedCursor(Cursor.Type.MoveRightUp, "GlobalCursorRightUp", new Vector2(50f, 47f), "gui/cursor/left",
            3, 6, 18, 165f, 85f, 225f, "RightUp.cur", "gui/cursor/system/right_up", new Vector2(16f, 16f));
        AddAnimatedCursor(Cursor.Type.MoveLeftDown, "GlobalCursorLeftDown", new Vector2(50f, 47f), "gui/cursor/left",
            3, 6, 18, 165f, 85f, 45f, "LeftDown.cur", "gui/cursor/system/left_down", new Vector2(16f, 16f));
        AddAnimatedCursor(Cursor.Type.MoveRightDown, "GlobalCursorRightDown", new Vector2(50f, 47f), "gui/cursor/left",
            3, 6, 18, 165f, 85f, 135f, "RightDown.cur", "gui/cursor/system/right_down", new Vector2(16f, 16f));

        GameObject handGO = new GameObject("GlobalCursorHand");
        Cursor hand = handGO.AddComponent<Cursor>();
        hand.hotSpot = new Vector2(42f, 80f);
        hand.Init(Shader.Find("vexillum/GUI/Normal"), WebPTexturesCache.GetTextureEx("gui/cursor/hand"));
        hand.width = 116f;
        hand.height = 102f;
        hand.Hide();
        handGO.transform.parent = s_instance.transform;
        hand.systemCursor = CreateSystemCursor(hand, WebPTexturesCache.GetTextureEx("gui/cursor/system/hand"), new Vector2(16f, 16f));
        s_cursors.Add(Cursor.Type.Hand, handGO);

        AddAnimatedCursor(Cursor.Type.HandAnimated, "GlobalCursorHandAnimated", new Vector2(42f, 80f), "gui/cursor/hand_anim",
            4, 5, 20, 116f, 102f, 0f, "Hand.cur", "gui/cursor/system/hand", new Vector2(16f, 16f));

        foreach (GameObject cursorGO in s_cursors.Values)
            cursorGO.layer = LayerMask.NameToLayer("GUI");
    }

    /// <summary>
    /// Pushes a type and applies it right away, unless an override is active; in that case the
    /// override stays visible and the pushed type shows when the override is cleared. The stack
    /// must be initialized first, which _InitCursors does during Init.
    /// </summary>
    public static void PushCursor(Cursor.Type cursor)
    {
        s_cursorStack.Push(cursor);
        _SetCursor(cursor);
    }

    /// <summary>
    /// Removes the top type and applies the one underneath. When the stack becomes empty, the
    /// current cursor is left unchanged.
    /// </summary>
    public static void PopCursor()
    {
        if (s_cursorStack.Count > 0)
            s_cursorStack.Pop();
        if (s_cursorStack.Count > 0)
            _SetCursor(s_cursorStack.Peek());
    }

    public static Cursor.Type? currentCursor
    {
        get { return s_currentCursorType; }
    }

    [DllImport("user32.dll", EntryPoint = "SetCursor")]
    private static extern System.IntPtr SetCursor(System.IntPtr cursor);
    [DllImport("U3DWindowEventsControl.dll", EntryPoint = "win32_proc_set_cursor")]
    private static extern void win32_proc_set_cursor(System.IntPtr cursor);
    [DllImport("U3DWindowEventsControl.dll", EntryPoint = "win32_proc_get_cursor")]
    private static extern System.IntPtr win32_proc_get_cursor();
    [DllImport("U3DWindowEventsControl.dll", EntryPoint = "win32_proc_get_default_cursor")]
    private static extern System.IntPtr win32_proc_get_default_cursor();
    [DllImport("user32.dll", EntryPoint = "GetCursor")]
    private static extern System.IntPtr GetCursor();

    /// <summary>
    /// Resolves the effective type: the override if one is set, otherwise the requested type. It
    /// only acts when that type differs from the current one. It then hides the previous cursor and
    /// shows the new one at the mouse position. A type without a registered object leaves
    /// s_currentCursor null, so _UpdateMouse shows the OS cursor unless the type is None.
    /// </summary>
    static void _SetCursor(Cursor.Type cursor)
    {
        Cursor.Type currentCursor = s_cursorOverride == null ? cursor : s_cursorOverride.Value;

        if (s_currentCursorType != currentCursor)
        {
            if (s_currentCursor != null)
            {
                s_currentCursor.Hide();
                s_currentCursor.useSystemCursor = false;
            }
            if (s_cursors.ContainsKey(currentCursor))
            {
                GameObject cursorGO = s_cursors[currentCursor];
                s_currentCursor = cursorGO.GetComponent<Cursor>();
                s_currentCursor.visible = !s_useSystemCursor;
                s_currentCursor.useSystemCursor = s_useSystemCursor;
            }
            else
            {
                s_currentCursor = null;
            }
            s_currentCursorType = currentCursor;
            if (s_currentCursor)
            {
                s_currentCursor.transform.position = new Vector3(mousePosition.x, mousePosition.y, -9999f);
            }
        }
    }

    /// <summary>
    /// Sets or clears a cursor that takes priority over the stack. For example,
    /// OverrideCursor(Hand) shows the hand whatever is pushed, and OverrideCursor(null) shows the
    /// stack's top again. Passing the value that is already set does nothing.
    /// </summary>
    public static void OverrideCursor(Cursor.Type? cursorOverride = null)
    {
        if (s_cursorOverride != cursorOverride)
        {
            s_cursorOverride = cursorOverride;
            if (s_cursorOverride != null)
                _SetCursor(s_cursorOverride.Value);
            else if (s_cursorStack.Count > 0)
                _SetCursor(s_cursorStack.Peek());
        }
    }

    #region System info

    public static Point screenSize
    {
        get { return s_screenSize; }
    }

    public static int ScreenWidth
    {
        get { return s_screenSize.x; }
    }

    public static int ScreenResolutionWidth
    {
        get { return s_screenResolution.x; }
    }

    public static int ScreenResolutionHeight
    {
        get { return s_screenResolution.y; }
    }

    public static int ScreenHeight
    {
        get { return s_screenSize.y; }
    }

    #endregion

    #region Screen stack

    /// <summary>
    /// Created lazily, so calls made before the static constructor's assignment, or after the stack
    /// has been reset to null, still get a usable stack.
    /// </summary>
    public static ScreenStack screenStack
    {
        get
        {
            if (s_screenStack == null)
                s_screenStack = new ScreenStack();
            return s_screenStack;
        }
    }

    #endregion

    /// <summary>
    /// With null, every responder receives mouse events. With a responder, only that one does,
    /// since _UpdateMouse checks each responder against this list.
    /// </summary>
    public static void SetTargetResponder(MouseResponder responder)
    {
        if (responder == null)
            s_targetResponders = null;
        else
        {
            List<MouseResponder> responders = new List<MouseResponder>();
            responders.Add(responder);
            s_targetResponders = responders;
        }
    }

    /// <summary>
    /// Stores the caller's list itself, so adding to or removing from that list afterwards changes
    /// which responders receive events.
    /// </summary>
    public static void SetTargetResponders(List<MouseResponder> responders)
    {
        s_targetResponders = responders;
    }

    #region App statics

    void OnApplicationPause(bool pause)
    {
    }

    /// <summary>
    /// Losing focus mutes audio, shows the pause screen outside the editor, and freezes this object
    /// and every MonoBehaviourEx found. Regaining focus reverses each step and pops the pause
    /// screen if it exists.
    /// </summary>
    void OnApplicationFocus(bool focus)
    {
        if (!focus)
        {
            AudioSystem.Mute();
            OnFocusLost();
            Freeze();
            List<MonoBehaviourEx> behaviours = GetObjects<MonoBehaviourEx>(true);
            foreach (var behaviour in behaviours)
            {
                behaviour.Freeze();
            }
        }
        else
        {
            AudioSystem.UnMute();
            OnFocusGain();
            UnFreeze();
            List<MonoBehaviourEx> behaviours = GetObjects<MonoBehaviourEx>(true);
            foreach (var behaviour in behaviours)
            {
                behaviour.UnFreeze();
            }
        }
    }

    #endregion

    #region Static instance

    public static App instance
    {
        get { return s_instance; }
    }

    #endregion

    #region Cursor stuff

    public static Cursor CurrentCursor
    {
        get { return s_currentCursor; }
    }

    public static Cursor.Type? overridenCursor
    {
        get { return s_cursorOverride; }
    }

    public static bool useSystemCursor
    {
        get { return s_useSystemCursor; }
        set { s_useSystemCursor = value; }
    }

    public static bool widescreen
    {
        get { return s_wideScreen; }
        set { s_wideScreen = value; }
    }

    public static Dictionary<Cursor.Type, GameObject> cursors
    {
        get { return s_cursors; }
    }

    /// <summary>
    /// Opens the survey link for survey or demo builds, clears the screen stack, saves profiles,
    /// and then runs the low-resolution link check.
    /// </summary>
    void OnApplicationQuit()
    {
        if (SURVEY || DEMO)
            OpenSurveyURL();

        screenStack.Clear();

        Close();

        OnApplicationQuitEx();
    }

    /// <summary>
    /// Reads the whole of survey.txt, next to the data folder in a build or under build_survey in
    /// the editor, and opens its text as a URL if it is not empty. Any I/O or browser error is
    /// swallowed, so quitting is not blocked.
    /// </summary>
    public static void OpenSurveyURL()
    {
        try
        {
            string dirPath;

            if (!Application.isEditor)
                dirPath = Application.dataPath + "/../";
            else
                dirPath = System.IO.Path.Combine(System.IO.Directory.GetCurrentDirectory(), "build_survey");

            dirPath = System.IO.Path.Combine(dirPath, "survey.txt");

            if (System.IO.File.Exists(dirPath))
            {
                System.IO.StreamReader reader = new System.IO.StreamReader(dirPath);
                string s = reader.ReadToEnd();
                reader.Close();

                if (s.Length > 0)
                    Application.OpenURL(s);
            }
        }
        catch (Exception)
        {
        }
    }

    [DllImport("user32.dll", EntryPoint = "GetForegroundWindow")]
    protected static extern System.IntPtr GetForegroundWindow();

    [DllImport("USER32.DLL", EntryPoint = "ShowWindow")]
    protected static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

    /// <summary>
    /// Sends a show command to the foreground window through Win32 ShowWindow. This is skipped in
    /// the editor, where the foreground window is the editor itself.
    /// </summary>
    public static void MinimizeWindow()
    {
        if (!Application.isEditor)
            ShowWindow(GetForegroundWindow(), 6);
    }

    public static void MaximizeWindow()
    {
        if (!Application.isEditor)
            ShowWindow(GetForegroundWindow(), 3);
    }

    /// <summary>
    /// Called every frame. If a window is wider than the monitor's current resolution, it is shrunk
    /// to the windowed size, which is 0.8 of the fullscreen target.
    /// </summary>
    public static void AdjustWindowSize()
    {
        if (!UnityEngine.Screen.fullScreen)
        {
            if (UnityEngine.Screen.width > UnityEngine.Screen.currentResolution.width)
                SetFullscreen(false);
        }
    }

    /// <summary>
    /// Sizes the target from the monitor height and the camera aspect, then scales it by 0.8 for
    /// windowed mode and stores the choice in the current profile. The call does nothing until
    /// s_instance has a camera, so a call made before Awake is lost.
    /// </summary>
    public static void SetFullscreen(bool flag)
    {
        if (s_instance != null && s_instance.camera != null)
        {
            float w = UnityEngine.Screen.currentResolution.height * s_instance.camera.aspect;
            float h = UnityEngine.Screen.currentResolution.height;

            if (!flag)
            {
                w *= c_windowModeFactor;
                h *= c_windowModeFactor;
            }

            UnityEngine.Screen.fullScreen = flag;
            UnityEngine.Screen.SetResolution((int)w, (int)h, flag);

            if (Profiles.current != null)
                Profiles.current.options.fullScreen = flag;
        }
    }

    #endregion

    #region Internal logging

    /// <summary>
    /// The log callback is installed only when cheats are enabled, so in other builds warnings and
    /// errors do not reach the console or gameLogs.xml.
    /// </summary>
    static void RegisterLogCallback()
    {
        if (CHEATS_ENABLED)
            Application.RegisterLogCallback(new Application.LogCallback(DoLogError));
    }

    /// <summary>
    /// Mirrors every non-Log message to the in-game console. Errors, exceptions and asserts also
    /// open the console and print their stack trace. Each message is appended to gameLogs.xml in
    /// the working directory, which is created with an empty Logs root if it is missing. Each entry
    /// holds time and type attributes plus Condition and Trace children. The whole file is loaded
    /// and saved for every message.
    /// </summary>
    static void DoLogError(string condition, string trace, LogType logType)
    {
        if (logType != LogType.Log)
        {
            Console.LOG(logType.ToString() + ": " + condition);
            if (logType == LogType.Error || logType == LogType.Exception || logType == LogType.Assert)
            {
                Console.Show();
                Console.LOG(trace);
            }
            string path = "gameLogs.xml";
            if (!System.IO.File.Exists(path))
            {
                XmlTextWriter xmlWriter = new XmlTextWriter(path, System.Text.Encoding.UTF8);
                xmlWriter.WriteStartDocument();
                xmlWriter.WriteStartElement("Logs");
                xmlWriter.WriteEndElement();
                xmlWriter.Close();
            }
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(path);
            XmlNode log = doc.CreateElement("Log");
            doc.DocumentElement.AppendChild(log);
            XmlAttribute attrTime = doc.CreateAttribute("time");
            attrTime.Value = System.DateTime.Now.ToString();
            log.Attributes.Append(attrTime);
            XmlAttribute attrType = doc.CreateAttribute("type");
            attrType.Value = logType.ToString();
            log.Attributes.Append(attrType);
            XmlNode condNode = doc.CreateElement("Condition");
            condNode.InnerText = condition;
            log.AppendChild(condNode);
            XmlNode traceNode = doc.CreateElement("Trace");
            traceNode.InnerText = trace;
            log.AppendChild(traceNode);
            doc.Save(path);
        }
    }

    #endregion

    #region Flags

    /// <summary>
    /// True only when the cheat settings check passes and the build is not a survey build; a survey
    /// build always turns cheats off.
    /// </summary>
    public static bool CHEATS_ENABLED
    {
        get
        {
            bool cheatsEnabled = false;
            IS_REALLY_CHEATS_ENABLED(ref cheatsEnabled);
            return cheatsEnabled && !SURVEY;
        }
    }

    public static bool SURVEY
    {
        get
        {
            bool survey = false;
            IS_REALLY_SURVEY(ref survey);            
            return survey;
        }
    }

    public static bool COLLECTORS_EDITION
    {
        get
        {
            bool ce = false;
            IS_REALLY_COLLECTORS_EDITION(ref ce);
            return ce;
        }
    }

    public static bool DEMO
    {
        get
        {
            bool demo = false;
            IS_REALLY_DEMO(ref demo);
            return demo;
        }
    }

    /// <summary>
    /// A fixed company name string.
    /// </summary>
    public static string COMPANY_NAME
    {
        get { return "QuaraVio"; }
    }

    public static string PRODUCT_NAME
    {
        get
        {
            string productName = "Application";
            GET_REAL_PRODUCT_NAME(ref productName);
            return productName;
        }
    }

    public static string PRODUCT_CODENAME
    {
        get
        {
            string codeName = "app";
            GET_REAL_PRODUCT_CODENAME(ref codeName);
            return codeName;
        }
    }

    public static Publisher PUBLISHER
    {
        get
        {
            Publisher publisher = Publisher.Default;
            GET_REAL_PUBLISHER(ref publisher);
            return publisher;
        }
    }

    /// <summary>
    /// Always false; there is no setting that changes it.
    /// </summary>
    public static bool HARDCORE
    {
        get
        {
            bool hardcore = false;
            return hardcore;
        }
    }

    #endregion

    #region Delegates

    /// <summary>
    /// Each method below fills its ref argument with a value fixed for this build. The flag and
    /// name properties call them on every read.
    /// </summary>
    static void IS_REALLY_CHEATS_ENABLED(ref bool flag)
    {
        flag = CheatsEnabled();
    }

    static void IS_REALLY_SURVEY(ref bool flag)
    {
        flag = false;
    }

    static void IS_REALLY_DEMO(ref bool flag)
    {
        flag = false;
    }

    static void IS_REALLY_COLLECTORS_EDITION(ref bool flag)
    {
        flag = false;
    }

    static void GET_REAL_PRODUCT_NAME(ref string name)
    {
        name = "WitchesPranks_FrogsFortune";
    }

    static void GET_REAL_PRODUCT_CODENAME(ref string name)
    {
        name = "frogo";
    }

    static void GET_REAL_PUBLISHER(ref Publisher pbl)
    {
        pbl = Publisher.PELLARA;
    }

    static void DefaultIsFullscreen(ref bool fullscreen)
    {
        fullscreen = true;
    }

    /// <summary>
    /// The async choice used by LoadLevel(string); set to true here.
    /// </summary>
    static void ShowLoadLevelAsync(ref bool loadAsync)
    {
        loadAsync = true;
    }

    static void ShowLoadingAnimationRules(ref bool showAnimation)
    {
        showAnimation = false;
    }

    static void GET_REAL_SCREEN_SIZE(ref Point size)
    {
        size = new Point(1920, 1080);
    }

    static void GET_REAL_SCREEN_RESOLUTION(ref Point size)
    {
        size = new Point(1920, 1080);
    }

    #endregion

    #region Parralax

    /// <summary>
    /// For example, a 1920×1080 screen with a 1440×1080 view gives (240, 0). The value is cached
    /// after the first read.
    /// </summary>
    public static Vector2 ScreenOffset
    {
        get
        {
            if (!s_screenOffset.HasValue)
                s_screenOffset = new Vector2((ScreenWidth - UI.viewSize.x) / 2, (ScreenHeight - UI.viewSize.y) / 2);
            return s_screenOffset.Value;
        }
    }

    #endregion

    /// <summary>
    /// Outside the editor and only once per loss of focus, stacks the pause screen and records that
    /// focus is gone.
    /// </summary>
    void OnFocusLost()
    {
        if (!Application.isEditor && m_haveFocus)
        {
            LoadScreen("pause_screen");
            m_haveFocus = false;
        }
    }

    void OnFocusGain()
    {
        if (!Application.isEditor && !m_haveFocus)
        {
            m_haveFocus = true;
            if (PauseScreen.instance != null)
                s_screenStack.Pop(PauseScreen.instance);
        }
    }

    /// <summary>
    /// If an inventory exists and the top screen is not one of the menu or profile screens, opens
    /// the in-game menu and drops any held tool.
    /// </summary>
    void applicationDidBecomeActive()
    {
        // stop tool drag
        if (GenericPanel<InventoryPanel>.instance != null)
        {
            if (s_screenStack != null)
            {
                if (s_screenStack.Top().name == "diary_screen" ||
                    s_screenStack.Top().name == "main_menu" ||
                    s_screenStack.Top().name == "profiles" ||
                    s_screenStack.Top().name == "newProfile")
                    return;
            }
            IngameMenuScreen.DoShow();
            GenericPanel<InventoryPanel>.instance.DropActiveTool(true, true);
        }
    }

    /// <summary>
    /// Shows the windowed-mode refusal message unless such a dialog is already open. The current
    /// override is saved and Default is forced so the pointer looks normal over the dialog; closing
    /// the dialog restores the saved override and allows the message to be shown again.
    /// </summary>
    static void OnFullscreenChangeForbidden()
    {
        if (s_fullscreenForbiddenShown)
            return;

        s_fullscreenForbiddenShown = true;

        var oldCursor = overridenCursor;

        OverrideCursor(Cursor.Type.Default);

        MessageDialog.DoShow(
            "message_dialog",
            Localization.GetString("CANNOT_SWITCH_WINDOWED", "common"),
            (dlg) =>
            {
                s_fullscreenForbiddenShown = false;
                OverrideCursor(oldCursor);
            },
            7.0f
            );
    }

    public static void ShowFullscreenChangeForbidden()
    {
        OnFullscreenChangeForbidden();
    }

    /// <summary>
    /// Works like OnFullscreenChangeForbidden but with the forced-fullscreen message. Both share
    /// s_fullscreenForbiddenShown, so only one of the two dialogs can be open at a time.
    /// </summary>
    static void OnForcingFullscreen()
    {
        if (s_fullscreenForbiddenShown)
            return;

        s_fullscreenForbiddenShown = true;

        var oldCursor = overridenCursor;

        OverrideCursor(Cursor.Type.Default);

        MessageDialog.DoShow(
            "message_dialog",
            Localization.GetString("FORCING_FULLSCREEN", "common"),
            (dlg) =>
            {
                s_fullscreenForbiddenShown = false;
                OverrideCursor(oldCursor);
            },
            7.0f
            );
    }

    /// <summary>
    /// With cheats on, F6 toggles the in-game panel, but not while the console is visible.
    /// </summary>
    void DoUpdateEx(float timeDelta)
    {
        if (CHEATS_ENABLED && Input.GetKeyDown(KeyCode.F6) && !Console.visible)
        {
            if (IngamePanel.visible)
                IngamePanel.Hide();
            else
                IngamePanel.Show();
        }
    }

    private static System.Nullable<bool> s_cheatsEnabled = null;

    /// <summary>
    /// Computed once and cached for the rest of the run. It reads the CommandLineInit entry from
    /// settings.ini, next to the data folder in a build or under build or build_CE in the editor.
    /// Cheats are on only if that integer equals a fixed constant. A missing file, key or
    /// unparsable value leaves the code at 0, so cheats are off.
    /// </summary>
    static bool CheatsEnabled()
    {
        if (!s_cheatsEnabled.HasValue)
        {
            int commandLineInitCode = 0;
            string path;
            if (!Application.isEditor)
                path = Application.dataPath + "/../";
            else
                path = System.IO.Path.Combine(System.IO.Directory.GetCurrentDirectory(), "build" + (COLLECTORS_EDITION ? "_CE" : string.Empty));
            path = System.IO.Path.Combine(path, "settings.ini");
            if (System.IO.File.Exists(path))
            {
                StringTable st = new StringTable();
                try
                {
                    st.Load(path);
                    commandLineInitCode = int.Parse(st.GetString("CommandLineInit"));
                }
                catch (Exception e)
                {
                    Debug.Log("error parsing settings.ini");
                    Debug.Log(e);
                }
            }
            s_cheatsEnabled = (commandLineInitCode == 1953658213);
        }
        return s_cheatsEnabled.Value;
    }

    private static string s_title_ce_sufix = null;
    /// <summary>
    /// Picks the edition suffix from the publisher once and caches it. The short form joins the
    /// first letter with the letter after the first space, so "Premium Edition" gives "PE". A
    /// suffix with no space repeats its first letter, because IndexOf returns -1 and the second
    /// substring starts at 0.
    /// </summary>
    public static string GetTitleCESufix(bool shortValue = false)
    {
        if (s_title_ce_sufix == null)
        {
            switch (PUBLISHER)
            {
                case Publisher.PellaNo: s_title_ce_sufix = "Platinum Edition"; break;
                case Publisher.ixviRen: s_title_ce_sufix = "Premium Edition"; break;
                case Publisher.Valdefen: s_title_ce_sufix = "Premium Edition"; break;
                default: s_title_ce_sufix = "Collector's Edition"; break;
            }
        }

        if (shortValue)
            return s_title_ce_sufix.Substring(0, 1) + s_title_ce_sufix.Substring(s_title_ce_sufix.IndexOf(' ') + 1, 1);

        return s_title_ce_sufix;
    }

    void OnApplicationQuitEx()
    {

        // Opens the low-resolution link only when the build is not HD and is not a collector's
        // edition, demo or survey build.
        if (!isHD && !COLLECTORS_EDITION && !DEMO && !SURVEY)
            OpenLowresURL();
    }

    /// <summary>
    /// Reads the URL key of play.url, next to the data folder in a build or under
    /// build_compressed_SE_lowres in the editor. A non-empty value is opened, and any error is
    /// swallowed.
    /// </summary>
    void OpenLowresURL()
    {
        try
        {
            string pathToLowres;
            if (!Application.isEditor)
                pathToLowres = Application.dataPath + "/../";
            else
                pathToLowres = System.IO.Path.Combine(System.IO.Directory.GetCurrentDirectory(), "build_compressed_SE_lowres");

            pathToLowres = System.IO.Path.Combine(pathToLowres, "play.url");

            if (System.IO.File.Exists(pathToLowres))
            {
                StringTable st = new StringTable();
                st.Load(pathToLowres);
                string url = st.GetString("URL");
                if (url.Length > 0)
                {
                    Application.OpenURL(url);
                }
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Native code calls this when the user asks to switch modes. It flips the current fullscreen
    /// state through SetFullscreen, which also resizes the window and saves the choice.
    /// </summary>
    public static void FullscreenModeChanged()
    {
        SetFullscreen(!UnityEngine.Screen.fullScreen);
    }

    /// <summary>
    /// Native code calls this to pass log lines into DebugUtils.Log.
    /// </summary>
    public static void DOLOG(string str)
    {
        DebugUtils.Log(str);
    }

    #region Statics

    private static App s_instance = null;

    private static ScreenStack s_screenStack = null;

    /// <summary>
    /// The responder that received BegamZoom from the last two-finger touch. Zoom factors go only
    /// to this object, and only while it is still under the mouse.
    /// </summary>
    private static MouseResponder s_zoomedObj;

    /// <summary>
    /// The responder that last got MouseEntered. Enter and leave events are sent only when this
    /// changes, and MouseMoved only when the position differs from s_mousePosition.
    /// </summary>
    private static MouseResponder s_objUnderMouse = null;
    private static Vector2 s_mousePosition = new Vector2(0f, 0f);

    /// <summary>
    /// Null means no restriction. Otherwise only the listed responders get hover and button events.
    /// </summary>
    private static List<MouseResponder> s_targetResponders = null;

    private static Cursor s_currentCursor = null;

    private static bool s_wideScreen = false;
    private static bool s_useSystemCursor = false;

    /// <summary>
    /// The cursor type actually shown, after any override. _SetCursor compares against it to skip
    /// redundant switches.
    /// </summary>
    private static Cursor.Type? s_currentCursorType = null;
    private static Cursor.Type? s_cursorOverride = null;

    /// <summary>
    /// Pushed and popped types for the cursor. Only its top is shown, and only when no override is
    /// set.
    /// </summary>
    private static Stack<Cursor.Type> s_cursorStack;

    private static Dictionary<Cursor.Type, GameObject> s_cursors = null;
    
    private static Point s_screenSize;
    private static Point s_screenResolution;

    private static DebugInformer s_debugInformer;

    // Touchs pinching support
    private static bool s_pinchedNow = false;

    // Mouse tracking
    private static bool s_trackingMouse = false;
    private static Action<Vector2> s_onMouseTrackUpdate;
    private static Action<Vector2> s_onMouseTrackFinalize;

    /// <summary>
    /// The element being dragged and its callbacks. DoDragItem reads them every frame and clears
    /// the item and finish callback when the drag ends.
    /// </summary>
    private static GameElement s_draggedItem = null;
    private static Func<Vector2, bool> s_onDragFinish = null;
    private static Action<Vector2> s_onDragAbort = null;

    public static System.Func<Vector2, Vector2> s_correctDragPos = null;

    #endregion

    /// <summary>
    /// Set before InitEx runs to load the in-game panels at startup instead of showing the
    /// publisher logo scene.
    /// </summary>
    public static bool SkipLevelLoading = false;
}
