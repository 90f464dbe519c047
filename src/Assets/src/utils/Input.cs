/*
 * Static wrapper over UnityEngine.Input; because it is declared in the global namespace, an
 * unqualified Input in this program refers to it. Mouse and key queries are forwarded directly,
 * while touch positions and deltas are rescaled from device pixels into the App.ScreenWidth by
 * App.ScreenHeight space. On top of that it recognizes repeated taps, either from Unity's tapCount
 * or from its own per-finger timing in s_touchesInfo. It also recognizes multi-finger taps and a
 * two-finger pinch whose start distance is kept in s_startDelta between calls, so the zoom method
 * has to be called every frame.
 */
using UnityEngine;
public static class Input
{
	public static Vector3 mousePosition
	{
		// Returned in device pixels, not rescaled like touch positions.
		get { return UnityEngine.Input.mousePosition; }
	}

	public static Vector2[] touchPositions
	{
		get
		{
			// Example: a 1024-wide logical screen on a 2048-pixel display gives 0.5, so a touch at
			// x 1000 maps to 500.
			Vector2 rescale = new Vector2((float)App.ScreenWidth / UnityEngine.Screen.width, (float)App.ScreenHeight / UnityEngine.Screen.height);

			Vector2[] touchPositions = new Vector2[UnityEngine.Input.touches.Length];
			for (int i = 0; i < UnityEngine.Input.touches.Length; ++i)
			{
				touchPositions[i] = UnityEngine.Input.touches[i].position;
				touchPositions[i].Scale(rescale);
			}

			return touchPositions;
		}
	}

	public static Vector2[] touchDeltaPositions
	{
		get
		{
			Vector2 rescale = new Vector2((float)App.ScreenWidth / UnityEngine.Screen.width, (float)App.ScreenHeight / UnityEngine.Screen.height);

			Vector2[] touchDeltaPositions = new Vector2[UnityEngine.Input.touches.Length];
			for (int i = 0; i < UnityEngine.Input.touches.Length; ++i)
			{
				touchDeltaPositions[i] = UnityEngine.Input.touches[i].deltaPosition;
				touchDeltaPositions[i].Scale(rescale);
			}

			return touchDeltaPositions;
		}
	}

	public static bool GetMouseButtonDown(int state)
	{
		return UnityEngine.Input.GetMouseButtonDown(state);
	}

	public static bool GetMouseButtonUp(int state)
	{
		return UnityEngine.Input.GetMouseButtonUp(state);
	}

	public static bool GetMouseButton(int state)
	{
		return UnityEngine.Input.GetMouseButton(state);
	}

	public static bool GetKeyDown(KeyCode keyCode)
	{
		return UnityEngine.Input.GetKeyDown(keyCode);
	}

	public static bool GetKeyUp(KeyCode keyCode)
	{
		return UnityEngine.Input.GetKeyUp(keyCode);
	}

    private const float MAX_TIME_BETWEEN_TAPS = 0.4f;
	private struct TouchInfo
	{
		private float time;
		/// <summary>
		/// Counts the taps after the first that arrived in time; RepeatedTap succeeds when this
		/// reaches tapIterationCount - 1.
		/// </summary>
		public int tapIterationNumber;
        public Vector2 position;

		public float deltaTime
		{
			// Seconds since the last AssignTap; for a finger never tapped, this is measured from
			// time zero.
			get { return Time.time - time; }
		}

		public void AssignTap(Vector2 tapPosition)
		{
			time = Time.time;
            position = tapPosition;
		}
	}

	private const int MAX_FINGER_COUNT = 10;
	private const float MAX_TAP_REPEATED_DISTANCE = 50.0f;
	
	public static bool Tap()
	{
		// Only the first touch is examined.
		if (UnityEngine.Input.touchCount > 0 && UnityEngine.Input.touches[0].phase == TouchPhase.Began)
		{
			return true;
		}
		return false;
	}
	
	public static bool TapBegan()
	{
		return Tap();
	}
	
	public static bool TapEnded()
	{
		if (UnityEngine.Input.touchCount > 0 && UnityEngine.Input.touches[0].phase == TouchPhase.Ended)
		{
			return true;
		}
		return false;
	}

	private static readonly float s_distanceFactor = 1.0f;
	private static readonly float DISTANCE_BETWEEN_MULTY_TAPS = 150.0f;

	/// <summary>
	/// Updated in place: s_touchesInfo[i].field writes to the stored struct, whereas copying an
	/// element into a local first would update only the copy.
	/// </summary>
	private static TouchInfo[] s_touchesInfo = new TouchInfo[MAX_FINGER_COUNT];

	static Input()
	{
		// Ratio of device width to logical width, applied to DISTANCE_BETWEEN_MULTY_TAPS.
		s_distanceFactor = UnityEngine.Screen.width / App.ScreenWidth;
		DISTANCE_BETWEEN_MULTY_TAPS *= s_distanceFactor;
	}

	public static bool RepeatedTap(int fingerIndex, int tapIterationCount, bool checkDeltaPosition)
	{
		bool result = false;

		fingerIndex = Mathf.Clamp(fingerIndex, 0, MAX_FINGER_COUNT);
		if (UnityEngine.Input.touchCount > fingerIndex && UnityEngine.Input.touches[fingerIndex].phase == TouchPhase.Began)
		{
			if (tapIterationCount == 1)
				return true;

            // Double-tap example: the first tap finds a stale time and resets the count to 0. A
            // second tap 0.3 s later increments it to 1, which equals 2 - 1, so the method returns
            // true and the count resets.
            if (s_touchesInfo[fingerIndex].deltaTime < MAX_TIME_BETWEEN_TAPS)
			{

                // Distance is measured in the rescaled logical space, since both the stored and
                // the current positions come from touchPositions.
                if(checkDeltaPosition == false || (s_touchesInfo[fingerIndex].position - Input.touchPositions[fingerIndex]).magnitude < MAX_TAP_REPEATED_DISTANCE)
                {
                    if (++s_touchesInfo[fingerIndex].tapIterationNumber == (tapIterationCount - 1))
                    {
                        s_touchesInfo[fingerIndex].tapIterationNumber = 0;
                        result = true;
                    }
                }
                else
                {
                    s_touchesInfo[fingerIndex].tapIterationNumber = 0;
                }
            }
			else
			{
				s_touchesInfo[fingerIndex].tapIterationNumber = 0;
			}

			// Every tap that begins records its time and position, including one that completed a
			// sequence, so the next sequence is timed from here.
			s_touchesInfo[fingerIndex].AssignTap(Input.touchPositions[fingerIndex]);
		}
		return result;
	}

	public static bool RepeatedTap(int fingerIndex, int tapIterationCount)
	{
		if (fingerIndex < UnityEngine.Input.touchCount)
		{
			// Uses Unity's own tapCount and requires an exact match, so a third tap does not also
			// report as a double tap.
			return UnityEngine.Input.touches[fingerIndex].tapCount == tapIterationCount;
		}

		return false;
	}

	public static bool RepeatedTap(int tapIterationCount)
	{
		return RepeatedTap(0, tapIterationCount);
	}
	
	public static bool DoubleTap()
	{
		return RepeatedTap(0, 2);
	}
	
	public static bool TripleTap()
	{
		return RepeatedTap(0, 3);
	}

    public static bool MultiTap(int fingerCount, int tapIterationCount = 1, float deletaBetweenFingers = -1)
    {
        if (UnityEngine.Input.touchCount == fingerCount)
        {
            bool repeated = false;
            // Only the first touch in its Began phase is examined. If a spacing limit is given,
            // each neighbouring pair of touches must lie within it, measured in device pixels.
            foreach (Touch t in UnityEngine.Input.touches)
            {
                if (t.phase == TouchPhase.Began)
                {
                    repeated = true;


                    if (deletaBetweenFingers != -1 && UnityEngine.Input.touchCount > 1)
                    {
                        for (int i = 1; i < UnityEngine.Input.touchCount; i++)
                        {
                            if ((UnityEngine.Input.touches[i - 1].position - UnityEngine.Input.touches[i].position).magnitude > deletaBetweenFingers)
                            {
                                repeated = false;
                                break;
                            }
                        }
                    }
                    break;
                }
            }
            // The tap count is read from the last finger, at index fingerCount - 1.
            if (repeated && RepeatedTap(fingerCount - 1, tapIterationCount))
            {
                return true;
            }
        }

        return false;
    }

    public static bool TwoDoubleTap()
    {
        return MultiTap(2, 2);
    }

    public static bool TwoTripleTap()
    {
        return MultiTap(2, 3);
    }

    private static float s_startDelta = -1;
	private const float PINCH_SPEED = 0.0011f;
	private const int FALL_OFF = 10;
	
    private static bool ZoomGesturDelta(out float delta)
	{
		delta = 0.0f;
		if (UnityEngine.Input.touchCount == 2)
		{
			// Distance between the two rescaled touches.
			delta = (touchPositions[0] - touchPositions[1]).magnitude;
			return true;
		}
		return false;
	}
	
	public static bool ZoomGestur(out float factor)
	{
		float delta;
		return ZoomGestur(out factor, out delta);
	}
	
	public static bool ZoomGestur(out float factor, out float delta)
	{
        delta = 0.0f;
        factor = 1.0f;
        if (ZoomGesturDelta(out delta))
        {
            if (UnityEngine.Input.touches[0].phase == TouchPhase.Began || UnityEngine.Input.touches[1].phase == TouchPhase.Began)
            {
                // A finger landing rebases the gesture on the current distance.
                s_startDelta = delta;
            }
            else if (s_startDelta != -1)
            {
                // A start distance of exactly zero throws instead of returning a factor.
                if (s_startDelta == 0)
                {
                    throw new System.Exception("ZoomGestur must called in update function.");
                }

                // Changes of 10 units or less are ignored, and beyond that only the excess drives
                // the factor. A start of 200 and a current 260 give a = 210 and factor 1 + 50 *
                // 0.0011 = 1.055, while a current 150 gives a = 190 and 0.956. The factor is
                // relative to the start distance, not to the previous frame.
                if (Mathf.Abs(delta - s_startDelta) > FALL_OFF)
                {
                    float a = s_startDelta;
                    if (delta - s_startDelta < 0)
                        a -= FALL_OFF;
                    else
                        a += FALL_OFF;

                    factor = 1.0f + (delta - a) * PINCH_SPEED;
                    return true;
                }
            }
        }
        else
        {
            // Only fewer than two touches end the gesture; three or more keep the recorded start
            // distance.
            if (UnityEngine.Input.touchCount < 2)
            {
                s_startDelta = -1;
            }
        }
		return false;
	}
}
