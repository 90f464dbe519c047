/*
 * Shows and hides a full-screen loading indicator using static helpers and static state.
 * ShowLoadingAnim can capture the current camera view into a screenshot sprite behind the
 * indicator. It then builds a looping clock composition of three animated sprites and places it at
 * animationPos, or at UI.middle when that is zero. HideLoadingAnim fades the screenshot and
 * destroys it on a timer, and fades then destroys the animation through an action sequence.
 * Several other builders assemble timed compositions the same way: create a sequence, attach
 * sprites with stacked z depths and animator keys, resolve name-based parent links, then Play.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Diagnostics;

public class LoadingAnimation : MonoBehaviourEx
{
    /// <summary>
    /// Fade length for the animation object in HideLoadingAnimImpl and FadeOutAnim; it is separate
    /// from s_fadeOutDuration, which only times the screenshot's destruction.
    /// </summary>
    private const float ANIM_FADEOUT_TIME = 0.25f;
    /// <summary>
    /// The one live loading animation. ShowLoadingAnimImpl destroys any previous instance before
    /// storing a new one, so repeated shows never stack animations.
    /// </summary>
    static MonoBehaviourEx s_anim = null;
    /// <summary>
    /// Created only while null and withScreenShot is requested, so repeated shows reuse the same
    /// capture instead of taking a new one.
    /// </summary>
    static Sprite s_screenShot = null;        
    /// <summary>
    /// Filled only by CreateComposition1, together with s_titleShadow, which it positions just
    /// behind this text as a drop shadow.
    /// </summary>
    static TextMesh s_title;
    static TextMesh s_titleShadow;
    static Action cfg;
    static Action<Timer> cfh;

    /// <summary>
    /// HideLoadingAnim waits this plus 0.1 seconds before destroying the screenshot: 0.5 + 0.1 =
    /// 0.6 s with the default value.
    /// </summary>
    static float s_fadeOutDuration = 0.5f;
    public static float fadeOutDuration { get { return s_fadeOutDuration;} }    
    
	/// <summary>
	/// One-shot placement for the next show. A zero value means "use UI.middle", and
	/// ShowLoadingAnim resets it to zero after every call.
	/// </summary>
	static Vector2 s_animationPos = Vector2.zero;
	/// <summary>
	/// Set this before ShowLoadingAnim to move the animation. For example, setting (100, 200)
	/// places it at (100, 200, -8000), and the following show falls back to UI.middle unless it is
	/// set again.
	/// </summary>
	public static Vector2 animationPos { get { return s_animationPos; } set { s_animationPos = value;}}

    public static void ShowLoadingAnim()
    {
        // Default path: no screenshot, clock animation shown.
        ShowLoadingAnim(false, true);
    }

    public static void ShowLoadingAnim(bool withScreenShot, bool showCustomAnimation)
    {
        // The screenshot is captured only once; a second call while one exists skips the capture
        // even with withScreenShot true.
        if (s_screenShot == null && withScreenShot)
        {     
            // RGB565 has no alpha channel, so the capture is an opaque backdrop.
            RenderTextureFormat screenShotFormat = RenderTextureFormat.RGB565;
            Vector2 screenShotSize = new Vector2(UI.viewSize.x, UI.viewSize.y);
            // Centred horizontally on the screen width and vertically on the view height, at z
            // -2500. That is less negative than the animation's -8000, so the animation layers in
            // front of the screenshot.
            Vector3 initialScreenShotPos = new Vector3(App.ScreenWidth / 2, screenShotSize.y / 2, -2500f);

            // The pivot is half the size, so the sprite's position refers to its centre, which
            // matches the centred placement above.
            s_screenShot = Sprite.Create("screen_shot", null, null, screenShotSize / 2, screenShotSize);

            s_screenShot.texture = ScreenShot.Make(App.instance.camera, UI.viewSize.x, UI.viewSize.y, screenShotFormat, "Default");

            s_screenShot.transform.position = initialScreenShotPos;

            // Only when the graphics device version string starts with "direct" is sampling
            // shifted by half a texel. For example, a view 1024 wide gives a U offset of 0.5/1024
            // ≈ 0.00049.
            if(SystemInfo.graphicsDeviceVersion.ToLower().StartsWith("direct"))
            {                
                s_screenShot.material.SetTextureOffset ("_MainTex", new Vector2(0.5f/UI.viewSize.x, 0.5f/UI.viewSize.y));
            }
        }
        
        if(showCustomAnimation)
        {
            ShowLoadingAnimImpl();
        }

        // Runs after the custom animation has consumed the position, so a custom position applies
        // to this show only.
        s_animationPos = Vector2.zero;
        
    }

    /// <summary>
    /// Can be called with neither piece visible; each branch checks its own object first.
    /// </summary>
    public static void HideLoadingAnim()
    {
        if (s_screenShot != null)
        {
            FadeOut();

            // Destruction is deferred by a timer rather than done immediately, so the fade started
            // just above has time to play. The callback checks for null again because the field
            // may have changed before the timer fires.
            App.instance.AddTimer(s_fadeOutDuration + 0.1f, delegate(Timer t)
            {
                if(s_screenShot != null)
                {
                    DestroyImmediate(s_screenShot.gameObject);
                }
            });            
        }        
        
        // Runs regardless of whether a screenshot exists.
        HideLoadingAnimImpl();
    }

    /// <summary>
    /// Precondition: s_screenShot is not null. Its only caller checks this first.
    /// </summary>
    static void FadeOut()
    {
        s_screenShot.FadeOut();
    }
    
    #region custom implementation
    static void ShowLoadingAnimImpl()    
    {                   
        // A zero position is the "not set" marker. As a consequence, the literal origin (0, 0) can
        // never be requested and is replaced by UI.middle.
        if(s_animationPos == Vector2.zero)
        {
            s_animationPos = UI.middle;
        }

        // Destroy is deferred by Unity to the end of the frame, so the old and new animations can
        // coexist briefly in the current frame.
        if (s_anim != null)
            GameObject.Destroy(s_anim.gameObject);            

        s_anim = CreateLoadingAnimation();

        // z -8000 keeps the animation in front of the screenshot at z -2500.
        s_anim.transform.position = new Vector3(animationPos.x, animationPos.y, -8000.0f); 
                
    }

    static GameElement CreateLoadingAnimation()
    {
        // The sequence is 316 × 214, so the hotspot below becomes its centre (158, 107), the same
        // point where every child sprite is placed.
        CompositionSequence cs = CreateCompositionwatch();
        cs.hotSpot = new Vector2(cs.width / 2, cs.height / 2);
        cs.CorrectChildPosForHotSpot();
        // With manualUpdate off, the sequence advances on its own after being returned.
        cs.manualUpdate = false;

        return cs;
    }

    static CompositionSequence CreateCompositionwatch()
    {
        CompositionSequence psd_element = CreateCompositionSequence();
        psd_element.name = "clock_anim";
        // One 3.8 s cycle, split into two 1.9 s halves played by the two watch sprites.
        var psd_element_duration = 3.8f;
        psd_element.duration = psd_element_duration;
        psd_element.width = 316;
        psd_element.height = 214;
        psd_element.cyclic = true;
        CompositionElement sprite = null;
        Animator controller = null;
        // Each child gets the current z, then the counter drops by one plus the number of elements
        // that child's GetObjects(true) reports. Nested children therefore get their own depth
        // range. If a sprite reports 0, the z values run -1, -2, -3.
        float depth_delta = -1f;
        var parentsInfo = new Dictionary<string, string>();
        // fog_3 
        sprite = CreateCompositionItem("loading/textures/fog", "fog_3", parentsInfo, new Vector2(316f, 214f));
        sprite.name = "fog_3";
        sprite.transform.parent = psd_element.transform;
        sprite.z = depth_delta;
        depth_delta -= sprite.GetObjects<CompositionElement>(true).Count + 1;
        sprite.hotSpot = new Vector2(158f, 107f);
        sprite.Resize();
        sprite.pos = new Vector2(158f, 107f);
        controller = sprite.gameObject.GetComponent<Animator>();
        // The fog spans the whole 3.8 s cycle, behind both watch layers.
        controller.SetLifeTime(0f, 3.8f);
        controller.Play();

        // watch_2_19_37 
        sprite = CreateCompositionItem("loading/textures/watch_2_[19-37]", "watch_2_19_37_2", parentsInfo, new Vector2(181f, 171f));
        sprite.name = "watch_2_19_37_2";
        sprite.transform.parent = psd_element.transform;
        sprite.z = depth_delta;
        depth_delta -= sprite.GetObjects<CompositionElement>(true).Count + 1;
        // The texture range [19-37] holds 19 frames. At 10 FPS, 19 frames take 1.9 s, exactly the
        // lifetime window set below.
        sprite.framesCount = 19;
        sprite.autoPlayType = ChangeType.StartToEndCycled;
        sprite.FPS = 10;
        // The grid is derived from the texture size and the 181 × 171 frame size. For example, a
        // 905 × 684 texture would give 5 columns and 4 rows.
        sprite.colsCount = (int)(sprite.texture.width / 181);
        sprite.rowsCount = (int)(sprite.texture.height / 171);
        sprite.FitToFrame();
        sprite.hotSpot = new Vector2(90.5f, 85.5f);
        sprite.Resize();
        sprite.pos = new Vector2(158f, 107f);
        controller = sprite.gameObject.GetComponent<Animator>();
        // The second half of the cycle, 1.9 to 3.8 s, so this watch takes over when the other
        // one's window ends.
        controller.SetLifeTime(1.9f, 3.8f);
        controller.Play();

        // watch_1_00_18 
        sprite = CreateCompositionItem("loading/textures/watch_1_[00-18]", "watch_1_00_18_1", parentsInfo, new Vector2(181f, 171f));
        sprite.name = "watch_1_00_18_1";
        sprite.transform.parent = psd_element.transform;
        sprite.z = depth_delta;
        depth_delta -= sprite.GetObjects<CompositionElement>(true).Count + 1;
        sprite.framesCount = 19;
        sprite.autoPlayType = ChangeType.StartToEndCycled;
        sprite.FPS = 10;
        sprite.colsCount = (int)(sprite.texture.width / 181);
        sprite.rowsCount = (int)(sprite.texture.height / 171);
        sprite.FitToFrame();
        sprite.hotSpot = new Vector2(90.5f, 85.5f);
        sprite.Resize();       
        sprite.pos = new Vector2(158f, 107f);
        controller = sprite.gameObject.GetComponent<Animator>();
        // The first half of the cycle, 0 to 1.9 s, matching the 19 frames at 10 FPS.
        controller.SetLifeTime(0f, 1.9f);
        controller.Play();
        // Runs after every child has been named and parented. parentsInfo is empty here, so no
        // links are added.
        ResolveParentInfo(parentsInfo, psd_element);
        psd_element.Play();
        return psd_element;       
    }
    
    static void HideLoadingAnimImpl()
    {
        // When no animation exists, nothing happens. Otherwise the sequence fades it over
        // ANIM_FADEOUT_TIME and only then destroys the object, so the destroy cannot cut the fade
        // short.
        if (s_anim != null)
            s_anim.RunAction(
                    Actions.Sequence.Create(
                         Actions.FadeOut.Create(ANIM_FADEOUT_TIME),
                         Actions.CallFunc.Create(
                            delegate ()
                            {
                                GameObject.Destroy(s_anim.gameObject);                                
                            }
                         )
                    )
            );       
    }

    /// <summary>
    /// Runs the fade action on the root and, recursively, on every descendant that carries a
    /// MonoBehaviourEx, depth first. Children without that component are skipped, and so are their
    /// own subtrees.
    /// </summary>
    static void FadeOutAnim(MonoBehaviourEx root)
    {
        root.RunAction(
                        Actions.FadeOut.Create(ANIM_FADEOUT_TIME)                         
        );
        for (int i = 0; i < root.transform.childCount; ++i)
        {
            MonoBehaviourEx childBehaviourEx = root.transform.GetChild(i).GetComponent<MonoBehaviourEx>();
            if(childBehaviourEx != null)
            {
                FadeOutAnim(childBehaviourEx);
            }
        }
    }

    /// <summary>
    /// Wraps any sequence builder. It names the result "signs", centres its hotspot, places it at
    /// the screen centre and sets z -3700, between the screenshot (-2500) and the clock animation
    /// (-8000).
    /// </summary>
    static CompositionSequence CreateFinalAnim(Func<CompositionSequence> createAnim)
    {
        CompositionSequence cs = createAnim();
       
        cs.name = "signs";
        cs.hotSpot = new Vector2(cs.width / 2, cs.height / 2);
        cs.pos = new Vector2(App.ScreenWidth / 2, App.ScreenHeight / 2);

        // The hotspot is subtracted from child positions after pos is set. The sequence's own
        // position stays at the screen centre, and its children shift so the hotspot lands there.
        CorrectPosForHotSpot(cs);

        cs.z = -3700;
        cs.manualUpdate = false;

        return cs;
    }

    /// <summary>
    /// For each direct child, subtracts this element's hotspot from the child's pos and applies the
    /// same subtraction to each key value in the child's position trace. It then recurses with the
    /// child's own hotspot. For example, a child at (158, 107) under hotspot (158, 107) moves to
    /// (0, 0). Every child must carry an Animator, since the controller is used without a null
    /// check.
    /// </summary>
    static void CorrectPosForHotSpot(CompositionElement cs)
    {
        Vector2 hotSpot = cs.hotSpot;
        Vector2 scale = cs.scale;
        scale.x = Mathf.Abs(scale.x);
        scale.y = Mathf.Abs(scale.y);
        List<CompositionElement> psdList = cs.GetObjects<CompositionElement>(false);
        foreach (CompositionElement psd in psdList)
        {
            psd.pos -= hotSpot;

            Animator controller = psd.GetComponent<Animator>();
            AnimTraceVector2 track = controller.m_positionTrace;

            for (int i = 0; i < track.keysCount; ++i)
            {
                AnimKeyVector2 key = track.GetKey(i);
                key.value -= hotSpot;
            }
            CorrectPosForHotSpot(psd);
        }
    }

    /// <summary>
    /// Single creation point for sequences, shared by every builder in this class.
    /// </summary>
    static CompositionSequence CreateCompositionSequence()
    {
        CompositionSequence cs = CompositionSequence.Create();
        return cs;
    }

    /// <summary>
    /// Builds the element only from the texture path and size; callers set the name and parent
    /// themselves afterwards.
    /// </summary>
    static CompositionElement CreateCompositionItem(string textureFileName, string name, Dictionary<string, string> parentsInfo, Vector2 size)
    {
        CompositionElement cs = CompositionElement.Create(textureFileName, size);
        return cs;
    }

    /// <summary>
    /// The dictionary pairs element names, as in "4g_2" → "4_1", so the names assigned to the
    /// children must already match its entries when this runs.
    /// </summary>
    static void ResolveParentInfo(Dictionary<string, string> parentsInfo, CompositionSequence mainSequence)
    {
        mainSequence.ResolveParentInfo(parentsInfo);
    }

    //composition_1( loading_0001 )
    static CompositionSequence CreateComposition1()
    {
        // A 330 × 299 sequence looping every 5 s: the background composition with a scale pulse,
        // plus a localized title and its shadow.
        CompositionSequence psd_element = CreateCompositionSequence();
        var psd_element_duration = 5f;
        psd_element.duration = psd_element_duration;
        psd_element.width = 330.0f;
        psd_element.height = 299.0f;
        psd_element.cyclic = true;
        CompositionElement sprite = null;
        Animator controller = null;
        float depth_delta = -1F;
        Dictionary<string, string> parentsInfo = new Dictionary<string, string>();
        // animation_bg_3 
        sprite = CreateCompositionanimation_bg();
        sprite.name = "animation_bg_3";
        sprite.transform.parent = psd_element.transform;
        sprite.z = depth_delta;
        depth_delta -= sprite.GetObjects<CompositionElement>(true).Count + 1;
        sprite.hotSpot = new Vector2(165.0f, 149.5f);
        sprite.pos = new Vector2(165.0f, 149.5f);
        controller = sprite.gameObject.GetComponent<Animator>();
        controller.SetLifeTime(0, 5f);
		controller.Play();
        // The scale dips to (0.877, 0.95) at 2.5 s and returns to (1, 1) at 4.967 s. This gives a
        // squash-and-return within each 5 s loop, ending where it started so the cycle has no
        // jump.
        controller.SetKey(Animator.Trace.Scale, 0f, new Vector2(1f, 1f));
        controller.SetKey(Animator.Trace.Scale, 2.5f, new Vector2(0.877f, 0.95f));
        controller.SetKey(Animator.Trace.Scale, 4.967f, new Vector2(1f, 1f));
        controller.Play();
        ResolveParentInfo(parentsInfo, psd_element);
        
        psd_element.Play();


        // create title text element
        var titleGO = new GameObject("title");
        s_title              = titleGO.AddComponent<TextMesh>();
        titleGO.transform.parent = psd_element.transform;
        // z -900 against the shadow's -899 puts the title one unit further forward, drawn over its
        // shadow.
        titleGO.transform.localPosition = new Vector3(0f, 0f, -900);
        // The text starts empty and is filled only after both text meshes exist. That is why the
        // shadow copies an empty string first and then receives the same localized string.
        s_title.text        = string.Empty;
        s_title.font        = (Font) Resources.Load("gui/font/mvboli_40");
        s_title.anchor      = TextAnchor.MiddleCenter;
        s_title.characterSize = 20;
        s_title.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
        s_title.transform.localRotation = Quaternion.identity;
        var titleRenderer   = titleGO.AddComponent<MeshRenderer>();
        titleRenderer.castShadows       = false;
        titleRenderer.receiveShadows    = false;
        // Each text gets its own material copy, so recolouring it does not change the font's
        // shared material.
        titleRenderer.sharedMaterial    = new Material(s_title.font.material);
        titleRenderer.sharedMaterial.shader  = Shader.Find("GUI/Text Shader");
        titleRenderer.sharedMaterial.color   = ( new Color(1f, 254f / 255f, 135f/255f, 1.0f));
        titleRenderer.enabled = true;


        // create title text shadow element
        var titleShadowGO = new GameObject("titleShadow");
        s_titleShadow           = titleShadowGO.AddComponent<TextMesh>();
        titleShadowGO.transform.parent = psd_element.transform;
        // The offset of (3, -3) drops the shadow down and to the right of the title.
        titleShadowGO.transform.localPosition = new Vector3(3f, -3f, -899);
        s_titleShadow.text      = s_title.text;
        s_titleShadow.font      = (Font) Resources.Load("gui/font/mvboli_40");
        s_titleShadow.anchor    = TextAnchor.MiddleCenter;
        s_titleShadow.characterSize = 20;
        s_titleShadow.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
        s_titleShadow.transform.localRotation = Quaternion.identity;
        var titleShadowRenderer = titleShadowGO.AddComponent<MeshRenderer>();
        titleShadowRenderer.castShadows    = false;
        titleShadowRenderer.receiveShadows = false;
        titleShadowRenderer.sharedMaterial = new Material(s_titleShadow.font.material);
        titleShadowRenderer.sharedMaterial.shader = Shader.Find("GUI/Text Shader");
        titleShadowRenderer.sharedMaterial.color  = (new Color(0f, 0f, 0f, 1.0f));
        titleShadowRenderer.enabled = true;
        // Both meshes receive the same localized string, so the shadow text matches the title
        // text.
        s_title.text        = Localization.GetString("loading", "common");
        s_titleShadow.text  = Localization.GetString("loading", "common");

        
        return psd_element;
    }
    

    // animation_bg_3( loading_0001 )
    static CompositionSequence CreateCompositionanimation_bg()
    {
        // Two pairs of cross-fading layers over 5 s. In each pair, one layer rotates away by 22°
        // while fading out, and its twin rotates from the opposite 22° back to 0° while fading in.
        // At the loop point the incoming layer matches the outgoing one's start, so the cycle
        // looks continuous.
        CompositionSequence psd_element = CreateCompositionSequence();
        var psd_element_duration = 5f;
        psd_element.duration = psd_element_duration;
        psd_element.width = 330.0f;
        psd_element.height = 299.0f;
        psd_element.cyclic = true;
        CompositionElement sprite = null;
        Animator controller = null;
        float depth_delta = -1F;
        var parentsInfo = new Dictionary<string, string>();
        // bg_4 
        sprite = CreateCompositionItem("loading/textures/bg", "bg_4", parentsInfo, new Vector2(330f, 299f));
        sprite.name = "bg_4";
        sprite.transform.parent = psd_element.transform;
        sprite.z = depth_delta;
        depth_delta -= sprite.GetObjects<CompositionElement>(true).Count + 1;
        sprite.hotSpot = new Vector2(165f, 149.5f);
        sprite.Resize();
        sprite.pos = new Vector2(165f, 149.5f);
        controller = sprite.gameObject.GetComponent<Animator>();
        controller.SetLifeTime(0, 5f);
        // Rotates 0° → -22° while fading from opaque to transparent by 4.967 s.
        controller.SetKey(Animator.Trace.Rotation, 0f, 0f);
        controller.SetKey(Animator.Trace.Rotation, 4.967f, -22f);
        controller.SetKey(Animator.Trace.Opacity, 0f, 1.0f);
        controller.SetKey(Animator.Trace.Opacity, 4.967f, 0.0f);
        controller.Play();

        // bg_3 
        sprite = CreateCompositionItem("loading/textures/bg", "bg_3", parentsInfo, new Vector2(330f, 299f));
        sprite.name = "bg_3";
        sprite.transform.parent = psd_element.transform;
        sprite.z = depth_delta;
        depth_delta -= sprite.GetObjects<CompositionElement>(true).Count + 1;
        sprite.hotSpot = new Vector2(165f, 149.5f);
        sprite.Resize();
        sprite.pos = new Vector2(165f, 149.5f);
        // Angle and opacity are preset to this layer's 0 s key values (22° and 0), so it does not
        // flash upright and opaque before the animator applies its first key.
        sprite.angle = 22f;
        sprite.opacity = 0.0f;
        controller = sprite.gameObject.GetComponent<Animator>();
        controller.SetLifeTime(0, 5f);
        // Mirrors bg_4: rotates 22° → 0° while fading in, so it ends at bg_4's starting state.
        controller.SetKey(Animator.Trace.Rotation, 0f, 22f);
        controller.SetKey(Animator.Trace.Rotation, 4.967f, 0f);
        controller.SetKey(Animator.Trace.Opacity, 0f, 0.0f);
        controller.SetKey(Animator.Trace.Opacity, 4.967f, 1.0f);
        controller.Play();

        // abstract_2 
        sprite = CreateCompositionItem("loading/textures/abstract", "abstract_2", parentsInfo, new Vector2(330f, 299f));
        sprite.name = "abstract_2";
        sprite.transform.parent = psd_element.transform;
        sprite.z = depth_delta;
        depth_delta -= sprite.GetObjects<CompositionElement>(true).Count + 1;
        sprite.hotSpot = new Vector2(165f, 149.5f);
        sprite.Resize();
        sprite.pos = new Vector2(165f, 149.5f);
        controller = sprite.gameObject.GetComponent<Animator>();
        controller.SetLifeTime(0, 5f);
        controller.SetKey(Animator.Trace.Rotation, 0f, 0f);
        // Rotates opposite to bg_4, 0° → 22°, while fading out.
        controller.SetKey(Animator.Trace.Rotation, 4.967f, 22f);
        controller.SetKey(Animator.Trace.Opacity, 0f, 1.0f);
        controller.SetKey(Animator.Trace.Opacity, 4.967f, 0.0f);
        controller.Play();

        // abstract_1 
        sprite = CreateCompositionItem("loading/textures/abstract", "abstract_1", parentsInfo, new Vector2(330f, 299f));
        sprite.name = "abstract_1";
        sprite.transform.parent = psd_element.transform;
        sprite.z = depth_delta;
        depth_delta -= sprite.GetObjects<CompositionElement>(true).Count + 1;
        sprite.hotSpot = new Vector2(165f, 149.5f);
        sprite.Resize();
        sprite.pos = new Vector2(165f, 149.5f);
        // Preset to the 0 s keys, -22° and transparent, mirroring abstract_2.
        sprite.angle = -22f;
        sprite.opacity = 0.0f;
        controller = sprite.gameObject.GetComponent<Animator>();
        controller.SetLifeTime(0, 5f);
        // Rotates -22° → 0° while fading in, ending at abstract_2's starting state.
        controller.SetKey(Animator.Trace.Rotation, 0f, -22f);
        controller.SetKey(Animator.Trace.Rotation, 4.967f, 0f);
        controller.SetKey(Animator.Trace.Opacity, 0f, 0.0f);
        controller.SetKey(Animator.Trace.Opacity, 4.967f, 1.0f);
        controller.Play();
        ResolveParentInfo(parentsInfo, psd_element);
        psd_element.Play();
        return psd_element;
    }
    // composition_4( loading_0004 )
    static CompositionSequence CreateComposition4()
    {
        // Background composition plus a digit pair: a "g" overlay whose opacity dips to 0 at 2.5 s
        // and returns by 4.967 s, and the main digit sprite with the same scale pulse as
        // CreateComposition1.
        CompositionSequence psd_element = CreateCompositionSequence();
        var psd_element_duration = 5f;
        psd_element.duration = psd_element_duration;
        psd_element.width = 330.0f;
        psd_element.height = 299.0f;
        psd_element.cyclic = true;
        CompositionElement sprite = null;
        Animator controller = null;
        float depth_delta = -1F;
        Dictionary<string, string> parentsInfo = new Dictionary<string, string>();
        // Links the overlay's name to the main sprite's name; the pair is handed to
        // ResolveParentInfo once both are created and named.
        parentsInfo.Add("4g_2", "4_1");
        // animation_bg_3 
        sprite = CreateCompositionanimation_bg();
        sprite.name = "animation_bg_3";
        sprite.transform.parent = psd_element.transform;
        sprite.z = depth_delta;
        depth_delta -= sprite.GetObjects<CompositionElement>(true).Count + 1;
        sprite.hotSpot = new Vector2(165.0f, 149.5f);
        // The background keeps its centre placement; this element gets no keys of its own, since
        // its animation comes from the nested background composition.
        sprite.pos = new Vector2(165.0f, 149.5f);
        controller = sprite.gameObject.GetComponent<Animator>();
        controller.SetLifeTime(0, 5f);
        controller.Play();
        // 4g_2 
        sprite = CreateCompositionItem("loading/textures/4g", "4g_2", parentsInfo, new Vector2(203f, 141f));
        sprite.name = "4g_2";
        sprite.transform.parent = psd_element.transform;
        sprite.z = depth_delta;
        depth_delta -= sprite.GetObjects<CompositionElement>(true).Count + 1;
        sprite.hotSpot = new Vector2(101.5f, 70.5f);
        sprite.Resize();
        sprite.pos = new Vector2(101.125f, 228.5f);
        controller = sprite.gameObject.GetComponent<Animator>();
        controller.SetLifeTime(0, 5f);
        // Opacity 1 → 0 at 2.5 s, back to 1 by 4.967 s, so the overlay is fully visible at each
        // loop boundary.
        controller.SetKey(Animator.Trace.Opacity, 0f, 1.0f);
        controller.SetKey(Animator.Trace.Opacity, 2.5f, 0.0f);
        controller.SetKey(Animator.Trace.Opacity, 4.967f, 1.0f);
        controller.Play();
        // 4_1 
        sprite = CreateCompositionItem("loading/textures/4", "4_1", parentsInfo, new Vector2(203f, 141f));
        sprite.name = "4_1";
        sprite.transform.parent = psd_element.transform;
        sprite.z = depth_delta;
        depth_delta -= sprite.GetObjects<CompositionElement>(true).Count + 1;
        sprite.hotSpot = new Vector2(101.5f, 70.5f);
        sprite.Resize();
        sprite.pos = new Vector2(167f, 145.5f);
        controller = sprite.gameObject.GetComponent<Animator>();
        controller.SetLifeTime(0, 5f);
        // Scale dips to (0.877, 0.95) at mid-loop, the moment the overlay above is fully
        // transparent.
        controller.SetKey(Animator.Trace.Scale, 0f, new Vector2(1f, 1f));
        controller.SetKey(Animator.Trace.Scale, 2.5f, new Vector2(0.877f, 0.95f));
        controller.SetKey(Animator.Trace.Scale, 4.967f, new Vector2(1f, 1f));
        controller.Play();

        ResolveParentInfo(parentsInfo, psd_element);
        psd_element.Play();
        return psd_element;
    }
    // composition_3( loading_0003 )
    static CompositionSequence CreateComposition3()
    {
        // Same structure as CreateComposition4, with the 143 × 153 sprites of the "3" pair and
        // their own positions.
        CompositionSequence psd_element = CreateCompositionSequence();
        var psd_element_duration = 5f;
        psd_element.duration = psd_element_duration;
        psd_element.width = 330.0f;
        psd_element.height = 299.0f;
        psd_element.cyclic = true;
        CompositionElement sprite = null;
        Animator controller = null;
        float depth_delta = -1f;
        Dictionary<string, string> parentsInfo = new Dictionary<string, string>();
        // Overlay-to-main name pair for the "3" sprites, resolved after both are created.
        parentsInfo.Add("3g_2", "3_1");
        // animation_bg_3 
        sprite = CreateCompositionanimation_bg();
        sprite.name = "animation_bg_3";
        sprite.transform.parent = psd_element.transform;
        sprite.z = depth_delta;
        depth_delta -= sprite.GetObjects<CompositionElement>(true).Count + 1;
        sprite.hotSpot = new Vector2(165f, 149.5f);
        sprite.pos = new Vector2(165f, 149.5f);
        controller = sprite.gameObject.GetComponent<Animator>();
        controller.SetLifeTime(0, 5f);
        controller.Play();
        // 3g_2 
        sprite = CreateCompositionItem("loading/textures/3g", "3g_2", parentsInfo, new Vector2(143f, 153f));
        sprite.name = "3g_2";
        sprite.transform.parent = psd_element.transform;
        sprite.z = depth_delta;
        depth_delta -= sprite.GetObjects<CompositionElement>(true).Count + 1;
        sprite.hotSpot = new Vector2(71.5f, 76.5f);
        sprite.Resize();
        sprite.pos = new Vector2(71.125f, 223f);

        controller = sprite.gameObject.GetComponent<Animator>();
        controller.SetLifeTime(0, 5f);
        // The overlay fades out by 2.5 s and back in by 4.967 s, in step with the main sprite's
        // scale dip.
        controller.SetKey(Animator.Trace.Opacity, 0f, 1.0f);
        controller.SetKey(Animator.Trace.Opacity, 2.5f, 0.0f);
        controller.SetKey(Animator.Trace.Opacity, 4.967f, 1.0f);
        controller.Play();
        // 3_1 
        sprite = CreateCompositionItem("loading/textures/3", "3_1", parentsInfo, new Vector2(143f, 153f));
        sprite.name = "3_1";
        sprite.transform.parent = psd_element.transform;
        sprite.z = depth_delta;
        depth_delta -= sprite.GetObjects<CompositionElement>(true).Count + 1;
        sprite.hotSpot = new Vector2(71.5f, 76.5f);
        sprite.Resize();
        sprite.pos = new Vector2(160f, 149.5f);

        controller = sprite.gameObject.GetComponent<Animator>();
        controller.SetLifeTime(0, 5f);
        // The same squash-and-return scale curve used by the other digit compositions.
        controller.SetKey(Animator.Trace.Scale, 0f, new Vector2(1f, 1f));
        controller.SetKey(Animator.Trace.Scale, 2.5f, new Vector2(0.877f, 0.95f));
        controller.SetKey(Animator.Trace.Scale, 4.967f, new Vector2(1f, 1f));
        controller.Play();

        ResolveParentInfo(parentsInfo, psd_element);
        psd_element.Play();
        return psd_element;
    }
    // composition_2( loading_0002 )
    static CompositionSequence CreateComposition2()
    {
        // Same structure as CreateComposition4, with the 134 × 143 sprites of the "2" pair.
        CompositionSequence psd_element = CreateCompositionSequence();
        var psd_element_duration = 5f;
        psd_element.duration = psd_element_duration;
        psd_element.width = 330.0f;
        psd_element.height = 299.0f;
        psd_element.cyclic = true;
        CompositionElement sprite = null;
        Animator controller = null;
        float depth_delta = -1F;
        Dictionary<string, string> parentsInfo = new Dictionary<string, string>();
        // Overlay-to-main name pair for the "2" sprites, resolved after both are created.
        parentsInfo.Add("2g_2", "2_1");
        // animation_bg_3 
        sprite = CreateCompositionanimation_bg();
        sprite.name = "animation_bg_3";
        sprite.transform.parent = psd_element.transform;
        sprite.z = depth_delta;
        depth_delta -= sprite.GetObjects<CompositionElement>(true).Count + 1;
        sprite.hotSpot = new Vector2(165f, 149.5f);
        sprite.pos = new Vector2(165f, 149.5f);

        controller = sprite.gameObject.GetComponent<Animator>();
        controller.SetLifeTime(0, 5f);
        controller.Play();
        // 2g_2 
        sprite = CreateCompositionItem("loading/textures/2g", "2g_2", parentsInfo, new Vector2(134f, 143f));
        sprite.name = "2g_2";
        sprite.transform.parent = psd_element.transform;
        sprite.z = depth_delta;
        depth_delta -= sprite.GetObjects<CompositionElement>(true).Count + 1;
        sprite.hotSpot = new Vector2(67f, 71.5f);
        sprite.Resize();
        sprite.pos = new Vector2(67.125f, 227.5f);
        controller = sprite.gameObject.GetComponent<Animator>();
        controller.SetLifeTime(0, 5f);
        // The overlay fades out by 2.5 s and back in by 4.967 s, in step with the main sprite's
        // scale dip.
        controller.SetKey(Animator.Trace.Opacity, 0f, 1.0f);
        controller.SetKey(Animator.Trace.Opacity, 2.5f, 0.0f);
        controller.SetKey(Animator.Trace.Opacity, 4.967f, 1.0f);
        controller.Play();
        // 2_1 
        sprite = CreateCompositionItem("loading/textures/2", "2_1", parentsInfo, new Vector2(134, 143));
        sprite.name = "2_1";
        sprite.transform.parent = psd_element.transform;
        sprite.z = depth_delta;
        depth_delta -= sprite.GetObjects<CompositionElement>(true).Count + 1;
        sprite.hotSpot = new Vector2(67f, 71.5f);
        sprite.Resize();
        sprite.pos = new Vector2(160f, 149.5f);
        controller = sprite.gameObject.GetComponent<Animator>();
        controller.SetLifeTime(0, 5f);
        // The same squash-and-return scale curve used by the other digit compositions.
        controller.SetKey(Animator.Trace.Scale, 0f, new Vector2(1f, 1f));
        controller.SetKey(Animator.Trace.Scale, 2.5f, new Vector2(0.877f, 0.95f));
        controller.SetKey(Animator.Trace.Scale, 4.967f, new Vector2(1f, 1f));
        controller.Play();

        ResolveParentInfo(parentsInfo, psd_element);
        psd_element.Play();
        return psd_element;
    }


    #endregion
}
