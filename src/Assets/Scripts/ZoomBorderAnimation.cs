/*
 * Builds a looping six-second animated border around a zoom view and picks one of five layouts
 * from the class of the ZoomScene component on the same GameObject. Start reads that component
 * once into m_zoom, maps its immediate base type to a ZoomType, and calls the matching Show
 * method. The Show method asks an outer builder for a CompositionSequence, parents it under the
 * zoom's transform, centres its hotSpot and places it. Each outer builder stacks a shadow, a frame
 * and a nested idle sequence, and each idle builder adds small textured elements whose Animators
 * cycle their opacity through keyed values. The static helpers create every textured item, and
 * ResolveParentInfo hands the collected parent information to a sequence once all of its children
 * exist.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Does all of its work once, in Start. No field keeps the created sequence after a Show method
/// returns; the sequence lives on only as a child of the zoom's transform.
/// </summary>
class ZoomBorderAnimation : MonoBehaviour
{
    /// <summary>
    /// One value per border layout. GetZoomType produces these values and Start's switch maps each
    /// one to exactly one Show method, so a new value needs a branch in both places.
    /// </summary>
    private enum ZoomType
    {
        Tall, Wide, Big, Quadrate, QuadrateBig
    }

    /// <summary>
    /// Assigned once in Start before the switch runs, and read by every Show method to get the
    /// parent transform. Every Show method is reached only from Start after that assignment.
    /// </summary>
    private ZoomScene m_zoom;

    /// <summary>
    /// Empty; all setup waits for Start, where the ZoomScene lookup happens.
    /// </summary>
    public ZoomBorderAnimation()
    {
    }

    /// <summary>
    /// Unity calls Start once per component before its first frame update, so each instance builds
    /// one border. A ZoomScene must sit on the same GameObject: GetZoomType calls GetType on the
    /// looked-up component, which throws when GetComponent returned null.
    /// </summary>
    void Start()
    {
		m_zoom = gameObject.GetComponent<ZoomScene>();
		// The switch covers all five ZoomType values, so every result of GetZoomType starts
		// exactly one Show method. No default branch is reachable.
		switch (GetZoomType(m_zoom))
		{
			case ZoomType.QuadrateBig:
				ShowQuadrateBigWindowAnimation();
				break;
			case ZoomType.Quadrate:
				ShowQuadrateWindowAnimation();
				break;
			case ZoomType.Tall:
				ShowTallWindowAnimation();
				break;
			case ZoomType.Wide:
				ShowWideWindowAnimation();
				break;
			case ZoomType.Big:
				ShowBigWindowAnimation();
				break;
		}
    }

    /// <summary>
    /// Compares the runtime class's immediate base type, not the class itself and not deeper
    /// ancestors. A class declared directly on ZoomSceneTall yields Tall. A class whose immediate
    /// base is none of the four tested types falls through to Quadrate. The tests are mutually
    /// exclusive because BaseType is a single type, so their order never changes the result.
    /// </summary>
    private ZoomType GetZoomType(ZoomScene zoom)
    {
		if (zoom.GetType().BaseType == typeof(ZoomSceneWide))
		{
			return ZoomType.Wide;
		}
		else if (zoom.GetType().BaseType == typeof(ZoomSceneBig))
		{
			return ZoomType.Big;
		}
		else if (zoom.GetType().BaseType == typeof(ZoomSceneTall))
		{
			return ZoomType.Tall;
		}
		else if (zoom.GetType().BaseType == typeof(ZoomSceneQuadrateBig))
		{
			return ZoomType.QuadrateBig;
		}
		else
		{
			// The fallback for every other immediate base type. Quadrate has no type test of its
			// own, so this branch is the only way to reach it.
			return ZoomType.Quadrate;
		}
    }

	/// <summary>
	/// Chooses the object kind by searching parentsInfo's values, not its keys. If any value equals
	/// name, the item is a CompositionSequence; otherwise it is a plain CompositionElement.
	/// ContainsValue scans every entry. Each builder passes a freshly created dictionary that
	/// nothing adds to before these calls, so here ContainsValue is false and every item takes the
	/// CreateCompositionElement branch.
	/// </summary>
	public static CompositionElement CreateCompositionItem(string textureFileName, string name, Dictionary<string, string> parentsInfo)
	{
		if (parentsInfo.ContainsValue(name))
			return CreateCompositionSequenceWithSprite(textureFileName);
		else
			return CreateCompositionElement(textureFileName);
	}

	/// <summary>
	/// Looks the texture up in WebPTexturesCache by its path-like key and passes the result on
	/// unchecked. A null result is only logged by the overload, and the element is still returned.
	/// </summary>
	public static CompositionElement CreateCompositionElement(string textureFileName)
	{
		return CreateCompositionElement(textureFileName, WebPTexturesCache.GetTextureEx(textureFileName));
	}

	/// <summary>
	/// Creates a fresh GameObject and attaches an Animator and a CompositionElement to it. The
	/// builders later fetch that Animator with GetComponent&lt;Animator&gt;() to set lifetime and
	/// opacity keys. Both components start with manualUpdate set to true. Within this class the
	/// flag is cleared only on the outer sequence at the end of each Show method.
	/// </summary>
	public static CompositionElement CreateCompositionElement(string textureFileName, Texture texture)
	{
		GameObject myObj = new GameObject();
		Animator animator = myObj.AddComponent<Animator>();
		animator.manualUpdate = true;
		CompositionElement elem = myObj.AddComponent<CompositionElement>();
		elem.manualUpdate = true;
		elem.omitColliderAutoCreation = true;
		elem.ignoreMouse = true;
		// Shader.Find returns null when no shader with that name is available in the build, and
		// Init receives whatever it returns. The texture is passed even when it is null; the check
		// that follows only logs.
		elem.Init(Shader.Find("evnodor/Sprites/Normal"), texture);

		// A missing texture does not stop creation. Two warnings are logged, the fixed message
		// first and the cache key second, and the element is returned with its null texture. The
		// caller then names, parents and animates it like any other item.
		if (texture == null)
		{
			Debug.LogWarning("texture not found");
			Debug.LogWarning(textureFileName);
		}

		return elem;
	}

	/// <summary>
	/// Mirrors CreateCompositionElement but adds a CompositionSequence, the type this class uses as
	/// a parent for other items. It has no overload that takes a ready Texture and always loads
	/// through WebPTexturesCache. Because CreateCompositionItem returns this as a
	/// CompositionElement, CompositionSequence must convert implicitly to CompositionElement.
	/// </summary>
	public static CompositionSequence CreateCompositionSequenceWithSprite(string textureFileName)
	{
		Texture texture = WebPTexturesCache.GetTextureEx(textureFileName);

		GameObject myObj = new GameObject ();
		Animator animator = myObj.AddComponent<Animator>();
		animator.manualUpdate = true;
		CompositionSequence sq = myObj.AddComponent<CompositionSequence>();
		sq.manualUpdate = true;
		sq.omitColliderAutoCreation = true;
		sq.ignoreMouse = true;
		sq.Init(Shader.Find("evnodor/Sprites/Normal"), texture);

		if (texture == null)
		{
			Debug.LogWarning ("texture not found");
			Debug.LogWarning (textureFileName);
		}

		return sq;
	}

	/// <summary>
	/// A static pass-through to the sequence's own ResolveParentInfo. Every builder calls it after
	/// all of its children are created and parented and before mainSequence.Play(), so each child
	/// already exists when it runs.
	/// </summary>
	public static void ResolveParentInfo(Dictionary<string, string> parentsInfo, CompositionSequence mainSequence)
	{
		mainSequence.ResolveParentInfo(parentsInfo);
	}

    /// <summary>
    /// Builds the big border and attaches it to the zoom. Trace: the outer sequence is 1071 by 802,
    /// so hotSpot becomes (535.5, 401), the same point the shadow and idle children use for their
    /// own hotSpot and pos. pos is then set to (970, 540), and CorrectChildPosForHotSpot follows.
    /// </summary>
    private void ShowBigWindowAnimation()
    {
		CompositionSequence window_animation = CreateCompositionWINDOWS_896_672();
		Transform cr_mgr_transform = window_animation.transform;
		Transform watchPlayer = m_zoom.gameObject.transform;

		// cr_mgr_transform refers to the same Transform as window_animation.transform, so both
		// assignments attach the sequence under the zoom's GameObject. Parenting is done before
		// hotSpot and pos are set.
		window_animation.transform.parent = watchPlayer;
		cr_mgr_transform.parent = watchPlayer;
		window_animation.name = "window_animation";
		// Dividing by 2f keeps the halves fractional for odd sizes: 1071 / 2f is 535.5, while 802
		// / 2f is 401.
		window_animation.hotSpot = new Vector2(window_animation.width / 2f, window_animation.height / 2f);
		window_animation.pos = new Vector2(970f, 540f);
		// Called only after hotSpot and pos hold their final values. Each of the five Show methods
		// keeps this order: hotSpot, then pos, then this call, then z.
		window_animation.CorrectChildPosForHotSpot();
		window_animation.z = -905f;
		// Clears manualUpdate on the outer sequence only. Every element made by
		// CreateCompositionElement, and its Animator, keeps the true value set at creation.
		window_animation.manualUpdate = false;
    }

	/// <summary>
	/// The outer big border is a 1071 by 802, six-second, cyclic sequence with three children added
	/// in the order shadow, frame, idle. z starts at -1. After each child it drops by the count
	/// GetObjects&lt;CompositionElement&gt;(true) reports for that child, plus one. Since the count
	/// cannot be negative, each later child gets a strictly lower z.
	/// </summary>
	public CompositionSequence CreateCompositionWINDOWS_896_672()
	{
		CompositionSequence mainSequence = CompositionSequence.Create();
		float duration = 6f;
		mainSequence.duration = duration;
		mainSequence.width = 1071;
		mainSequence.height = 802;
		// The cyclic six-second duration equals the SetLifeTime(0, 6) given to every child below,
		// so each child's lifetime spans exactly one cycle.
		mainSequence.cyclic = true;

		CompositionElement ppel = null;
		Animator animator = null;
		float z = -1f;
		// This dictionary stays empty for the whole method. CreateCompositionItem only reads it,
		// and ResolveParentInfo later receives it still empty.
		Dictionary<string, string> parentsInfo = new Dictionary<string, string>();

		ppel = CreateCompositionItem( "gui/zoom/big/shadow", "shadow_3", parentsInfo);
		ppel.name = "shadow_3";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		// Trace: the shadow gets z -1. If GetObjects reports 0 for it, the frame gets -2; a count
		// of 1 would give -3 instead.
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		// For the shadow, hotSpot and pos are both (535.5, 401), the exact centre of the 1071 by
		// 802 sequence. Resize runs between the two assignments, as it does for every textured
		// item.
		ppel.hotSpot = new Vector2(535.5f, 401);
		ppel.Resize();
		ppel.pos = new Vector2(535.5f, 401);
		animator = ppel.gameObject.GetComponent<Animator>();
		// SetLifeTime(0, 6) with no SetKey calls, so nothing on the shadow is keyed. The same
		// holds for the frame, while every item in the idle sequence has opacity keys.
		animator.SetLifeTime(0, 6);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/big/frame", "frame_2", parentsInfo);
		ppel.name = "frame_2";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		// The frame keeps its own hotSpot (509, 375) but is given the same pos as the shadow,
		// (535.5, 401). It is the only child here whose hotSpot and pos differ.
		ppel.hotSpot = new Vector2(509, 375);
		ppel.Resize();
		ppel.pos = new Vector2(535.5f, 401);
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		animator.Play();


		// The nested idle sequence returns fully built and already playing. It gets no Resize
		// call, unlike the textured items. Its hotSpot and pos both equal (535.5, 401), the centre
		// of its own 1071 by 802 size.
		ppel = CreateCompositionidle();
		ppel.name = "idle_1";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(535.5f, 401);
		ppel.pos = new Vector2(535.5f, 401);
		// This class adds no Animator to the nested sequence, so this lookup needs one on the
		// GameObject that CompositionSequence.Create returns. A null result would throw at
		// SetLifeTime.
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		animator.Play();

		ResolveParentInfo(parentsInfo, mainSequence);
		// Play is called here, before the Show method parents, names and places the sequence. The
		// sequence is therefore already playing when those settings are applied.
		mainSequence.Play();

		return mainSequence;
	}

	/// <summary>
	/// The idle layer of the big border holds thirty textured items: fifteen frame_light_layer
	/// textures, numbered 16 down to 2, and fifteen copies of one green_point_light texture. Each
	/// item follows the same steps as in the outer builder. What varies per item is texture,
	/// hotSpot, pos, optional scale, starting opacity and key list. Every key list starts at time 0
	/// and ends at 5.967, just inside the six-second lifetime.
	/// </summary>
	public CompositionSequence CreateCompositionidle()
	{
		CompositionSequence mainSequence = CompositionSequence.Create();
		float duration = 6f;
		mainSequence.duration = duration;
		mainSequence.width = 1071;
		mainSequence.height = 802;
		mainSequence.cyclic = true;

		CompositionElement ppel = null;
		Animator animator = null;
		float z = -1f;
		Dictionary<string, string> parentsInfo = new Dictionary<string, string>();

		ppel = CreateCompositionItem( "gui/zoom/big/frame_light_layer_16", "frame_light_layer_16_30", parentsInfo);
		ppel.name = "frame_light_layer_16_30";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(6.5f, 7);
		ppel.Resize();
		ppel.pos = new Vector2(57.25f, 648.75f);
		// The assigned 0.69430363 appears, rounded to 0.694, as the key at time 0 and again at
		// 5.967, so this track ends on the value it starts from.
		ppel.opacity = 0.69430363f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		// The steepest change comes first: 0.694 falls to 0.41 within 0.417 s. The peak of 1
		// arrives at 4.367 s, leaving 1.6 s to return to 0.694.
		animator.SetKey(Animator.Trace.Opacity, 0, 0.694f);
		animator.SetKey(Animator.Trace.Opacity, 0.417f, 0.41f);
		animator.SetKey(Animator.Trace.Opacity, 1.6f, 0.927f);
		animator.SetKey(Animator.Trace.Opacity, 2.9f, 0.508f);
		animator.SetKey(Animator.Trace.Opacity, 4.367f, 1f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 0.694f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/big/frame_light_layer_15", "frame_light_layer_15_29", parentsInfo);
		ppel.name = "frame_light_layer_15_29";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(18, 18);
		ppel.Resize();
		ppel.pos = new Vector2(48.5f, 547);
		ppel.opacity = 0.804991f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		// Five keys. After a dip to 0.523 the track climbs to 1 over 1.957 s, then falls to its
		// low of 0.387 at 4.9 s and recovers to 0.805 in the last 1.067 s.
		animator.SetKey(Animator.Trace.Opacity, 0, 0.805f);
		animator.SetKey(Animator.Trace.Opacity, 0.776f, 0.523f);
		animator.SetKey(Animator.Trace.Opacity, 2.733f, 1f);
		animator.SetKey(Animator.Trace.Opacity, 4.9f, 0.387f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 0.805f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/big/frame_light_layer_14", "frame_light_layer_14_28", parentsInfo);
		ppel.name = "frame_light_layer_14_28";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(11, 11.5f);
		ppel.Resize();
		ppel.pos = new Vector2(53f, 323);
		ppel.opacity = 0.804991f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		// Starts from the same assigned 0.804991 as layer 15 but rises first, to 1 at 0.933 s. It
		// then dips twice, to 0.54 and later to the lower 0.361 at 4.8 s.
		animator.SetKey(Animator.Trace.Opacity, 0, 0.805f);
		animator.SetKey(Animator.Trace.Opacity, 0.933f, 1f);
		animator.SetKey(Animator.Trace.Opacity, 2.259f, 0.54f);
		animator.SetKey(Animator.Trace.Opacity, 3.6f, 0.825f);
		animator.SetKey(Animator.Trace.Opacity, 4.8f, 0.361f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 0.805f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/big/frame_light_layer_13", "frame_light_layer_13_27", parentsInfo);
		ppel.name = "frame_light_layer_13_27";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(6.5f, 9.5f);
		ppel.Resize();
		ppel.pos = new Vector2(57.5f, 115);
		ppel.opacity = 0.7162344f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		// Never reaches full opacity; its highest key is 0.989. The low of 0.265 at 5.139 s leaves
		// 0.828 s to rise by 0.451 back to 0.716.
		animator.SetKey(Animator.Trace.Opacity, 0, 0.716f);
		animator.SetKey(Animator.Trace.Opacity, 1.358f, 0.989f);
		animator.SetKey(Animator.Trace.Opacity, 2.855f, 0.323f);
		animator.SetKey(Animator.Trace.Opacity, 3.958f, 0.726f);
		animator.SetKey(Animator.Trace.Opacity, 5.139f, 0.265f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 0.716f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/big/frame_light_layer_12", "frame_light_layer_12_26", parentsInfo);
		ppel.name = "frame_light_layer_12_26";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		// Shares hotSpot (9.5, 11) and y 51 with layer 11, which sits 430.25 units further along x
		// at 617.25.
		ppel.hotSpot = new Vector2(9.5f, 11);
		ppel.Resize();
		ppel.pos = new Vector2(187, 51);
		ppel.opacity = 0.804991f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		// Two full-opacity peaks, at 1 s and 5 s, separated by a single dip to 0.452 at 2.624 s.
		animator.SetKey(Animator.Trace.Opacity, 0, 0.805f);
		animator.SetKey(Animator.Trace.Opacity, 1, 1f);
		animator.SetKey(Animator.Trace.Opacity, 2.624f, 0.452f);
		animator.SetKey(Animator.Trace.Opacity, 5, 1f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 0.805f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/big/frame_light_layer_11", "frame_light_layer_11_25", parentsInfo);
		ppel.name = "frame_light_layer_11_25";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(9.5f, 11);
		ppel.Resize();
		ppel.pos = new Vector2(617.25f, 51);
		ppel.opacity = 0.69430363f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		// Starts from the same 0.69430363 as layer 16 but peaks early, at 1.133 s. It then dips
		// twice, to 0.405 and to 0.432, before returning to 0.694.
		animator.SetKey(Animator.Trace.Opacity, 0, 0.694f);
		animator.SetKey(Animator.Trace.Opacity, 1.133f, 1f);
		animator.SetKey(Animator.Trace.Opacity, 2.6f, 0.405f);
		animator.SetKey(Animator.Trace.Opacity, 4.1f, 0.847f);
		animator.SetKey(Animator.Trace.Opacity, 5.2f, 0.432f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 0.694f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/big/frame_light_layer_10", "frame_light_layer_10_24", parentsInfo);
		ppel.name = "frame_light_layer_10_24";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(12.5f, 15);
		ppel.Resize();
		ppel.pos = new Vector2(819.5f, 47.5f);
		ppel.opacity = 0.639494f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		// The start value 0.639 is also this track's lowest point. Both middle keys stay above it,
		// so the layer only brightens from its resting level, reaching at most 0.976 at 4.467 s.
		animator.SetKey(Animator.Trace.Opacity, 0, 0.639f);
		animator.SetKey(Animator.Trace.Opacity, 1.326f, 0.852f);
		animator.SetKey(Animator.Trace.Opacity, 2.442f, 0.656f);
		animator.SetKey(Animator.Trace.Opacity, 4.467f, 0.976f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 0.639f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/big/frame_light_layer_9", "frame_light_layer_9_23", parentsInfo);
		ppel.name = "frame_light_layer_9_23";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(23, 20);
		ppel.Resize();
		// Placed at (1004.5, 72.5), close to green_point_light_15 at (1012.5, 78) further down.
		// Their tracks differ: this one bottoms at 0.385 at 3.433 s, that copy at 0.484 at 3.3 s.
		ppel.pos = new Vector2(1004.5f, 72.5f);
		ppel.opacity = 0.639494f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		animator.SetKey(Animator.Trace.Opacity, 0, 0.639f);
		animator.SetKey(Animator.Trace.Opacity, 1.331f, 0.985f);
		animator.SetKey(Animator.Trace.Opacity, 3.433f, 0.385f);
		animator.SetKey(Animator.Trace.Opacity, 5.117f, 0.844f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 0.639f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/big/frame_light_layer_8", "frame_light_layer_8_22", parentsInfo);
		ppel.name = "frame_light_layer_8_22";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(16.5f, 19);
		ppel.Resize();
		ppel.pos = new Vector2(990.5f, 229);
		ppel.opacity = 0.2970662f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		// The start 0.297, from the assigned 0.2970662, is the lowest starting opacity of all
		// thirty items. It reaches full opacity within 1.288 s, a gain of 0.703.
		animator.SetKey(Animator.Trace.Opacity, 0, 0.297f);
		animator.SetKey(Animator.Trace.Opacity, 1.288f, 1f);
		animator.SetKey(Animator.Trace.Opacity, 2.8f, 0.472f);
		animator.SetKey(Animator.Trace.Opacity, 4.033f, 0.95f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 0.297f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/big/frame_light_layer_7", "frame_light_layer_7_21", parentsInfo);
		ppel.name = "frame_light_layer_7_21";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(15, 14.5f);
		ppel.Resize();
		ppel.pos = new Vector2(1005.5f, 593.5f);
		ppel.opacity = 0.5740964f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		animator.SetKey(Animator.Trace.Opacity, 0, 0.574f);
		animator.SetKey(Animator.Trace.Opacity, 1.6f, 1f);
		// After the peak at 1.6 s comes the longest segment of this track: 2.455 s down to 0.473.
		animator.SetKey(Animator.Trace.Opacity, 4.055f, 0.473f);
		animator.SetKey(Animator.Trace.Opacity, 5.212f, 0.833f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 0.574f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/big/frame_light_layer_6", "frame_light_layer_6_20", parentsInfo);
		ppel.name = "frame_light_layer_6_20";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(10, 10);
		ppel.Resize();
		ppel.pos = new Vector2(999.5f, 648.5f);
		ppel.opacity = 0.5572737f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		animator.SetKey(Animator.Trace.Opacity, 0, 0.557f);
		// The rise from 0.341 to 0.923 takes exactly 2 s, from 2.367 s to 4.367 s.
		animator.SetKey(Animator.Trace.Opacity, 0.867f, 0.763f);
		animator.SetKey(Animator.Trace.Opacity, 2.367f, 0.341f);
		animator.SetKey(Animator.Trace.Opacity, 4.367f, 0.923f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 0.557f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/big/frame_light_layer_5", "frame_light_layer_5_19", parentsInfo);
		ppel.name = "frame_light_layer_5_19";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(8.5f, 6.5f);
		ppel.Resize();
		// No opacity is assigned before the keys, unlike the layers around it. The first and last
		// keys are both 1, and the low is 0.437 at 2.1 s.
		ppel.pos = new Vector2(900.75f, 764.5f);
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		animator.SetKey(Animator.Trace.Opacity, 0, 1f);
		animator.SetKey(Animator.Trace.Opacity, 2.1f, 0.437f);
		animator.SetKey(Animator.Trace.Opacity, 3.833f, 0.97f);
		animator.SetKey(Animator.Trace.Opacity, 5.167f, 0.669f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 1f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/big/frame_light_layer_4", "frame_light_layer_4_18", parentsInfo);
		ppel.name = "frame_light_layer_4_18";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(8, 6.5f);
		ppel.Resize();
		ppel.pos = new Vector2(754.5f, 752);
		ppel.opacity = 0.79049474f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		// Shares two key times with layer 5, 3.833 s and 5.167 s, and the same value 0.669 at
		// 5.167 s. Both tracks fall from near 1 to that value over the same interval.
		animator.SetKey(Animator.Trace.Opacity, 0, 0.79f);
		animator.SetKey(Animator.Trace.Opacity, 1.8f, 0.442f);
		animator.SetKey(Animator.Trace.Opacity, 3.833f, 0.998f);
		animator.SetKey(Animator.Trace.Opacity, 5.167f, 0.669f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 0.79f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/big/frame_light_layer_3", "frame_light_layer_3_17", parentsInfo);
		ppel.name = "frame_light_layer_3_17";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(7, 6.5f);
		ppel.Resize();
		ppel.pos = new Vector2(355f, 752.75f);
		ppel.opacity = 0.50867945f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		// The assigned 0.50867945 rounds to the 0.509 used in the first and last keys. The 2.7 s
		// fall from 0.996 to 0.484 is the longest segment.
		animator.SetKey(Animator.Trace.Opacity, 0, 0.509f);
		animator.SetKey(Animator.Trace.Opacity, 1.467f, 0.996f);
		animator.SetKey(Animator.Trace.Opacity, 4.167f, 0.484f);
		animator.SetKey(Animator.Trace.Opacity, 5.033f, 0.881f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 0.509f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/big/frame_light_layer_2", "frame_light_layer_2_16", parentsInfo);
		ppel.name = "frame_light_layer_2_16";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(10.5f, 8);
		ppel.Resize();
		ppel.pos = new Vector2(222, 755.5f);
		ppel.opacity = 0.50867945f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		// Seven keys instead of five or six, so the segments last about a second each. The longest
		// is 1.266 s, from 2.967 s to 4.233 s.
		animator.SetKey(Animator.Trace.Opacity, 0, 0.509f);
		animator.SetKey(Animator.Trace.Opacity, 1.1f, 0.809f);
		animator.SetKey(Animator.Trace.Opacity, 2.033f, 0.671f);
		animator.SetKey(Animator.Trace.Opacity, 2.967f, 0.867f);
		animator.SetKey(Animator.Trace.Opacity, 4.233f, 0.483f);
		animator.SetKey(Animator.Trace.Opacity, 5.1f, 0.718f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 0.509f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/big/green_point_light", "green_point_light_15", parentsInfo);
		ppel.name = "green_point_light_15";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		// First of fifteen copies of gui/zoom/big/green_point_light, all with hotSpot (29.5, 30).
		// This is the only copy with no scale set.
		ppel.hotSpot = new Vector2(29.5f, 30);
		ppel.Resize();
		ppel.pos = new Vector2(1012.5f, 78);
		ppel.opacity = 0.639494f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		animator.SetKey(Animator.Trace.Opacity, 0, 0.639f);
		animator.SetKey(Animator.Trace.Opacity, 0.833f, 0.985f);
		animator.SetKey(Animator.Trace.Opacity, 3.3f, 0.484f);
		animator.SetKey(Animator.Trace.Opacity, 5.067f, 0.837f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 0.639f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/big/green_point_light", "green_point_light_14", parentsInfo);
		ppel.name = "green_point_light_14";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(29.5f, 30);
		ppel.Resize();
		ppel.pos = new Vector2(822.5f, 40.5f);
		// Scale 0.626 draws this copy at about five eighths of the texture's size. It sits near
		// frame_light_layer_10 at (819.5, 47.5).
		ppel.scale = new Vector2(0.626f, 0.626f);
		ppel.opacity = 0.804991f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		// The opening pair of keys, 0.805 and then 0.523 at 0.776 s, is the same as
		// frame_light_layer_15's. The tracks diverge after that, and this one peaks late at 0.996
		// at 5.033 s.
		animator.SetKey(Animator.Trace.Opacity, 0, 0.805f);
		animator.SetKey(Animator.Trace.Opacity, 0.776f, 0.523f);
		animator.SetKey(Animator.Trace.Opacity, 1.767f, 0.833f);
		animator.SetKey(Animator.Trace.Opacity, 2.9f, 0.392f);
		animator.SetKey(Animator.Trace.Opacity, 5.033f, 0.996f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 0.805f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/big/green_point_light", "green_point_light_13", parentsInfo);
		ppel.name = "green_point_light_13";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(29.5f, 30);
		ppel.Resize();
		ppel.pos = new Vector2(615.5f, 48.5f);
		ppel.scale = new Vector2(0.473f, 0.473f);
		ppel.opacity = 0.5572737f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		animator.SetKey(Animator.Trace.Opacity, 0, 0.557f);
		animator.SetKey(Animator.Trace.Opacity, 0.833f, 0.866f);
		// 0.237 at 2.117 s is the lowest key value in this idle sequence, reached from 0.866
		// within 1.284 s.
		animator.SetKey(Animator.Trace.Opacity, 2.117f, 0.237f);
		animator.SetKey(Animator.Trace.Opacity, 3.9f, 0.938f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 0.557f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/big/green_point_light", "green_point_light_12", parentsInfo);
		ppel.name = "green_point_light_12";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(29.5f, 30);
		ppel.Resize();
		ppel.pos = new Vector2(185.25f, 46);
		// 0.389 is the smallest scale among these copies.
		ppel.scale = new Vector2(0.389f, 0.389f);
		ppel.opacity = 0.639494f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		animator.SetKey(Animator.Trace.Opacity, 0, 0.639f);
		// The keys at 1.331 s (0.985) and 5.117 s (0.844) repeat frame_light_layer_9's values, but
		// this track puts three keys between them where that layer has one.
		animator.SetKey(Animator.Trace.Opacity, 1.331f, 0.985f);
		animator.SetKey(Animator.Trace.Opacity, 2.219f, 0.501f);
		animator.SetKey(Animator.Trace.Opacity, 3.185f, 0.869f);
		animator.SetKey(Animator.Trace.Opacity, 4.19f, 0.563f);
		animator.SetKey(Animator.Trace.Opacity, 5.117f, 0.844f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 0.639f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/big/green_point_light", "green_point_light_11", parentsInfo);
		ppel.name = "green_point_light_11";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(29.5f, 30);
		ppel.Resize();
		ppel.pos = new Vector2(58.25f, 118);
		ppel.scale = new Vector2(0.473f, 0.473f);
		ppel.opacity = 0.804991f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		// Follows frame_light_layer_15 closely: same first two keys and the same peak time of
		// 2.733 s. It peaks at 0.987 and bottoms at 0.423 at 4.867 s, where that layer reaches 1
		// and 0.387 at 4.9 s.
		animator.SetKey(Animator.Trace.Opacity, 0, 0.805f);
		animator.SetKey(Animator.Trace.Opacity, 0.776f, 0.523f);
		animator.SetKey(Animator.Trace.Opacity, 2.733f, 0.987f);
		animator.SetKey(Animator.Trace.Opacity, 4.867f, 0.423f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 0.805f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/big/green_point_light", "green_point_light_10", parentsInfo);
		ppel.name = "green_point_light_10";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(29.5f, 30);
		ppel.Resize();
		// At (51.75, 321.5), within 1.5 units on each axis of frame_light_layer_14 at (53, 323).
		ppel.pos = new Vector2(51.75f, 321.5f);
		ppel.scale = new Vector2(0.524f, 0.524f);
		ppel.opacity = 0.804991f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		animator.SetKey(Animator.Trace.Opacity, 0, 0.805f);
		animator.SetKey(Animator.Trace.Opacity, 1.267f, 0.995f);
		animator.SetKey(Animator.Trace.Opacity, 2.888f, 0.54f);
		animator.SetKey(Animator.Trace.Opacity, 4.267f, 0.811f);
		// The second dip, 0.501 at 5.267 s, leaves only 0.7 s to climb back to 0.805.
		animator.SetKey(Animator.Trace.Opacity, 5.267f, 0.501f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 0.805f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/big/green_point_light", "green_point_light_9", parentsInfo);
		ppel.name = "green_point_light_9";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(29.5f, 30);
		ppel.Resize();
		ppel.pos = new Vector2(47.75f, 541);
		ppel.scale = new Vector2(0.795f, 0.795f);
		ppel.opacity = 0.50867945f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		// The last three keys equal frame_light_layer_2's: 0.483 at 4.233 s, 0.718 at 5.1 s and
		// 0.509 at 5.967 s. The start value 0.509 is also shared, so the two tracks match over
		// their final 1.734 s.
		animator.SetKey(Animator.Trace.Opacity, 0, 0.509f);
		animator.SetKey(Animator.Trace.Opacity, 1.933f, 0.867f);
		animator.SetKey(Animator.Trace.Opacity, 4.233f, 0.483f);
		animator.SetKey(Animator.Trace.Opacity, 5.1f, 0.718f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 0.509f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/big/green_point_light", "green_point_light_8", parentsInfo);
		ppel.name = "green_point_light_8";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(29.5f, 30);
		ppel.Resize();
		ppel.pos = new Vector2(55.75f, 650.5f);
		ppel.scale = new Vector2(0.429f, 0.429f);
		ppel.opacity = 0.50867945f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		animator.SetKey(Animator.Trace.Opacity, 0, 0.509f);
		// The peak of 0.994 comes early, at 1.133 s. The 0.881 at 5.033 s matches
		// frame_light_layer_3's key at that time, and the drop from there to 0.509 takes 0.934 s.
		animator.SetKey(Animator.Trace.Opacity, 1.133f, 0.994f);
		animator.SetKey(Animator.Trace.Opacity, 2.333f, 0.548f);
		animator.SetKey(Animator.Trace.Opacity, 3.067f, 0.896f);
		animator.SetKey(Animator.Trace.Opacity, 4.2f, 0.65f);
		animator.SetKey(Animator.Trace.Opacity, 5.033f, 0.881f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 0.509f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/big/green_point_light", "green_point_light_7", parentsInfo);
		ppel.name = "green_point_light_7";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(29.5f, 30);
		ppel.Resize();
		// Same y as frame_light_layer_2 (755.5), 1.25 units lower in x.
		ppel.pos = new Vector2(220.75f, 755.5f);
		ppel.scale = new Vector2(0.531f, 0.531f);
		ppel.opacity = 0.79049474f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		animator.SetKey(Animator.Trace.Opacity, 0, 0.79f);
		animator.SetKey(Animator.Trace.Opacity, 0.833f, 0.479f);
		animator.SetKey(Animator.Trace.Opacity, 1.833f, 0.812f);
		animator.SetKey(Animator.Trace.Opacity, 2.8f, 0.66f);
		// The full-opacity key comes late, at 4.7 s, after a 1.9 s rise from 0.66.
		animator.SetKey(Animator.Trace.Opacity, 4.7f, 1f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 0.79f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/big/green_point_light", "green_point_light_6", parentsInfo);
		ppel.name = "green_point_light_6";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(29.5f, 30);
		ppel.Resize();
		ppel.pos = new Vector2(354.25f, 754.5f);
		ppel.scale = new Vector2(0.429f, 0.429f);
		// The only green_point_light copy with no opacity assignment. Its first and last keys are
		// 1, and its 0.669 at 5.167 s repeats the value frame_light_layer_4 and
		// frame_light_layer_5 hold at that time.
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		animator.SetKey(Animator.Trace.Opacity, 0, 1f);
		animator.SetKey(Animator.Trace.Opacity, 1f, 0.656f);
		animator.SetKey(Animator.Trace.Opacity, 1.933f, 0.922f);
		animator.SetKey(Animator.Trace.Opacity, 3.267f, 0.462f);
		animator.SetKey(Animator.Trace.Opacity, 4.2f, 0.951f);
		animator.SetKey(Animator.Trace.Opacity, 5.167f, 0.669f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 1f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/big/green_point_light", "green_point_light_5", parentsInfo);
		ppel.name = "green_point_light_5";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(29.5f, 30);
		ppel.Resize();
		ppel.pos = new Vector2(753.75f, 752);
		ppel.scale = new Vector2(0.477f, 0.477f);
		ppel.opacity = 0.7213425f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		animator.SetKey(Animator.Trace.Opacity, 0, 0.721f);
		animator.SetKey(Animator.Trace.Opacity, 0.833f, 0.897f);
		animator.SetKey(Animator.Trace.Opacity, 2.117f, 0.539f);
		animator.SetKey(Animator.Trace.Opacity, 3.133f, 0.946f);
		animator.SetKey(Animator.Trace.Opacity, 4.438f, 0.643f);
		// The only full-opacity key is at 5.032 s, 0.935 s before the end, so the cycle closes
		// with a fall from 1 to 0.721.
		animator.SetKey(Animator.Trace.Opacity, 5.032f, 1f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 0.721f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/big/green_point_light", "green_point_light_4", parentsInfo);
		ppel.name = "green_point_light_4";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(29.5f, 30);
		ppel.Resize();
		ppel.pos = new Vector2(900.25f, 763.5f);
		ppel.scale = new Vector2(0.511f, 0.511f);
		ppel.opacity = 0.5740964f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		animator.SetKey(Animator.Trace.Opacity, 0, 0.574f);
		animator.SetKey(Animator.Trace.Opacity, 1.288f, 1f);
		// The 2.512 s fall from 1 at 1.288 s to 0.439 at 3.8 s is the longest segment. The same
		// 1.288 s peak time appears in copy 3 and in frame_light_layer_8.
		animator.SetKey(Animator.Trace.Opacity, 3.8f, 0.439f);
		animator.SetKey(Animator.Trace.Opacity, 4.967f, 0.833f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 0.574f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/big/green_point_light", "green_point_light_3", parentsInfo);
		ppel.name = "green_point_light_3";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(29.5f, 30);
		ppel.Resize();
		ppel.pos = new Vector2(1000.75f, 647);
		ppel.scale = new Vector2(0.545f, 0.545f);
		// 0.33950084 is the second lowest starting opacity of the thirty items, after
		// frame_light_layer_8's 0.2970662. It climbs by 0.66 to full opacity within 1.288 s.
		ppel.opacity = 0.33950084f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		animator.SetKey(Animator.Trace.Opacity, 0, 0.34f);
		animator.SetKey(Animator.Trace.Opacity, 1.288f, 1f);
		animator.SetKey(Animator.Trace.Opacity, 3.346f, 0.542f);
		animator.SetKey(Animator.Trace.Opacity, 4.78f, 0.746f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 0.34f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/big/green_point_light", "green_point_light_2", parentsInfo);
		ppel.name = "green_point_light_2";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(29.5f, 30);
		ppel.Resize();
		ppel.pos = new Vector2(1008.75f, 591.5f);
		ppel.scale = new Vector2(0.663f, 0.663f);
		ppel.opacity = 0.639494f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		animator.SetKey(Animator.Trace.Opacity, 0, 0.639f);
		animator.SetKey(Animator.Trace.Opacity, 1.533f, 1f);
		// After the peak at 1.533 s, the last three keys repeat copy 12's tail: 0.563 at 4.19 s,
		// 0.844 at 5.117 s and back to 0.639.
		animator.SetKey(Animator.Trace.Opacity, 4.19f, 0.563f);
		animator.SetKey(Animator.Trace.Opacity, 5.117f, 0.844f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 0.639f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/big/green_point_light", "green_point_light_1", parentsInfo);
		ppel.name = "green_point_light_1";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(29.5f, 30);
		ppel.Resize();
		// Added last, so it gets the lowest z in this sequence. It sits within 4.5 units on each
		// axis of frame_light_layer_8, whose track starts much lower at 0.297.
		ppel.pos = new Vector2(993.75f, 224.5f);
		ppel.scale = new Vector2(0.748f, 0.748f);
		ppel.opacity = 0.639494f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		animator.SetKey(Animator.Trace.Opacity, 0, 0.639f);
		animator.SetKey(Animator.Trace.Opacity, 1.633f, 1f);
		animator.SetKey(Animator.Trace.Opacity, 3.6f, 0.526f);
		animator.SetKey(Animator.Trace.Opacity, 4.968f, 0.947f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 0.639f);
		animator.Play();


		ResolveParentInfo(parentsInfo, mainSequence);

		// Started here, before the outer builder sets this sequence's name, parent, z, hotSpot and
		// pos.
		mainSequence.Play();

		return mainSequence;
	}

    /// <summary>
    /// Same placement steps as ShowBigWindowAnimation for the 530 by 480 border: hotSpot becomes
    /// (265, 240). pos x is 975, five units more than the 970 used by the big, tall and wide
    /// borders.
    /// </summary>
    private void ShowQuadrateWindowAnimation()
    {
		CompositionSequence window_animation = CreateCompositionWINDOWS_400_400();
		Transform cr_mgr_transform = window_animation.transform;
		Transform watchPlayer = m_zoom.gameObject.transform;
		
		window_animation.transform.parent = watchPlayer;
		cr_mgr_transform.parent = watchPlayer;
		window_animation.name = "window_animation";
		window_animation.hotSpot = new Vector2(window_animation.width / 2f, window_animation.height / 2f);
		window_animation.pos = new Vector2(975f, 540f);
		window_animation.CorrectChildPosForHotSpot();
		window_animation.z = -905f;
		window_animation.manualUpdate = false;
    }

	/// <summary>
	/// The outer quadrate border is 530 by 480 with the same shadow, frame and idle layering.
	/// Unlike the big builder, the shadow and frame are placed off the centre. The shadow's hotSpot
	/// (276.5, 253.5) goes to pos (268, 242), and the frame's hotSpot (264, 223) goes to (255,
	/// 247). Only the idle child uses the centre (265, 240) for both.
	/// </summary>
	public CompositionSequence CreateCompositionWINDOWS_400_400()
	{
		CompositionSequence mainSequence = CompositionSequence.Create();
		float duration = 6f;
		mainSequence.duration = duration;
		mainSequence.width = 530;
		mainSequence.height = 480;
		mainSequence.cyclic = true;

		CompositionElement ppel = null;
		Animator animator = null;
		float z = -1f;
		Dictionary<string, string> parentsInfo = new Dictionary<string, string>();

		ppel = CreateCompositionItem( "gui/zoom/quadrate/shadow", "shadow_3", parentsInfo);
		ppel.name = "shadow_3";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(276.5f, 253.5f);
		ppel.Resize();
		ppel.pos = new Vector2(268, 242);
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/quadrate/frame", "frame_2", parentsInfo);
		ppel.name = "frame_2";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(264, 223);
		ppel.Resize();
		ppel.pos = new Vector2(255, 247);
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		animator.Play();


		ppel = CreateCompositionidleQuadrate();
		ppel.name = "idle_1";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		// hotSpot and pos both equal the centre of this idle sequence's own 530 by 480 size, the
		// same point the Show method computes for the outer sequence.
		ppel.hotSpot = new Vector2(265, 240);
		ppel.pos = new Vector2(265, 240);
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		animator.Play();

		ResolveParentInfo(parentsInfo, mainSequence);
		mainSequence.Play();

		return mainSequence;
	}

	/// <summary>
	/// Eight items: four green_light_layer textures and four copies of one frame_light texture. Six
	/// of the eight tracks end at 5.995 s; green_light_layer_4 ends at 5.964 s and frame_light_1 at
	/// 5.985 s. All end inside the six-second lifetime.
	/// </summary>
	public CompositionSequence CreateCompositionidleQuadrate()
	{
		CompositionSequence mainSequence = CompositionSequence.Create();
		float duration = 6f;
		mainSequence.duration = duration;
		mainSequence.width = 530;
		mainSequence.height = 480;
		mainSequence.cyclic = true;

		CompositionElement ppel = null;
		Animator animator = null;
		float z = -1f;
		Dictionary<string, string> parentsInfo = new Dictionary<string, string>();

		ppel = CreateCompositionItem( "gui/zoom/quadrate/green_light_layer_6", "green_light_layer_6_8", parentsInfo);
		ppel.name = "green_light_layer_6_8";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(5, 4);
		ppel.Resize();
		// No opacity assignment, and the first and last keys are 1. frame_light_1, the last item
		// in this method, sits at (31.5, 87), within 0.25 units of this point.
		ppel.pos = new Vector2(31.25f, 87.125f);
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		animator.SetKey(Animator.Trace.Opacity, 0, 1f);
		animator.SetKey(Animator.Trace.Opacity, 1.113f, 0.463f);
		animator.SetKey(Animator.Trace.Opacity, 2.867f, 0.869f);
		animator.SetKey(Animator.Trace.Opacity, 4.333f, 0.5f);
		animator.SetKey(Animator.Trace.Opacity, 5.995f, 1f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/quadrate/green_light_layer_5", "green_light_layer_5_7", parentsInfo);
		ppel.name = "green_light_layer_5_7";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(4, 4);
		ppel.Resize();
		ppel.pos = new Vector2(374.625f, 455.625f);
		ppel.opacity = 0.589006f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		// Every key lies between 0.589 and 0.831, a range of only 0.242. frame_light_2 sits at
		// (375, 454.25), under half a unit in x and 1.375 in y from this layer.
		animator.SetKey(Animator.Trace.Opacity, 0, 0.589f);
		animator.SetKey(Animator.Trace.Opacity, 1.367f, 0.788f);
		animator.SetKey(Animator.Trace.Opacity, 2.8f, 0.645f);
		animator.SetKey(Animator.Trace.Opacity, 4.314f, 0.831f);
		animator.SetKey(Animator.Trace.Opacity, 5.995f, 0.589f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/quadrate/green_light_layer_4", "green_light_layer_4_6", parentsInfo);
		ppel.name = "green_light_layer_4_6";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(6.5f, 8.5f);
		ppel.Resize();
		ppel.pos = new Vector2(476.625f, 44.25f);
		ppel.opacity = 0.8212877f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		animator.SetKey(Animator.Trace.Opacity, 0, 0.821f);
		animator.SetKey(Animator.Trace.Opacity, 1.621f, 0.989f);
		animator.SetKey(Animator.Trace.Opacity, 3.8f, 0.692f);
		animator.SetKey(Animator.Trace.Opacity, 5.033f, 0.971f);
		// Ends at 5.964 s rather than 5.995 s, and its values stay between 0.692 and 0.989.
		// frame_light_4 sits at (478, 42.5), close to this pos.
		animator.SetKey(Animator.Trace.Opacity, 5.964f, 0.821f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/quadrate/green_light_layer_3", "green_light_layer_3_5", parentsInfo);
		ppel.name = "green_light_layer_3_5";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(4.5f, 2.5f);
		ppel.Resize();
		ppel.pos = new Vector2(474.375f, 344.25f);
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		// Like green_light_layer_6, this layer has no opacity assignment and begins and ends at 1.
		// Its lowest key is 0.58 at 1.9 s, and frame_light_3 sits beside it at (476.75, 343.75).
		animator.SetKey(Animator.Trace.Opacity, 0, 1f);
		animator.SetKey(Animator.Trace.Opacity, 1.9f, 0.58f);
		animator.SetKey(Animator.Trace.Opacity, 3f, 0.942f);
		animator.SetKey(Animator.Trace.Opacity, 4.6f, 0.672f);
		animator.SetKey(Animator.Trace.Opacity, 5.995f, 1f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/quadrate/frame_light", "frame_light_4", parentsInfo);
		ppel.name = "frame_light_4";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		// First of four frame_light copies sharing hotSpot (15.5, 15.5), and the only one at full
		// size. Its final rise from 0.416 to 1 spans 2.076 s.
		ppel.hotSpot = new Vector2(15.5f, 15.5f);
		ppel.Resize();
		ppel.pos = new Vector2(478, 42.5f);
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		animator.SetKey(Animator.Trace.Opacity, 0, 1f);
		animator.SetKey(Animator.Trace.Opacity, 1.504f, 0.505f);
		animator.SetKey(Animator.Trace.Opacity, 2.656f, 0.882f);
		animator.SetKey(Animator.Trace.Opacity, 3.919f, 0.416f);
		animator.SetKey(Animator.Trace.Opacity, 5.995f, 1f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/quadrate/frame_light", "frame_light_3", parentsInfo);
		ppel.name = "frame_light_3";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(15.5f, 15.5f);
		ppel.Resize();
		ppel.pos = new Vector2(476.75f, 343.75f);
		ppel.scale = new Vector2(0.79f, 0.79f);
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		// Same shape as frame_light_4's track: a dip, a partial recovery, a deeper dip and a
		// return to 1. Each turn is shifted by 0.08 to 0.3 s. Neither copy has an opacity
		// assignment.
		animator.SetKey(Animator.Trace.Opacity, 0, 1f);
		animator.SetKey(Animator.Trace.Opacity, 1.212f, 0.527f);
		animator.SetKey(Animator.Trace.Opacity, 2.572f, 0.877f);
		animator.SetKey(Animator.Trace.Opacity, 4.021f, 0.409f);
		animator.SetKey(Animator.Trace.Opacity, 5.995f, 1f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/quadrate/frame_light", "frame_light_2", parentsInfo);
		ppel.name = "frame_light_2";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(15.5f, 15.5f);
		ppel.Resize();
		ppel.pos = new Vector2(375, 454.25f);
		ppel.scale = new Vector2(0.565f, 0.565f);
		// 0.44575933 is the lowest starting opacity in this sequence, and the track takes nearly 2
		// s (1.996) to reach 0.994.
		ppel.opacity = 0.44575933f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		animator.SetKey(Animator.Trace.Opacity, 0, 0.446f);
		animator.SetKey(Animator.Trace.Opacity, 1.996f, 0.994f);
		animator.SetKey(Animator.Trace.Opacity, 3.399f, 0.647f);
		animator.SetKey(Animator.Trace.Opacity, 4.166f, 0.874f);
		animator.SetKey(Animator.Trace.Opacity, 5.995f, 0.446f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/quadrate/frame_light", "frame_light_1", parentsInfo);
		ppel.name = "frame_light_1";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(15.5f, 15.5f);
		ppel.Resize();
		ppel.pos = new Vector2(31.5f, 87f);
		ppel.scale = new Vector2(0.661f, 0.661f);
		ppel.opacity = 0.6198109f;
		animator = ppel.gameObject.GetComponent<Animator>();
		// The only six-key track here, ending at 5.985 s. Its last dip, 0.323 at 5.437 s, is the
		// lowest value in this sequence and leaves 0.548 s to rise back to 0.62.
		animator.SetLifeTime(0, 6);
		animator.SetKey(Animator.Trace.Opacity, 0, 0.62f);
		animator.SetKey(Animator.Trace.Opacity, 0.767f, 1f);
		animator.SetKey(Animator.Trace.Opacity, 2.487f, 0.413f);
		animator.SetKey(Animator.Trace.Opacity, 3.576f, 0.883f);
		animator.SetKey(Animator.Trace.Opacity, 5.437f, 0.323f);
		animator.SetKey(Animator.Trace.Opacity, 5.985f, 0.62f);
		animator.Play();

		ResolveParentInfo(parentsInfo, mainSequence);
		mainSequence.Play();

		return mainSequence;
	}

    /// <summary>
    /// Places the 783 by 737 border: hotSpot becomes (391.5, 368.5) and pos is (968, 543). This is
    /// the only Show method whose pos y differs from 540.
    /// </summary>
    private void ShowQuadrateBigWindowAnimation()
    {
		CompositionSequence window_animation = CreateCompositionzoom_frame_600x600();
		Transform cr_mgr_transform = window_animation.transform;
		Transform watchPlayer = m_zoom.gameObject.transform;
		
		window_animation.transform.parent = watchPlayer;
		cr_mgr_transform.parent = watchPlayer;
		window_animation.name = "window_animation";
		window_animation.hotSpot = new Vector2(window_animation.width / 2f, window_animation.height / 2f);
		window_animation.pos = new Vector2(968f, 543f);
		window_animation.CorrectChildPosForHotSpot();
		window_animation.z = -905f;
		window_animation.manualUpdate = false;
    }

	/// <summary>
	/// The outer square-big border is 783 by 737. The shadow and the idle child both use the centre
	/// (391.5, 368.5) for hotSpot and pos. The frame's hotSpot (360, 338) goes to (391.5, 364.5),
	/// four units less in y than the centre.
	/// </summary>
	public CompositionSequence CreateCompositionzoom_frame_600x600()
	{
		CompositionSequence mainSequence = CompositionSequence.Create();
		float duration = 6f;
		mainSequence.duration = duration;
		mainSequence.width = 783;
		mainSequence.height = 737;
		mainSequence.cyclic = true;

		CompositionElement ppel = null;
		Animator animator = null;
		float z = -1f;
		Dictionary<string, string> parentsInfo = new Dictionary<string, string>();

		ppel = CreateCompositionItem( "gui/zoom/quadrate_big/frame_600x600_shadow", "frame_600x600_shadow_7", parentsInfo);
		ppel.name = "frame_600x600_shadow_7";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(391.5f, 368.5f);
		ppel.Resize();
		ppel.pos = new Vector2(391.5f, 368.5f);
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/quadrate_big/frame_600x600", "frame_600x600_6", parentsInfo);
		ppel.name = "frame_600x600_6";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(360, 338);
		ppel.Resize();
		ppel.pos = new Vector2(391.5f, 364.5f);
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		animator.Play();


		ppel = CreateCompositionidleQuadrateBig();
		ppel.name = "idle_1";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(391.5f, 368.5f);
		ppel.pos = new Vector2(391.5f, 368.5f);
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		animator.Play();

		ResolveParentInfo(parentsInfo, mainSequence);
		mainSequence.Play();

		return mainSequence;
	}

	/// <summary>
	/// Twenty-four items: twelve green_frame_layer textures, 13 down to 2, and twelve copies of one
	/// green_light texture with hotSpot (26, 25.5). Ten of the twelve copies sit next to a frame
	/// layer but replay a different layer's exact key list. Every scale, opacity and key list
	/// equals the one for the same name in CreateCompositionidleWide; only positions differ.
	/// </summary>
	public CompositionSequence CreateCompositionidleQuadrateBig()
	{
		CompositionSequence mainSequence = CompositionSequence.Create();
		float duration = 6f;
		mainSequence.duration = duration;
		mainSequence.width = 783;
		mainSequence.height = 737;
		mainSequence.cyclic = true;

		CompositionElement ppel = null;
		Animator animator = null;
		float z = -1f;
		Dictionary<string, string> parentsInfo = new Dictionary<string, string>();

		ppel = CreateCompositionItem( "gui/zoom/quadrate_big/green_frame_layer_13", "green_frame_layer_13_24", parentsInfo);
		ppel.name = "green_frame_layer_13_24";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(6, 7);
		ppel.Resize();
		ppel.pos = new Vector2(60.125f, 574.625f);
		ppel.opacity = 0.5629847f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		// Shares the assigned 0.5629847 with layer 12, so both tracks begin and end at 0.563. The
		// six intervals are 1.1, 0.933, 0.934, 1.266, 0.867 and 0.867 s.
		animator.SetKey(Animator.Trace.Opacity, 0, 0.563f);
		animator.SetKey(Animator.Trace.Opacity, 1.1f, 0.83f);
		animator.SetKey(Animator.Trace.Opacity, 2.033f, 0.708f);
		animator.SetKey(Animator.Trace.Opacity, 2.967f, 0.881f);
		animator.SetKey(Animator.Trace.Opacity, 4.233f, 0.54f);
		animator.SetKey(Animator.Trace.Opacity, 5.1f, 0.749f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 0.563f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/quadrate_big/green_frame_layer_12", "green_frame_layer_12_23", parentsInfo);
		ppel.name = "green_frame_layer_12_23";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(17, 18);
		ppel.Resize();
		ppel.pos = new Vector2(51.25f, 472.75f);
		ppel.opacity = 0.5629847f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		// Ranges from 0.598 at 2.333 s to 0.994 at 1.133 s. green_light_2 reuses this track's keys
		// at 1.133, 2.333 and 5.033 s but changes the two between.
		animator.SetKey(Animator.Trace.Opacity, 0, 0.563f);
		animator.SetKey(Animator.Trace.Opacity, 1.133f, 0.994f);
		animator.SetKey(Animator.Trace.Opacity, 2.333f, 0.598f);
		animator.SetKey(Animator.Trace.Opacity, 3.067f, 0.908f);
		animator.SetKey(Animator.Trace.Opacity, 4.2f, 0.689f);
		animator.SetKey(Animator.Trace.Opacity, 5.033f, 0.894f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 0.563f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/quadrate_big/green_frame_layer_11", "green_frame_layer_11_22", parentsInfo);
		ppel.name = "green_frame_layer_11_22";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(9, 9.5f);
		ppel.Resize();
		ppel.pos = new Vector2(63.125f, 113.75f);
		ppel.opacity = 0.8136512f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		// Dips first, to 0.537 at 0.833 s, and peaks at 0.996 at 4.167 s. green_light_3 replays
		// this exact track at (607.75, 689.75), next to layer 4.
		animator.SetKey(Animator.Trace.Opacity, 0, 0.814f);
		animator.SetKey(Animator.Trace.Opacity, 0.833f, 0.537f);
		animator.SetKey(Animator.Trace.Opacity, 1.833f, 0.833f);
		animator.SetKey(Animator.Trace.Opacity, 2.8f, 0.698f);
		animator.SetKey(Animator.Trace.Opacity, 4.167f, 0.996f);
		animator.SetKey(Animator.Trace.Opacity, 5.167f, 0.705f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 0.814f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/quadrate_big/green_frame_layer_10", "green_frame_layer_10_21", parentsInfo);
		ppel.name = "green_frame_layer_10_21";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(9, 8.5f);
		ppel.Resize();
		ppel.pos = new Vector2(190, 47.25f);
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		// No opacity assignment; the track begins and ends at 1 and never falls below 0.521.
		// green_light_4, which also has no opacity assignment, replays it beside layer 5.
		animator.SetKey(Animator.Trace.Opacity, 0, 1f);
		animator.SetKey(Animator.Trace.Opacity, 1f, 0.694f);
		animator.SetKey(Animator.Trace.Opacity, 1.933f, 0.93f);
		animator.SetKey(Animator.Trace.Opacity, 3.267f, 0.521f);
		animator.SetKey(Animator.Trace.Opacity, 4.2f, 0.956f);
		animator.SetKey(Animator.Trace.Opacity, 5.167f, 0.705f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 1f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/quadrate_big/green_frame_layer_9", "green_frame_layer_9_20", parentsInfo);
		ppel.name = "green_frame_layer_9_20";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(13, 12.5f);
		ppel.Resize();
		ppel.pos = new Vector2(526.25f, 44f);
		ppel.opacity = 0.7521423f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		// The key times 0.833, 2.117, 3.133, 4.438 and 5.032 s are the same as
		// green_point_light_5's in the big idle sequence, with different values. Full opacity
		// comes only at 5.032 s, leaving 0.935 s to fall to 0.752.
		animator.SetKey(Animator.Trace.Opacity, 0, 0.752f);
		animator.SetKey(Animator.Trace.Opacity, 0.833f, 0.909f);
		animator.SetKey(Animator.Trace.Opacity, 2.117f, 0.59f);
		animator.SetKey(Animator.Trace.Opacity, 3.133f, 0.952f);
		animator.SetKey(Animator.Trace.Opacity, 4.438f, 0.683f);
		animator.SetKey(Animator.Trace.Opacity, 5.032f, 1f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 0.752f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/quadrate_big/green_frame_layer_8", "green_frame_layer_8_19", parentsInfo);
		ppel.name = "green_frame_layer_8_19";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(23, 20);
		ppel.Resize();
		ppel.pos = new Vector2(713.25f, 72f);
		ppel.opacity = 0.6211712f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		// Reaches 1 at 1.288 s, then alternates through four more keys in 3.679 s before the end
		// key. green_light_6 replays it beside layer 7.
		animator.SetKey(Animator.Trace.Opacity, 0, 0.621f);
		animator.SetKey(Animator.Trace.Opacity, 1.288f, 1f);
		animator.SetKey(Animator.Trace.Opacity, 2.633f, 0.605f);
		animator.SetKey(Animator.Trace.Opacity, 3.6f, 0.728f);
		animator.SetKey(Animator.Trace.Opacity, 4.367f, 0.531f);
		animator.SetKey(Animator.Trace.Opacity, 4.967f, 0.851f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 0.621f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/quadrate_big/green_frame_layer_7", "green_frame_layer_7_18", parentsInfo);
		ppel.name = "green_frame_layer_7_18";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(14, 14);
		ppel.Resize();
		ppel.pos = new Vector2(699f, 223.5f);
		ppel.opacity = 0.4125053f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		// 0.4125053 is the lowest starting opacity of the twenty-four items. The track shares
		// layer 8's 1.288 s peak and its 0.851 at 4.967 s but not the keys between them.
		animator.SetKey(Animator.Trace.Opacity, 0, 0.413f);
		animator.SetKey(Animator.Trace.Opacity, 1.288f, 1f);
		animator.SetKey(Animator.Trace.Opacity, 2.117f, 0.59f);
		animator.SetKey(Animator.Trace.Opacity, 2.9f, 0.964f);
		animator.SetKey(Animator.Trace.Opacity, 4.373f, 0.499f);
		animator.SetKey(Animator.Trace.Opacity, 4.967f, 0.851f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 0.413f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/quadrate_big/green_frame_layer_6", "green_frame_layer_6_17", parentsInfo);
		ppel.name = "green_frame_layer_6_17";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(14.5f, 14.5f);
		ppel.Resize();
		ppel.pos = new Vector2(712.5f, 520.25f);
		ppel.opacity = 0.6793404f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		// Shares the assigned 0.6793404 with layer 5, but the key lists differ. green_light_8
		// replays this one beside layer 9.
		animator.SetKey(Animator.Trace.Opacity, 0, 0.679f);
		animator.SetKey(Animator.Trace.Opacity, 1.331f, 0.987f);
		animator.SetKey(Animator.Trace.Opacity, 2.219f, 0.557f);
		animator.SetKey(Animator.Trace.Opacity, 3.185f, 0.883f);
		animator.SetKey(Animator.Trace.Opacity, 4.19f, 0.611f);
		animator.SetKey(Animator.Trace.Opacity, 5.117f, 0.862f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 0.679f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/quadrate_big/green_frame_layer_5", "green_frame_layer_5_16", parentsInfo);
		ppel.name = "green_frame_layer_5_16";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(10, 9.5f);
		ppel.Resize();
		ppel.pos = new Vector2(707, 575.5f);
		ppel.opacity = 0.6793404f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		// The first two intervals are the shortest, about 0.733 s each, and the peak is 0.964 at
		// 2.817 s. green_light_9 replays this track beside layer 10.
		animator.SetKey(Animator.Trace.Opacity, 0, 0.679f);
		animator.SetKey(Animator.Trace.Opacity, 0.733f, 0.83f);
		animator.SetKey(Animator.Trace.Opacity, 1.467f, 0.579f);
		animator.SetKey(Animator.Trace.Opacity, 2.817f, 0.964f);
		animator.SetKey(Animator.Trace.Opacity, 3.974f, 0.692f);
		animator.SetKey(Animator.Trace.Opacity, 4.968f, 0.952f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 0.679f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/quadrate_big/green_frame_layer_4", "green_frame_layer_4_15", parentsInfo);
		ppel.name = "green_frame_layer_4_15";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(7.5f, 8.5f);
		ppel.Resize();
		ppel.pos = new Vector2(608.25f, 689);
		ppel.opacity = 0.728092f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		// Reaches 1 at 3.862 s, then drops to 0.495 by 5.2 s. green_light_10 replays it beside
		// layer 11.
		animator.SetKey(Animator.Trace.Opacity, 0, 0.728f);
		animator.SetKey(Animator.Trace.Opacity, 0.833f, 0.475f);
		animator.SetKey(Animator.Trace.Opacity, 1.7f, 0.94f);
		animator.SetKey(Animator.Trace.Opacity, 2.733f, 0.522f);
		animator.SetKey(Animator.Trace.Opacity, 3.862f, 1f);
		animator.SetKey(Animator.Trace.Opacity, 5.2f, 0.495f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 0.728f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/quadrate_big/green_frame_layer_3", "green_frame_layer_3_14", parentsInfo);
		ppel.name = "green_frame_layer_3_14";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(7.5f, 6.5f);
		ppel.Resize();
		ppel.pos = new Vector2(391.5f, 679.75f);
		ppel.opacity = 0.8265452f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		// Shares the assigned 0.8265452 with layer 2, giving both the same first and last key,
		// 0.827. green_light_11 replays this track although it sits beside layer 13.
		animator.SetKey(Animator.Trace.Opacity, 0, 0.827f);
		animator.SetKey(Animator.Trace.Opacity, 0.776f, 0.576f);
		animator.SetKey(Animator.Trace.Opacity, 1.767f, 0.852f);
		animator.SetKey(Animator.Trace.Opacity, 2.624f, 0.512f);
		animator.SetKey(Animator.Trace.Opacity, 4.167f, 0.996f);
		animator.SetKey(Animator.Trace.Opacity, 5.267f, 0.556f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 0.827f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/quadrate_big/green_frame_layer_2", "green_frame_layer_2_13", parentsInfo);
		ppel.name = "green_frame_layer_2_13";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(10.5f, 8.5f);
		ppel.Resize();
		ppel.pos = new Vector2(98.75f, 690.25f);
		ppel.opacity = 0.8265452f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		// The first dip, at 0.6 s, is the earliest key after time 0 in this sequence.
		// green_light_1 sits one unit from this layer but replays layer 13's track instead.
		animator.SetKey(Animator.Trace.Opacity, 0, 0.827f);
		animator.SetKey(Animator.Trace.Opacity, 0.6f, 0.631f);
		animator.SetKey(Animator.Trace.Opacity, 2.067f, 0.99f);
		animator.SetKey(Animator.Trace.Opacity, 3.333f, 0.591f);
		animator.SetKey(Animator.Trace.Opacity, 4.267f, 0.832f);
		animator.SetKey(Animator.Trace.Opacity, 5.267f, 0.556f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 0.827f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/quadrate_big/green_light", "green_light_12", parentsInfo);
		ppel.name = "green_light_12";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		// First of twelve green_light copies and the only one without a scale. Its track copies no
		// frame layer and falls to 0.347 at 5.139 s, 0.828 s before the end.
		ppel.hotSpot = new Vector2(26, 25.5f);
		ppel.Resize();
		ppel.pos = new Vector2(53.875f, 469);
		ppel.opacity = 0.74759877f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		animator.SetKey(Animator.Trace.Opacity, 0, 0.748f);
		animator.SetKey(Animator.Trace.Opacity, 1.3f, 1f);
		animator.SetKey(Animator.Trace.Opacity, 2.467f, 0.601f);
		animator.SetKey(Animator.Trace.Opacity, 3.8f, 0.786f);
		animator.SetKey(Animator.Trace.Opacity, 5.139f, 0.347f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 0.748f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/quadrate_big/green_light", "green_light_11", parentsInfo);
		ppel.name = "green_light_11";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(26, 25.5f);
		ppel.Resize();
		ppel.pos = new Vector2(60.75f, 575.25f);
		// Scale 0.404, at (60.75, 575.25) beside layer 13, yet its keys repeat layer 3's track
		// exactly. This light and the layer next to it therefore follow different curves.
		ppel.scale = new Vector2(0.404f, 0.404f);
		ppel.opacity = 0.8265452f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		animator.SetKey(Animator.Trace.Opacity, 0, 0.827f);
		animator.SetKey(Animator.Trace.Opacity, 0.776f, 0.576f);
		animator.SetKey(Animator.Trace.Opacity, 1.767f, 0.852f);
		animator.SetKey(Animator.Trace.Opacity, 2.624f, 0.512f);
		animator.SetKey(Animator.Trace.Opacity, 4.167f, 0.996f);
		animator.SetKey(Animator.Trace.Opacity, 5.267f, 0.556f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 0.827f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/quadrate_big/green_light", "green_light_10", parentsInfo);
		ppel.name = "green_light_10";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(26, 25.5f);
		ppel.Resize();
		ppel.pos = new Vector2(62.125f, 117);
		// Sits at (62.125, 117) beside layer 11 but replays layer 4's keys, peaking at 1 at 3.862
		// s.
		ppel.scale = new Vector2(0.452f, 0.452f);
		ppel.opacity = 0.728092f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		animator.SetKey(Animator.Trace.Opacity, 0, 0.728f);
		animator.SetKey(Animator.Trace.Opacity, 0.833f, 0.475f);
		animator.SetKey(Animator.Trace.Opacity, 1.7f, 0.94f);
		animator.SetKey(Animator.Trace.Opacity, 2.733f, 0.522f);
		animator.SetKey(Animator.Trace.Opacity, 3.862f, 1f);
		animator.SetKey(Animator.Trace.Opacity, 5.2f, 0.495f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 0.728f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/quadrate_big/green_light", "green_light_9", parentsInfo);
		ppel.name = "green_light_9";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(26, 25.5f);
		ppel.Resize();
		ppel.pos = new Vector2(189.25f, 46.5f);
		// Beside layer 10 at (189.25, 46.5), replaying layer 5's seven keys at scale 0.529.
		ppel.scale = new Vector2(0.529f, 0.529f);
		ppel.opacity = 0.6793404f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		animator.SetKey(Animator.Trace.Opacity, 0, 0.679f);
		animator.SetKey(Animator.Trace.Opacity, 0.733f, 0.83f);
		animator.SetKey(Animator.Trace.Opacity, 1.467f, 0.579f);
		animator.SetKey(Animator.Trace.Opacity, 2.817f, 0.964f);
		animator.SetKey(Animator.Trace.Opacity, 3.974f, 0.692f);
		animator.SetKey(Animator.Trace.Opacity, 4.968f, 0.952f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 0.679f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/quadrate_big/green_light", "green_light_8", parentsInfo);
		ppel.name = "green_light_8";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(26, 25.5f);
		ppel.Resize();
		ppel.pos = new Vector2(529.5f, 40);
		// Beside layer 9, replaying layer 6's track. The 0.774 scale is the second largest of the
		// twelve.
		ppel.scale = new Vector2(0.774f, 0.774f);
		ppel.opacity = 0.6793404f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		animator.SetKey(Animator.Trace.Opacity, 0, 0.679f);
		animator.SetKey(Animator.Trace.Opacity, 1.331f, 0.987f);
		animator.SetKey(Animator.Trace.Opacity, 2.219f, 0.557f);
		animator.SetKey(Animator.Trace.Opacity, 3.185f, 0.883f);
		animator.SetKey(Animator.Trace.Opacity, 4.19f, 0.611f);
		animator.SetKey(Animator.Trace.Opacity, 5.117f, 0.862f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 0.679f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/quadrate_big/green_light", "green_light_7", parentsInfo);
		ppel.name = "green_light_7";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(26, 25.5f);
		ppel.Resize();
		ppel.pos = new Vector2(719.25f, 77);
		// The only copy with a scale above 1, at 1.062. Its five keys match no frame layer: 0.464
		// rises to 1 by 1.288 s.
		ppel.scale = new Vector2(1.062f, 1.062f);
		ppel.opacity = 0.46443158f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		animator.SetKey(Animator.Trace.Opacity, 0, 0.464f);
		animator.SetKey(Animator.Trace.Opacity, 1.288f, 1f);
		animator.SetKey(Animator.Trace.Opacity, 2.8f, 0.598f);
		animator.SetKey(Animator.Trace.Opacity, 4.033f, 0.962f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 0.464f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/quadrate_big/green_light", "green_light_6", parentsInfo);
		ppel.name = "green_light_6";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(26, 25.5f);
		ppel.Resize();
		ppel.pos = new Vector2(702.75f, 222.75f);
		// Beside layer 7 at (702.75, 222.75), replaying layer 8's track.
		ppel.scale = new Vector2(0.68f, 0.68f);
		ppel.opacity = 0.6211712f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		animator.SetKey(Animator.Trace.Opacity, 0, 0.621f);
		animator.SetKey(Animator.Trace.Opacity, 1.288f, 1f);
		animator.SetKey(Animator.Trace.Opacity, 2.633f, 0.605f);
		animator.SetKey(Animator.Trace.Opacity, 3.6f, 0.728f);
		animator.SetKey(Animator.Trace.Opacity, 4.367f, 0.531f);
		animator.SetKey(Animator.Trace.Opacity, 4.967f, 0.851f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 0.621f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/quadrate_big/green_light", "green_light_5", parentsInfo);
		ppel.name = "green_light_5";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(26, 25.5f);
		ppel.Resize();
		ppel.pos = new Vector2(717, 516.5f);
		ppel.scale = new Vector2(0.834f, 0.834f);
		ppel.opacity = 0.60620785f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		animator.SetKey(Animator.Trace.Opacity, 0, 0.606f);
		animator.SetKey(Animator.Trace.Opacity, 0.833f, 0.881f);
		// 0.322 at 2.117 s is the lowest key in this sequence, reached from 0.881 within 1.284 s.
		animator.SetKey(Animator.Trace.Opacity, 2.117f, 0.322f);
		animator.SetKey(Animator.Trace.Opacity, 3.9f, 0.945f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 0.606f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/quadrate_big/green_light", "green_light_4", parentsInfo);
		ppel.name = "green_light_4";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(26, 25.5f);
		ppel.Resize();
		ppel.pos = new Vector2(708.25f, 574);
		ppel.scale = new Vector2(0.382f, 0.382f);
		// No opacity assignment, like layer 10, whose track it replays. It shares scale 0.382 with
		// copy 3.
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		animator.SetKey(Animator.Trace.Opacity, 0, 1f);
		animator.SetKey(Animator.Trace.Opacity, 1f, 0.694f);
		animator.SetKey(Animator.Trace.Opacity, 1.933f, 0.93f);
		animator.SetKey(Animator.Trace.Opacity, 3.267f, 0.521f);
		animator.SetKey(Animator.Trace.Opacity, 4.2f, 0.956f);
		animator.SetKey(Animator.Trace.Opacity, 5.167f, 0.705f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 1f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/quadrate_big/green_light", "green_light_3", parentsInfo);
		ppel.name = "green_light_3";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(26, 25.5f);
		ppel.Resize();
		ppel.pos = new Vector2(607.75f, 689.75f);
		ppel.scale = new Vector2(0.382f, 0.382f);
		// Beside layer 4, replaying layer 11's track, with its first and last keys at the assigned
		// 0.814.
		ppel.opacity = 0.8136512f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		animator.SetKey(Animator.Trace.Opacity, 0, 0.814f);
		animator.SetKey(Animator.Trace.Opacity, 0.833f, 0.537f);
		animator.SetKey(Animator.Trace.Opacity, 1.833f, 0.833f);
		animator.SetKey(Animator.Trace.Opacity, 2.8f, 0.698f);
		animator.SetKey(Animator.Trace.Opacity, 4.167f, 0.996f);
		animator.SetKey(Animator.Trace.Opacity, 5.167f, 0.705f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 0.814f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/quadrate_big/green_light", "green_light_2", parentsInfo);
		ppel.name = "green_light_2";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(26, 25.5f);
		ppel.Resize();
		ppel.pos = new Vector2(392, 679.5f);
		ppel.scale = new Vector2(0.334f, 0.334f);
		ppel.opacity = 0.5629847f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		animator.SetKey(Animator.Trace.Opacity, 0, 0.563f);
		animator.SetKey(Animator.Trace.Opacity, 1.133f, 0.994f);
		animator.SetKey(Animator.Trace.Opacity, 2.333f, 0.598f);
		// Differs from layer 12 in the middle: 0.86 at 2.967 s and 0.541 at 4.167 s, where layer
		// 12 has 0.908 at 3.067 s and 0.689 at 4.2 s.
		animator.SetKey(Animator.Trace.Opacity, 2.967f, 0.86f);
		animator.SetKey(Animator.Trace.Opacity, 4.167f, 0.541f);
		animator.SetKey(Animator.Trace.Opacity, 5.033f, 0.894f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 0.563f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/quadrate_big/green_light", "green_light_1", parentsInfo);
		ppel.name = "green_light_1";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(26, 25.5f);
		ppel.Resize();
		// Added last, so it gets this sequence's lowest z. It has layer 2's x of 98.75 with y one
		// unit higher and replays layer 13's track.
		ppel.pos = new Vector2(98.75f, 691.25f);
		ppel.scale = new Vector2(0.55f, 0.55f);
		ppel.opacity = 0.5629847f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		animator.SetKey(Animator.Trace.Opacity, 0, 0.563f);
		animator.SetKey(Animator.Trace.Opacity, 1.1f, 0.83f);
		animator.SetKey(Animator.Trace.Opacity, 2.033f, 0.708f);
		animator.SetKey(Animator.Trace.Opacity, 2.967f, 0.881f);
		animator.SetKey(Animator.Trace.Opacity, 4.233f, 0.54f);
		animator.SetKey(Animator.Trace.Opacity, 5.1f, 0.749f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 0.563f);
		animator.Play();


		ResolveParentInfo(parentsInfo, mainSequence);
		mainSequence.Play();

		return mainSequence;
	}

    /// <summary>
    /// Places the 750 by 913 border, the only one taller than it is wide: hotSpot becomes (375,
    /// 456.5) and pos is (970, 540).
    /// </summary>
    private void ShowTallWindowAnimation()
    {
		CompositionSequence window_animation = CreateCompositionWINDOWS_600_800();
		Transform cr_mgr_transform = window_animation.transform;
		Transform watchPlayer = m_zoom.gameObject.transform;
		
		window_animation.transform.parent = watchPlayer;
		cr_mgr_transform.parent = watchPlayer;
		window_animation.name = "window_animation";
		window_animation.hotSpot = new Vector2(window_animation.width / 2f, window_animation.height / 2f);
		window_animation.pos = new Vector2(970f, 540f);
		window_animation.CorrectChildPosForHotSpot();
		window_animation.z = -905f;
		window_animation.manualUpdate = false;
    }

	/// <summary>
	/// The outer tall border is 750 by 913. The shadow's hotSpot (389.5, 466.5) and the frame's
	/// hotSpot (361, 439.5) are both placed at the centre (375, 456.5), which the idle child also
	/// uses for hotSpot and pos.
	/// </summary>
	public CompositionSequence CreateCompositionWINDOWS_600_800()
	{
		CompositionSequence mainSequence = CompositionSequence.Create();
		float duration = 6f;
		mainSequence.duration = duration;
		mainSequence.width = 750;
		mainSequence.height = 913;
		mainSequence.cyclic = true;

		CompositionElement ppel = null;
		Animator animator = null;
		float z = -1f;
		Dictionary<string, string> parentsInfo = new Dictionary<string, string>();

		ppel = CreateCompositionItem( "gui/zoom/tall/shadow", "shadow_3", parentsInfo);
		ppel.name = "shadow_3";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(389.5f, 466.5f);
		ppel.Resize();
		ppel.pos = new Vector2(375, 456.5f);
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/tall/frame", "frame_2", parentsInfo);
		ppel.name = "frame_2";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(361, 439.5f);
		ppel.Resize();
		ppel.pos = new Vector2(375, 456.5f);
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		animator.Play();


		ppel = CreateCompositionidleTall();
		ppel.name = "idle_1";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(375, 456.5f);
		ppel.pos = new Vector2(375, 456.5f);
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		animator.Play();

		ResolveParentInfo(parentsInfo, mainSequence);
		mainSequence.Play();

		return mainSequence;
	}

	/// <summary>
	/// Twenty-nine items: fourteen frame_light_layer textures, 15 down to 2, and fifteen copies of
	/// one green_light_point texture with hotSpot (18.5, 18). Every key list starts at 0 and ends
	/// at 5.967 s. Most copies sit near a frame layer of similar position.
	/// </summary>
	public CompositionSequence CreateCompositionidleTall()
	{
		CompositionSequence mainSequence = CompositionSequence.Create();
		float duration = 6f;
		mainSequence.duration = duration;
		mainSequence.width = 750;
		mainSequence.height = 913;
		mainSequence.cyclic = true;

		CompositionElement ppel = null;
		Animator animator = null;
		float z = -1f;
		Dictionary<string, string> parentsInfo = new Dictionary<string, string>();

		ppel = CreateCompositionItem( "gui/zoom/tall/frame_light_layer_15", "frame_light_layer_15_29", parentsInfo);
		ppel.name = "frame_light_layer_15_29";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(9.5f, 8.5f);
		ppel.Resize();
		ppel.pos = new Vector2(45.5f, 768.5f);
		ppel.opacity = 0.6421621f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		// The start 0.642 is the lowest value of this track. After the peak at 3.067 s, a single
		// 2.9 s segment brings it back down.
		animator.SetKey(Animator.Trace.Opacity, 0, 0.642f);
		animator.SetKey(Animator.Trace.Opacity, 0.678f, 0.862f);
		animator.SetKey(Animator.Trace.Opacity, 1.491f, 0.72f);
		animator.SetKey(Animator.Trace.Opacity, 3.067f, 1f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 0.642f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/tall/frame_light_layer_14", "frame_light_layer_14_28", parentsInfo);
		ppel.name = "frame_light_layer_14_28";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(19.5f, 19.5f);
		ppel.Resize();
		ppel.pos = new Vector2(34.25f, 537);
		ppel.opacity = 0.6421621f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		animator.SetKey(Animator.Trace.Opacity, 0, 0.642f);
		// Same starting opacity as layer 15. The longest segment is the 2.4 s fall from 0.979 to
		// 0.491.
		animator.SetKey(Animator.Trace.Opacity, 1.667f, 0.979f);
		animator.SetKey(Animator.Trace.Opacity, 4.067f, 0.491f);
		animator.SetKey(Animator.Trace.Opacity, 5.3f, 0.861f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 0.642f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/tall/frame_light_layer_13", "frame_light_layer_13_27", parentsInfo);
		ppel.name = "frame_light_layer_13_27";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(16, 12.5f);
		ppel.Resize();
		ppel.pos = new Vector2(42.75f, 313);
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		// No opacity assignment; the track begins and ends at 1. The final rise from 0.48 to 1
		// spans 2.1 s.
		animator.SetKey(Animator.Trace.Opacity, 0, 1f);
		animator.SetKey(Animator.Trace.Opacity, 1.3f, 0.607f);
		animator.SetKey(Animator.Trace.Opacity, 2.367f, 0.881f);
		animator.SetKey(Animator.Trace.Opacity, 3.867f, 0.48f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 1f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/tall/frame_light_layer_12", "frame_light_layer_12_26", parentsInfo);
		ppel.name = "frame_light_layer_12_26";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(10, 10.5f);
		ppel.Resize();
		ppel.pos = new Vector2(46, 105.5f);
		ppel.opacity = 0.5399669f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		// Alternates roughly every second, with intervals of 1.044, 0.823, 1, 0.96, 0.973 and
		// 1.167 s.
		animator.SetKey(Animator.Trace.Opacity, 0, 0.54f);
		animator.SetKey(Animator.Trace.Opacity, 1.044f, 0.78f);
		animator.SetKey(Animator.Trace.Opacity, 1.867f, 0.592f);
		animator.SetKey(Animator.Trace.Opacity, 2.867f, 0.916f);
		animator.SetKey(Animator.Trace.Opacity, 3.827f, 0.533f);
		animator.SetKey(Animator.Trace.Opacity, 4.8f, 0.827f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 0.54f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/tall/frame_light_layer_11", "frame_light_layer_11_25", parentsInfo);
		ppel.name = "frame_light_layer_11_25";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(13, 13.5f);
		ppel.Resize();
		ppel.pos = new Vector2(173, 43.5f);
		ppel.opacity = 0.4968452f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		// The start 0.4968452 is also the lowest key of this track. The high is 0.991 at 3.833 s.
		animator.SetKey(Animator.Trace.Opacity, 0, 0.497f);
		animator.SetKey(Animator.Trace.Opacity, 1.467f, 0.812f);
		animator.SetKey(Animator.Trace.Opacity, 2.533f, 0.68f);
		animator.SetKey(Animator.Trace.Opacity, 3.833f, 0.991f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 0.497f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/tall/frame_light_layer_10", "frame_light_layer_10_24", parentsInfo);
		ppel.name = "frame_light_layer_10_24";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(18.5f, 20);
		ppel.Resize();
		ppel.pos = new Vector2(475.5f, 40);
		ppel.opacity = 0.45668817f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		// The first three intervals are equal, 1.165 s each, before a 2.472 s fall from 0.827.
		animator.SetKey(Animator.Trace.Opacity, 0, 0.457f);
		animator.SetKey(Animator.Trace.Opacity, 1.165f, 1f);
		animator.SetKey(Animator.Trace.Opacity, 2.33f, 0.49f);
		animator.SetKey(Animator.Trace.Opacity, 3.495f, 0.827f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 0.457f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/tall/frame_light_layer_9", "frame_light_layer_9_23", parentsInfo);
		ppel.name = "frame_light_layer_9_23";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(27.5f, 22);
		ppel.Resize();
		ppel.pos = new Vector2(696, 63.25f);
		// Shares the assigned 0.45668817 with layer 10 and with green_light_point copies 7 and 5,
		// though all four have different key lists.
		ppel.opacity = 0.45668817f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		animator.SetKey(Animator.Trace.Opacity, 0, 0.457f);
		animator.SetKey(Animator.Trace.Opacity, 1.729f, 1f);
		animator.SetKey(Animator.Trace.Opacity, 3.065f, 0.678f);
		animator.SetKey(Animator.Trace.Opacity, 4f, 0.912f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 0.457f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/tall/frame_light_layer_8", "frame_light_layer_8_22", parentsInfo);
		ppel.name = "frame_light_layer_8_22";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(19, 24.5f);
		ppel.Resize();
		ppel.pos = new Vector2(681.25f, 218.75f);
		ppel.opacity = 0.7859442f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		// Never reaches 1; the high is 0.864 at 2.386 s. The low of 0.444 at 4.426 s leaves 1.541
		// s to rise 0.342 back to 0.786.
		animator.SetKey(Animator.Trace.Opacity, 0, 0.786f);
		animator.SetKey(Animator.Trace.Opacity, 0.918f, 0.611f);
		animator.SetKey(Animator.Trace.Opacity, 2.386f, 0.864f);
		animator.SetKey(Animator.Trace.Opacity, 4.426f, 0.444f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 0.786f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/tall/frame_light_layer_7", "frame_light_layer_7_21", parentsInfo);
		ppel.name = "frame_light_layer_7_21";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(16, 14);
		ppel.Resize();
		ppel.pos = new Vector2(703.5f, 469);
		ppel.opacity = 0.6328299f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		// Seven keys, peaking at 0.998 at 2.4 s. The copies 8 and 7 placed beside it at (708,
		// 473.75) carry their own tracks.
		animator.SetKey(Animator.Trace.Opacity, 0, 0.633f);
		animator.SetKey(Animator.Trace.Opacity, 0.651f, 0.868f);
		animator.SetKey(Animator.Trace.Opacity, 1.431f, 0.716f);
		animator.SetKey(Animator.Trace.Opacity, 2.4f, 0.998f);
		animator.SetKey(Animator.Trace.Opacity, 3.967f, 0.563f);
		animator.SetKey(Animator.Trace.Opacity, 5.167f, 0.865f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 0.633f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/tall/frame_light_layer_6", "frame_light_layer_6_20", parentsInfo);
		ppel.name = "frame_light_layer_6_20";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(14, 17);
		ppel.Resize();
		ppel.pos = new Vector2(690, 643.5f);
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		// No opacity assignment. The two long segments are the 2.167 s fall to 0.455 and the 2 s
		// rise to 0.995.
		animator.SetKey(Animator.Trace.Opacity, 0, 1f);
		animator.SetKey(Animator.Trace.Opacity, 2.167f, 0.455f);
		animator.SetKey(Animator.Trace.Opacity, 4.167f, 0.995f);
		animator.SetKey(Animator.Trace.Opacity, 5.367f, 0.753f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 1f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/tall/frame_light_layer_5", "frame_light_layer_5_19", parentsInfo);
		ppel.name = "frame_light_layer_5_19";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(14, 11);
		ppel.Resize();
		ppel.pos = new Vector2(690.25f, 769);
		ppel.opacity = 0.75072026f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		// The first three intervals last about 1, 0.8 and 1 s, and the peak of 0.975 comes at
		// 4.267 s.
		animator.SetKey(Animator.Trace.Opacity, 0, 0.751f);
		animator.SetKey(Animator.Trace.Opacity, 1.001f, 0.475f);
		animator.SetKey(Animator.Trace.Opacity, 1.801f, 0.817f);
		animator.SetKey(Animator.Trace.Opacity, 2.802f, 0.635f);
		animator.SetKey(Animator.Trace.Opacity, 4.267f, 0.975f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 0.751f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/tall/frame_light_layer_4", "frame_light_layer_4_18", parentsInfo);
		ppel.name = "frame_light_layer_4_18";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(10, 11.5f);
		ppel.Resize();
		ppel.pos = new Vector2(593.5f, 881);
		ppel.opacity = 0.52355385f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		// The lowest key is 0.38 at 2.033 s, and the longest rise takes 2.367 s to reach 1 at 4.4
		// s.
		animator.SetKey(Animator.Trace.Opacity, 0, 0.524f);
		animator.SetKey(Animator.Trace.Opacity, 0.909f, 0.758f);
		animator.SetKey(Animator.Trace.Opacity, 2.033f, 0.38f);
		animator.SetKey(Animator.Trace.Opacity, 4.4f, 1f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 0.524f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/tall/frame_light_layer_3", "frame_light_layer_3_17", parentsInfo);
		ppel.name = "frame_light_layer_3_17";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(9, 7);
		ppel.Resize();
		ppel.pos = new Vector2(445.5f, 871.75f);
		ppel.opacity = 0.7200959f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		// A narrow range, from 0.71 to 0.955, so this layer changes less than its neighbours.
		animator.SetKey(Animator.Trace.Opacity, 0, 0.72f);
		animator.SetKey(Animator.Trace.Opacity, 0.9f, 0.871f);
		animator.SetKey(Animator.Trace.Opacity, 1.9f, 0.71f);
		animator.SetKey(Animator.Trace.Opacity, 4.1f, 0.955f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 0.72f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/tall/frame_light_layer_2", "frame_light_layer_2_16", parentsInfo);
		ppel.name = "frame_light_layer_2_16";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(12.5f, 13.5f);
		ppel.Resize();
		ppel.pos = new Vector2(210, 872.5f);
		ppel.opacity = 0.7329056f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		// Falls by 0.333 in the first 0.9 s, down to 0.4, then alternates up to 0.932 at 5 s.
		animator.SetKey(Animator.Trace.Opacity, 0, 0.733f);
		animator.SetKey(Animator.Trace.Opacity, 0.9f, 0.4f);
		animator.SetKey(Animator.Trace.Opacity, 1.967f, 0.795f);
		animator.SetKey(Animator.Trace.Opacity, 3.178f, 0.607f);
		animator.SetKey(Animator.Trace.Opacity, 5, 0.932f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 0.733f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/tall/green_light_point", "green_light_point_15", parentsInfo);
		ppel.name = "green_light_point_15";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		// One of two copies at full size, the other being copy 10. It sits beside layer 14 at
		// (35.5, 534).
		ppel.hotSpot = new Vector2(18.5f, 18);
		ppel.Resize();
		ppel.pos = new Vector2(35.5f, 534);
		ppel.opacity = 0.7329056f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		animator.SetKey(Animator.Trace.Opacity, 0, 0.733f);
		animator.SetKey(Animator.Trace.Opacity, 1.2f, 0.48f);
		animator.SetKey(Animator.Trace.Opacity, 2.9f, 0.825f);
		animator.SetKey(Animator.Trace.Opacity, 4.221f, 0.616f);
		animator.SetKey(Animator.Trace.Opacity, 5.3f, 0.852f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 0.733f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/tall/green_light_point", "green_light_point_14", parentsInfo);
		ppel.name = "green_light_point_14";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(18.5f, 18);
		ppel.Resize();
		ppel.pos = new Vector2(40.25f, 313.25f);
		ppel.scale = new Vector2(0.595f, 0.595f);
		ppel.opacity = 0.64638174f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		animator.SetKey(Animator.Trace.Opacity, 0, 0.646f);
		// Sits beside layer 13 at scale 0.595 and peaks at 0.997 at 4.333 s, after a 2.606 s rise
		// from 0.617.
		animator.SetKey(Animator.Trace.Opacity, 0.863f, 0.838f);
		animator.SetKey(Animator.Trace.Opacity, 1.727f, 0.617f);
		animator.SetKey(Animator.Trace.Opacity, 4.333f, 0.997f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 0.72f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/tall/green_light_point", "green_light_point_13", parentsInfo);
		ppel.name = "green_light_point_13";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(18.5f, 18);
		ppel.Resize();
		ppel.pos = new Vector2(44.625f, 110.75f);
		ppel.scale = new Vector2(0.4f, 0.4f);
		ppel.opacity = 0.52355385f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		// Seven keys spaced about 0.9 s apart for the first four intervals, at scale 0.4, near
		// layer 12 at (46, 105.5).
		animator.SetKey(Animator.Trace.Opacity, 0, 0.524f);
		animator.SetKey(Animator.Trace.Opacity, 0.767f, 0.839f);
		animator.SetKey(Animator.Trace.Opacity, 1.633f, 0.626f);
		animator.SetKey(Animator.Trace.Opacity, 2.6f, 0.904f);
		animator.SetKey(Animator.Trace.Opacity, 3.619f, 0.62f);
		animator.SetKey(Animator.Trace.Opacity, 4.5f, 0.955f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 0.524f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/tall/green_light_point", "green_light_point_12", parentsInfo);
		ppel.name = "green_light_point_12";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(18.5f, 18);
		ppel.Resize();
		ppel.pos = new Vector2(171.25f, 40.125f);
		ppel.scale = new Vector2(0.5f, 0.5f);
		ppel.opacity = 0.75072026f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		// Scale 0.5 beside layer 11. The peak of 0.969 at 3.661 s is followed by a 1.639 s fall to
		// 0.642.
		animator.SetKey(Animator.Trace.Opacity, 0, 0.751f);
		animator.SetKey(Animator.Trace.Opacity, 0.667f, 0.85f);
		animator.SetKey(Animator.Trace.Opacity, 2f, 0.536f);
		animator.SetKey(Animator.Trace.Opacity, 3.661f, 0.969f);
		animator.SetKey(Animator.Trace.Opacity, 5.3f, 0.642f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 0.751f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/tall/green_light_point", "green_light_point_11", parentsInfo);
		ppel.name = "green_light_point_11";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(18.5f, 18);
		ppel.Resize();
		ppel.pos = new Vector2(475.75f, 36);
		ppel.scale = new Vector2(0.73f, 0.73f);
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		// No opacity assignment, and the track reaches 1 three times: at the start, at 3.5 s and
		// at the end.
		animator.SetKey(Animator.Trace.Opacity, 0, 1f);
		animator.SetKey(Animator.Trace.Opacity, 1.388f, 0.441f);
		animator.SetKey(Animator.Trace.Opacity, 3.5f, 1f);
		animator.SetKey(Animator.Trace.Opacity, 5.229f, 0.718f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 1f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/tall/green_light_point", "green_light_point_10", parentsInfo);
		ppel.name = "green_light_point_10";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(18.5f, 18);
		ppel.Resize();
		ppel.pos = new Vector2(701, 68.25f);
		ppel.opacity = 0.5609906f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		// Full size like copy 15, beside layer 9. It takes 2.24 s to fall from 1 to 0.52.
		animator.SetKey(Animator.Trace.Opacity, 0, 0.561f);
		animator.SetKey(Animator.Trace.Opacity, 1.867f, 1f);
		animator.SetKey(Animator.Trace.Opacity, 4.107f, 0.52f);
		animator.SetKey(Animator.Trace.Opacity, 5.133f, 0.847f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 0.561f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/tall/green_light_point", "green_light_point_9", parentsInfo);
		ppel.name = "green_light_point_9";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(18.5f, 18);
		ppel.Resize();
		ppel.pos = new Vector2(686.625f, 214.875f);
		ppel.scale = new Vector2(0.85f, 0.85f);
		// 0.37293684 is the lowest starting opacity of the twenty-nine items, with seven keys up
		// to 0.989 at 4.567 s.
		ppel.opacity = 0.37293684f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		animator.SetKey(Animator.Trace.Opacity, 0, 0.373f);
		animator.SetKey(Animator.Trace.Opacity, 0.71f, 0.697f);
		animator.SetKey(Animator.Trace.Opacity, 1.511f, 0.411f);
		animator.SetKey(Animator.Trace.Opacity, 2.557f, 0.883f);
		animator.SetKey(Animator.Trace.Opacity, 3.407f, 0.533f);
		animator.SetKey(Animator.Trace.Opacity, 4.567f, 0.989f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 0.373f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/tall/green_light_point", "green_light_point_8", parentsInfo);
		ppel.name = "green_light_point_8";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(18.5f, 18);
		ppel.Resize();
		ppel.pos = new Vector2(708, 473.75f);
		ppel.scale = new Vector2(0.7f, 0.7f);
		// Same pos (708, 473.75) and scale 0.7 as copy 7, which follows. The two differ only in
		// opacity track and depth.
		ppel.opacity = 0.7859442f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		animator.SetKey(Animator.Trace.Opacity, 0, 0.786f);
		animator.SetKey(Animator.Trace.Opacity, 0.757f, 0.469f);
		animator.SetKey(Animator.Trace.Opacity, 2.595f, 0.909f);
		animator.SetKey(Animator.Trace.Opacity, 4.033f, 0.614f);
		animator.SetKey(Animator.Trace.Opacity, 5.167f, 0.989f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 0.786f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/tall/green_light_point", "green_light_point_7", parentsInfo);
		ppel.name = "green_light_point_7";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(18.5f, 18);
		ppel.Resize();
		ppel.pos = new Vector2(708, 473.75f);
		ppel.scale = new Vector2(0.7f, 0.7f);
		// Copy 7 is added after copy 8, so it gets the lower z of the two stacked copies. It falls
		// to 0.286 at 3.733 s.
		ppel.opacity = 0.45668817f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		animator.SetKey(Animator.Trace.Opacity, 0, 0.457f);
		animator.SetKey(Animator.Trace.Opacity, 1.333f, 0.982f);
		animator.SetKey(Animator.Trace.Opacity, 3.733f, 0.286f);
		animator.SetKey(Animator.Trace.Opacity, 5.033f, 0.681f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 0.457f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/tall/green_light_point", "green_light_point_6", parentsInfo);
		ppel.name = "green_light_point_6";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(18.5f, 18);
		ppel.Resize();
		ppel.pos = new Vector2(690.5f, 638.75f);
		ppel.scale = new Vector2(0.58f, 0.58f);
		// No opacity assignment, scale 0.58. The track never goes below 0.531 and ends with a
		// 2.758 s rise to 1.
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		animator.SetKey(Animator.Trace.Opacity, 0, 1f);
		animator.SetKey(Animator.Trace.Opacity, 1.037f, 0.624f);
		animator.SetKey(Animator.Trace.Opacity, 2.09f, 0.812f);
		animator.SetKey(Animator.Trace.Opacity, 3.209f, 0.531f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 1f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/tall/green_light_point", "green_light_point_5", parentsInfo);
		ppel.name = "green_light_point_5";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(18.5f, 18);
		ppel.Resize();
		ppel.pos = new Vector2(694.25f, 767.875f);
		ppel.scale = new Vector2(0.4f, 0.4f);
		ppel.opacity = 0.45668817f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		animator.SetKey(Animator.Trace.Opacity, 0, 0.457f);
		animator.SetKey(Animator.Trace.Opacity, 1.567f, 1f);
		// Two deep dips, 0.264 at 3.233 s and 0.186 at 5.267 s; 0.186 is the lowest key in this
		// sequence.
		animator.SetKey(Animator.Trace.Opacity, 3.233f, 0.264f);
		animator.SetKey(Animator.Trace.Opacity, 4.067f, 0.661f);
		animator.SetKey(Animator.Trace.Opacity, 5.267f, 0.186f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 0.457f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/tall/green_light_point", "green_light_point_4", parentsInfo);
		ppel.name = "green_light_point_4";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(18.5f, 18);
		ppel.Resize();
		ppel.pos = new Vector2(591.875f, 883.25f);
		ppel.scale = new Vector2(0.52f, 0.52f);
		ppel.opacity = 0.4968452f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		animator.SetKey(Animator.Trace.Opacity, 0, 0.497f);
		// Slowest first rise here: 2 s from 0.497 to 0.986.
		animator.SetKey(Animator.Trace.Opacity, 2f, 0.986f);
		animator.SetKey(Animator.Trace.Opacity, 3.633f, 0.618f);
		animator.SetKey(Animator.Trace.Opacity, 4.967f, 0.778f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 0.497f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/tall/green_light_point", "green_light_point_3", parentsInfo);
		ppel.name = "green_light_point_3";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(18.5f, 18);
		ppel.Resize();
		ppel.pos = new Vector2(446.063f, 872);
		// 0.36 is the smallest scale among these copies, and the track ranges from 0.443 to 0.872.
		ppel.scale = new Vector2(0.36f, 0.36f);
		ppel.opacity = 0.53371084f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		animator.SetKey(Animator.Trace.Opacity, 0, 0.534f);
		animator.SetKey(Animator.Trace.Opacity, 1.567f, 0.872f);
		animator.SetKey(Animator.Trace.Opacity, 3.733f, 0.443f);
		animator.SetKey(Animator.Trace.Opacity, 5.033f, 0.732f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 0.534f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/tall/green_light_point", "green_light_point_2", parentsInfo);
		ppel.name = "green_light_point_2";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(18.5f, 18);
		ppel.Resize();
		ppel.pos = new Vector2(209.438f, 877.313f);
		ppel.scale = new Vector2(0.56f, 0.56f);
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		// No opacity assignment. pos uses three decimals, (209.438, 877.313), close to layer 2 at
		// (210, 872.5).
		animator.SetKey(Animator.Trace.Opacity, 0, 1f);
		animator.SetKey(Animator.Trace.Opacity, 1.036f, 0.663f);
		animator.SetKey(Animator.Trace.Opacity, 2.433f, 0.889f);
		animator.SetKey(Animator.Trace.Opacity, 3.833f, 0.439f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 1f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/tall/green_light_point", "green_light_point_1", parentsInfo);
		ppel.name = "green_light_point_1";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(18.5f, 18);
		ppel.Resize();
		// Added last, so it gets the lowest z here. It sits near layer 15 at (45.5, 768.5) and
		// shares that layer's starting 0.642.
		ppel.pos = new Vector2(41.938f, 770.188f);
		ppel.scale = new Vector2(0.46f, 0.46f);
		ppel.opacity = 0.6421621f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		animator.SetKey(Animator.Trace.Opacity, 0, 0.642f);
		animator.SetKey(Animator.Trace.Opacity, 1.567f, 0.969f);
		animator.SetKey(Animator.Trace.Opacity, 4.067f, 0.502f);
		animator.SetKey(Animator.Trace.Opacity, 5.3f, 0.834f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 0.642f);
		animator.Play();

		ResolveParentInfo(parentsInfo, mainSequence);
		mainSequence.Play();

		return mainSequence;
	}

    /// <summary>
    /// Places the 976 by 730 border: hotSpot becomes (488, 365) and pos is (970, 540).
    /// </summary>
    private void ShowWideWindowAnimation()
    {
		CompositionSequence window_animation = CreateCompositionWINDOWS_800_600();
		Transform cr_mgr_transform = window_animation.transform;
		Transform watchPlayer = m_zoom.gameObject.transform;
		
		window_animation.transform.parent = watchPlayer;
		cr_mgr_transform.parent = watchPlayer;
		window_animation.name = "window_animation";
		window_animation.hotSpot = new Vector2(window_animation.width / 2f, window_animation.height / 2f);
		window_animation.pos = new Vector2(970f, 540f);
		window_animation.CorrectChildPosForHotSpot();
		window_animation.z = -905f;
		window_animation.manualUpdate = false;
    }

	/// <summary>
	/// The outer wide border is 976 by 730. The shadow and the idle child use the centre (488, 365)
	/// for both hotSpot and pos, and the frame's hotSpot (461, 339) is placed at that same centre.
	/// </summary>
	public CompositionSequence CreateCompositionWINDOWS_800_600()
	{
		CompositionSequence mainSequence = CompositionSequence.Create();
		float duration = 6f;
		mainSequence.duration = duration;
		mainSequence.width = 976;
		mainSequence.height = 730;
		mainSequence.cyclic = true;

		CompositionElement ppel = null;
		Animator animator = null;
		float z = -1f;
		Dictionary<string, string> parentsInfo = new Dictionary<string, string>();

		ppel = CreateCompositionItem( "gui/zoom/wide/shadow", "shadow_3", parentsInfo);
		ppel.name = "shadow_3";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(488, 365);
		ppel.Resize();
		ppel.pos = new Vector2(488, 365);
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/wide/frame", "frame_2", parentsInfo);
		ppel.name = "frame_2";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(461, 339);
		ppel.Resize();
		ppel.pos = new Vector2(488, 365);
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		animator.Play();


		ppel = CreateCompositionidleWide();
		ppel.name = "idle_1";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(488, 365);
		ppel.pos = new Vector2(488, 365);
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		animator.Play();

		ResolveParentInfo(parentsInfo, mainSequence);
		mainSequence.Play();

		return mainSequence;
	}

	/// <summary>
	/// The same twenty-four names, scales, opacities and key lists as the square-big idle builder,
	/// laid out for 976 by 730. Items on the low-x side keep nearly the same x. Items on the high-x
	/// side move out by about 197: green_frame_layer_8 goes from 713.25 to 910, and layer 6 from
	/// 712.5 to 909.5.
	/// </summary>
	public CompositionSequence CreateCompositionidleWide()
	{
		CompositionSequence mainSequence = CompositionSequence.Create();
		float duration = 6f;
		mainSequence.duration = duration;
		mainSequence.width = 976;
		mainSequence.height = 730;
		mainSequence.cyclic = true;

		CompositionElement ppel = null;
		Animator animator = null;
		float z = -1f;
		Dictionary<string, string> parentsInfo = new Dictionary<string, string>();

		ppel = CreateCompositionItem( "gui/zoom/wide/green_frame_layer_13", "green_frame_layer_13_24", parentsInfo);
		ppel.name = "green_frame_layer_13_24";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(6, 7);
		ppel.Resize();
		// At (57.5, 576.875), 2.625 lower in x than the square-big placement. green_light_1, the
		// last item, replays this track.
		ppel.pos = new Vector2(57.5f, 576.875f);
		ppel.opacity = 0.5629847f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		animator.SetKey(Animator.Trace.Opacity, 0, 0.563f);
		animator.SetKey(Animator.Trace.Opacity, 1.1f, 0.83f);
		animator.SetKey(Animator.Trace.Opacity, 2.033f, 0.708f);
		animator.SetKey(Animator.Trace.Opacity, 2.967f, 0.881f);
		animator.SetKey(Animator.Trace.Opacity, 4.233f, 0.54f);
		animator.SetKey(Animator.Trace.Opacity, 5.1f, 0.749f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 0.563f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/wide/green_frame_layer_12", "green_frame_layer_12_23", parentsInfo);
		ppel.name = "green_frame_layer_12_23";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(17, 18);
		ppel.Resize();
		// The range is 0.563 to 0.994, with the peak reached 1.133 s in.
		ppel.pos = new Vector2(48, 474);
		ppel.opacity = 0.5629847f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		animator.SetKey(Animator.Trace.Opacity, 0, 0.563f);
		animator.SetKey(Animator.Trace.Opacity, 1.133f, 0.994f);
		animator.SetKey(Animator.Trace.Opacity, 2.333f, 0.598f);
		animator.SetKey(Animator.Trace.Opacity, 3.067f, 0.908f);
		animator.SetKey(Animator.Trace.Opacity, 4.2f, 0.689f);
		animator.SetKey(Animator.Trace.Opacity, 5.033f, 0.894f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 0.563f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/wide/green_frame_layer_11", "green_frame_layer_11_22", parentsInfo);
		ppel.name = "green_frame_layer_11_22";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(9, 9.5f);
		ppel.Resize();
		ppel.pos = new Vector2(60.5f, 115);
		ppel.opacity = 0.8136512f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		// The first dip, to 0.537 at 0.833 s, is followed by a full second rising to 0.833.
		animator.SetKey(Animator.Trace.Opacity, 0, 0.814f);
		animator.SetKey(Animator.Trace.Opacity, 0.833f, 0.537f);
		animator.SetKey(Animator.Trace.Opacity, 1.833f, 0.833f);
		animator.SetKey(Animator.Trace.Opacity, 2.8f, 0.698f);
		animator.SetKey(Animator.Trace.Opacity, 4.167f, 0.996f);
		animator.SetKey(Animator.Trace.Opacity, 5.167f, 0.705f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 0.814f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/wide/green_frame_layer_10", "green_frame_layer_10_21", parentsInfo);
		ppel.name = "green_frame_layer_10_21";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(9, 8.5f);
		ppel.Resize();
		ppel.pos = new Vector2(187, 48.5f);
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		// No opacity assignment. The low of 0.521 at 3.267 s is reached by dropping 0.409 from
		// 0.93 in 1.334 s.
		animator.SetKey(Animator.Trace.Opacity, 0, 1f);
		animator.SetKey(Animator.Trace.Opacity, 1f, 0.694f);
		animator.SetKey(Animator.Trace.Opacity, 1.933f, 0.93f);
		animator.SetKey(Animator.Trace.Opacity, 3.267f, 0.521f);
		animator.SetKey(Animator.Trace.Opacity, 4.2f, 0.956f);
		animator.SetKey(Animator.Trace.Opacity, 5.167f, 0.705f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 1f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/wide/green_frame_layer_9", "green_frame_layer_9_20", parentsInfo);
		ppel.name = "green_frame_layer_9_20";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(13, 12.5f);
		ppel.Resize();
		// x 723, 196.75 more than in the square-big sequence, because the sequence is wider.
		ppel.pos = new Vector2(723, 45.5f);
		ppel.opacity = 0.7521423f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		animator.SetKey(Animator.Trace.Opacity, 0, 0.752f);
		animator.SetKey(Animator.Trace.Opacity, 0.833f, 0.909f);
		animator.SetKey(Animator.Trace.Opacity, 2.117f, 0.59f);
		animator.SetKey(Animator.Trace.Opacity, 3.133f, 0.952f);
		animator.SetKey(Animator.Trace.Opacity, 4.438f, 0.683f);
		animator.SetKey(Animator.Trace.Opacity, 5.032f, 1f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 0.752f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/wide/green_frame_layer_8", "green_frame_layer_8_19", parentsInfo);
		ppel.name = "green_frame_layer_8_19";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(23, 20);
		ppel.Resize();
		// At (910, 73), on the high-x side.
		ppel.pos = new Vector2(910, 73);
		ppel.opacity = 0.6211712f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		animator.SetKey(Animator.Trace.Opacity, 0, 0.621f);
		animator.SetKey(Animator.Trace.Opacity, 1.288f, 1f);
		animator.SetKey(Animator.Trace.Opacity, 2.633f, 0.605f);
		animator.SetKey(Animator.Trace.Opacity, 3.6f, 0.728f);
		animator.SetKey(Animator.Trace.Opacity, 4.367f, 0.531f);
		animator.SetKey(Animator.Trace.Opacity, 4.967f, 0.851f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 0.621f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/wide/green_frame_layer_7", "green_frame_layer_7_18", parentsInfo);
		ppel.name = "green_frame_layer_7_18";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(14, 14);
		ppel.Resize();
		// Starts at 0.4125053, the lowest start here, and reaches 1 by 1.288 s.
		ppel.pos = new Vector2(895.5f, 225);
		ppel.opacity = 0.4125053f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		animator.SetKey(Animator.Trace.Opacity, 0, 0.413f);
		animator.SetKey(Animator.Trace.Opacity, 1.288f, 1f);
		animator.SetKey(Animator.Trace.Opacity, 2.117f, 0.59f);
		animator.SetKey(Animator.Trace.Opacity, 2.9f, 0.964f);
		animator.SetKey(Animator.Trace.Opacity, 4.373f, 0.499f);
		animator.SetKey(Animator.Trace.Opacity, 4.967f, 0.851f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 0.413f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/wide/green_frame_layer_6", "green_frame_layer_6_17", parentsInfo);
		ppel.name = "green_frame_layer_6_17";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(14.5f, 14.5f);
		ppel.Resize();
		// At (909.5, 521.5), next to green_light_5 at (914, 517.75).
		ppel.pos = new Vector2(909.5f, 521.5f);
		ppel.opacity = 0.6793404f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		animator.SetKey(Animator.Trace.Opacity, 0, 0.679f);
		animator.SetKey(Animator.Trace.Opacity, 1.331f, 0.987f);
		animator.SetKey(Animator.Trace.Opacity, 2.219f, 0.557f);
		animator.SetKey(Animator.Trace.Opacity, 3.185f, 0.883f);
		animator.SetKey(Animator.Trace.Opacity, 4.19f, 0.611f);
		animator.SetKey(Animator.Trace.Opacity, 5.117f, 0.862f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 0.679f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/wide/green_frame_layer_5", "green_frame_layer_5_16", parentsInfo);
		ppel.name = "green_frame_layer_5_16";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(10, 9.5f);
		ppel.Resize();
		// Its seven keys are replayed by green_light_9 at (186.25, 47.75).
		ppel.pos = new Vector2(904.5f, 576.75f);
		ppel.opacity = 0.6793404f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		animator.SetKey(Animator.Trace.Opacity, 0, 0.679f);
		animator.SetKey(Animator.Trace.Opacity, 0.733f, 0.83f);
		animator.SetKey(Animator.Trace.Opacity, 1.467f, 0.579f);
		animator.SetKey(Animator.Trace.Opacity, 2.817f, 0.964f);
		animator.SetKey(Animator.Trace.Opacity, 3.974f, 0.692f);
		animator.SetKey(Animator.Trace.Opacity, 4.968f, 0.952f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 0.679f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/wide/green_frame_layer_4", "green_frame_layer_4_15", parentsInfo);
		ppel.name = "green_frame_layer_4_15";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(7.5f, 8.5f);
		ppel.Resize();
		// x 805, the layer near green_light_3 at (804.5, 691.25).
		ppel.pos = new Vector2(805f, 690.5f);
		ppel.opacity = 0.728092f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		animator.SetKey(Animator.Trace.Opacity, 0, 0.728f);
		animator.SetKey(Animator.Trace.Opacity, 0.833f, 0.475f);
		animator.SetKey(Animator.Trace.Opacity, 1.7f, 0.94f);
		animator.SetKey(Animator.Trace.Opacity, 2.733f, 0.522f);
		animator.SetKey(Animator.Trace.Opacity, 3.862f, 1f);
		animator.SetKey(Animator.Trace.Opacity, 5.2f, 0.495f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 0.728f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/wide/green_frame_layer_3", "green_frame_layer_3_14", parentsInfo);
		ppel.name = "green_frame_layer_3_14";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(7.5f, 6.5f);
		ppel.Resize();
		// Shares the start 0.8265452 with layer 2. Its track is replayed by green_light_11 at
		// (57.5, 576.5).
		ppel.pos = new Vector2(355.75f, 681.25f);
		ppel.opacity = 0.8265452f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		animator.SetKey(Animator.Trace.Opacity, 0, 0.827f);
		animator.SetKey(Animator.Trace.Opacity, 0.776f, 0.576f);
		animator.SetKey(Animator.Trace.Opacity, 1.767f, 0.852f);
		animator.SetKey(Animator.Trace.Opacity, 2.624f, 0.512f);
		animator.SetKey(Animator.Trace.Opacity, 4.167f, 0.996f);
		animator.SetKey(Animator.Trace.Opacity, 5.267f, 0.556f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 0.827f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/wide/green_frame_layer_2", "green_frame_layer_2_13", parentsInfo);
		ppel.name = "green_frame_layer_2_13";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(10.5f, 8.5f);
		ppel.Resize();
		// At (222.5, 683), one unit from green_light_1 at (222.5, 684).
		ppel.pos = new Vector2(222.5f, 683);
		ppel.opacity = 0.8265452f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		animator.SetKey(Animator.Trace.Opacity, 0, 0.827f);
		animator.SetKey(Animator.Trace.Opacity, 0.6f, 0.631f);
		animator.SetKey(Animator.Trace.Opacity, 2.067f, 0.99f);
		animator.SetKey(Animator.Trace.Opacity, 3.333f, 0.591f);
		animator.SetKey(Animator.Trace.Opacity, 4.267f, 0.832f);
		animator.SetKey(Animator.Trace.Opacity, 5.267f, 0.556f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 0.827f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/wide/green_light", "green_light_12", parentsInfo);
		ppel.name = "green_light_12";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(26, 25.5f);
		ppel.Resize();
		// The only green_light copy without a scale. It falls to 0.347 at 5.139 s, 0.828 s before
		// the end.
		ppel.pos = new Vector2(51.25f, 471.25f);
		ppel.opacity = 0.74759877f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		animator.SetKey(Animator.Trace.Opacity, 0, 0.748f);
		animator.SetKey(Animator.Trace.Opacity, 1.3f, 1f);
		animator.SetKey(Animator.Trace.Opacity, 2.467f, 0.601f);
		animator.SetKey(Animator.Trace.Opacity, 3.8f, 0.786f);
		animator.SetKey(Animator.Trace.Opacity, 5.139f, 0.347f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 0.748f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/wide/green_light", "green_light_11", parentsInfo);
		ppel.name = "green_light_11";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(26, 25.5f);
		ppel.Resize();
		ppel.pos = new Vector2(57.5f, 576.5f);
		// Replays layer 3's track at scale 0.404, sitting at (57.5, 576.5) beside layer 13.
		ppel.scale = new Vector2(0.404f, 0.404f);
		ppel.opacity = 0.8265452f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		animator.SetKey(Animator.Trace.Opacity, 0, 0.827f);
		animator.SetKey(Animator.Trace.Opacity, 0.776f, 0.576f);
		animator.SetKey(Animator.Trace.Opacity, 1.767f, 0.852f);
		animator.SetKey(Animator.Trace.Opacity, 2.624f, 0.512f);
		animator.SetKey(Animator.Trace.Opacity, 4.167f, 0.996f);
		animator.SetKey(Animator.Trace.Opacity, 5.267f, 0.556f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 0.827f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/wide/green_light", "green_light_10", parentsInfo);
		ppel.name = "green_light_10";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(26, 25.5f);
		ppel.Resize();
		ppel.pos = new Vector2(59.5f, 118.25f);
		// Scale 0.452, replaying layer 4's track, with its peak of 1 at 3.862 s.
		ppel.scale = new Vector2(0.452f, 0.452f);
		ppel.opacity = 0.728092f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		animator.SetKey(Animator.Trace.Opacity, 0, 0.728f);
		animator.SetKey(Animator.Trace.Opacity, 0.833f, 0.475f);
		animator.SetKey(Animator.Trace.Opacity, 1.7f, 0.94f);
		animator.SetKey(Animator.Trace.Opacity, 2.733f, 0.522f);
		animator.SetKey(Animator.Trace.Opacity, 3.862f, 1f);
		animator.SetKey(Animator.Trace.Opacity, 5.2f, 0.495f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 0.728f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/wide/green_light", "green_light_9", parentsInfo);
		ppel.name = "green_light_9";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(26, 25.5f);
		ppel.Resize();
		ppel.pos = new Vector2(186.25f, 47.75f);
		// Scale 0.529 beside layer 10 at (187, 48.5), replaying layer 5.
		ppel.scale = new Vector2(0.529f, 0.529f);
		ppel.opacity = 0.6793404f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		animator.SetKey(Animator.Trace.Opacity, 0, 0.679f);
		animator.SetKey(Animator.Trace.Opacity, 0.733f, 0.83f);
		animator.SetKey(Animator.Trace.Opacity, 1.467f, 0.579f);
		animator.SetKey(Animator.Trace.Opacity, 2.817f, 0.964f);
		animator.SetKey(Animator.Trace.Opacity, 3.974f, 0.692f);
		animator.SetKey(Animator.Trace.Opacity, 4.968f, 0.952f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 0.679f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/wide/green_light", "green_light_8", parentsInfo);
		ppel.name = "green_light_8";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(26, 25.5f);
		ppel.Resize();
		ppel.pos = new Vector2(726.25f, 41.5f);
		// Scale 0.774 at (726.25, 41.5), replaying layer 6.
		ppel.scale = new Vector2(0.774f, 0.774f);
		ppel.opacity = 0.6793404f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		animator.SetKey(Animator.Trace.Opacity, 0, 0.679f);
		animator.SetKey(Animator.Trace.Opacity, 1.331f, 0.987f);
		animator.SetKey(Animator.Trace.Opacity, 2.219f, 0.557f);
		animator.SetKey(Animator.Trace.Opacity, 3.185f, 0.883f);
		animator.SetKey(Animator.Trace.Opacity, 4.19f, 0.611f);
		animator.SetKey(Animator.Trace.Opacity, 5.117f, 0.862f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 0.679f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/wide/green_light", "green_light_7", parentsInfo);
		ppel.name = "green_light_7";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(26, 25.5f);
		ppel.Resize();
		ppel.pos = new Vector2(916, 78);
		// The only copy scaled above 1, at 1.062. Its track matches no frame layer.
		ppel.scale = new Vector2(1.062f, 1.062f);
		ppel.opacity = 0.46443158f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		animator.SetKey(Animator.Trace.Opacity, 0, 0.464f);
		animator.SetKey(Animator.Trace.Opacity, 1.288f, 1f);
		animator.SetKey(Animator.Trace.Opacity, 2.8f, 0.598f);
		animator.SetKey(Animator.Trace.Opacity, 4.033f, 0.962f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 0.464f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/wide/green_light", "green_light_6", parentsInfo);
		ppel.name = "green_light_6";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(26, 25.5f);
		ppel.Resize();
		ppel.pos = new Vector2(899.25f, 224.25f);
		// Scale 0.68 beside layer 7, replaying layer 8's six-interval track.
		ppel.scale = new Vector2(0.68f, 0.68f);
		ppel.opacity = 0.6211712f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		animator.SetKey(Animator.Trace.Opacity, 0, 0.621f);
		animator.SetKey(Animator.Trace.Opacity, 1.288f, 1f);
		animator.SetKey(Animator.Trace.Opacity, 2.633f, 0.605f);
		animator.SetKey(Animator.Trace.Opacity, 3.6f, 0.728f);
		animator.SetKey(Animator.Trace.Opacity, 4.367f, 0.531f);
		animator.SetKey(Animator.Trace.Opacity, 4.967f, 0.851f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 0.621f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/wide/green_light", "green_light_5", parentsInfo);
		ppel.name = "green_light_5";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(26, 25.5f);
		ppel.Resize();
		ppel.pos = new Vector2(914, 517.75f);
		ppel.scale = new Vector2(0.834f, 0.834f);
		ppel.opacity = 0.60620785f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		animator.SetKey(Animator.Trace.Opacity, 0, 0.606f);
		animator.SetKey(Animator.Trace.Opacity, 0.833f, 0.881f);
		// The dip to 0.322 at 2.117 s is the lowest key here, and the following rise to 0.945
		// takes 1.783 s.
		animator.SetKey(Animator.Trace.Opacity, 2.117f, 0.322f);
		animator.SetKey(Animator.Trace.Opacity, 3.9f, 0.945f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 0.606f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/wide/green_light", "green_light_4", parentsInfo);
		ppel.name = "green_light_4";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(26, 25.5f);
		ppel.Resize();
		ppel.pos = new Vector2(905.75f, 575.25f);
		// No opacity assignment. It replays layer 10's track and shares scale 0.382 with copy 3.
		ppel.scale = new Vector2(0.382f, 0.382f);
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		animator.SetKey(Animator.Trace.Opacity, 0, 1f);
		animator.SetKey(Animator.Trace.Opacity, 1f, 0.694f);
		animator.SetKey(Animator.Trace.Opacity, 1.933f, 0.93f);
		animator.SetKey(Animator.Trace.Opacity, 3.267f, 0.521f);
		animator.SetKey(Animator.Trace.Opacity, 4.2f, 0.956f);
		animator.SetKey(Animator.Trace.Opacity, 5.167f, 0.705f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 1f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/wide/green_light", "green_light_3", parentsInfo);
		ppel.name = "green_light_3";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(26, 25.5f);
		ppel.Resize();
		ppel.pos = new Vector2(804.5f, 691.25f);
		ppel.scale = new Vector2(0.382f, 0.382f);
		// Replays layer 11's track at scale 0.382, starting at the assigned 0.814.
		ppel.opacity = 0.8136512f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		animator.SetKey(Animator.Trace.Opacity, 0, 0.814f);
		animator.SetKey(Animator.Trace.Opacity, 0.833f, 0.537f);
		animator.SetKey(Animator.Trace.Opacity, 1.833f, 0.833f);
		animator.SetKey(Animator.Trace.Opacity, 2.8f, 0.698f);
		animator.SetKey(Animator.Trace.Opacity, 4.167f, 0.996f);
		animator.SetKey(Animator.Trace.Opacity, 5.167f, 0.705f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 0.814f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/wide/green_light", "green_light_2", parentsInfo);
		ppel.name = "green_light_2";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(26, 25.5f);
		ppel.Resize();
		ppel.pos = new Vector2(356.25f, 681);
		ppel.scale = new Vector2(0.334f, 0.334f);
		ppel.opacity = 0.5629847f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		animator.SetKey(Animator.Trace.Opacity, 0, 0.563f);
		animator.SetKey(Animator.Trace.Opacity, 1.133f, 0.994f);
		animator.SetKey(Animator.Trace.Opacity, 2.333f, 0.598f);
		// Matches layer 12 at 1.133, 2.333 and 5.033 s, with 0.86 at 2.967 s and 0.541 at 4.167 s
		// between them.
		animator.SetKey(Animator.Trace.Opacity, 2.967f, 0.86f);
		animator.SetKey(Animator.Trace.Opacity, 4.167f, 0.541f);
		animator.SetKey(Animator.Trace.Opacity, 5.033f, 0.894f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 0.563f);
		animator.Play();


		ppel = CreateCompositionItem( "gui/zoom/wide/green_light", "green_light_1", parentsInfo);
		ppel.name = "green_light_1";
		ppel.transform.parent = mainSequence.transform;
		ppel.z = z;
		z -= ppel.GetObjects<CompositionElement>(true).Count + 1;
		ppel.hotSpot = new Vector2(26, 25.5f);
		ppel.Resize();
		// Added last, so it gets this sequence's lowest z. It replays layer 13's track at scale
		// 0.55.
		ppel.pos = new Vector2(222.5f, 684);
		ppel.scale = new Vector2(0.55f, 0.55f);
		ppel.opacity = 0.5629847f;
		animator = ppel.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0, 6);
		animator.SetKey(Animator.Trace.Opacity, 0, 0.563f);
		animator.SetKey(Animator.Trace.Opacity, 1.1f, 0.83f);
		animator.SetKey(Animator.Trace.Opacity, 2.033f, 0.708f);
		animator.SetKey(Animator.Trace.Opacity, 2.967f, 0.881f);
		animator.SetKey(Animator.Trace.Opacity, 4.233f, 0.54f);
		animator.SetKey(Animator.Trace.Opacity, 5.1f, 0.749f);
		animator.SetKey(Animator.Trace.Opacity, 5.967f, 0.563f);
		animator.Play();

		ResolveParentInfo(parentsInfo, mainSequence);
		// Started before ShowWideWindowAnimation parents, centres and places the outer sequence,
		// as in the other four layouts.
		mainSequence.Play();

		return mainSequence;
	}
}
