/*
 * Drives keyframe animation of this object's rotation, opacity, 2D position and scale from four
 * traces, advanced by DoUpdate with each frame's time delta. Play sorts the traces, moves to the
 * start (or to the finish when the reverse bit is set) and unpauses. Each update adds up time
 * until m_minDelta is reached, then moves m_currentTime and has every non-empty trace apply its
 * value through the setters wired in Awake. Mode bits pick reverse, loop and ping-pong behaviour
 * at either end of [0, m_animationTime]. When a lifetime is set, the object is shown only while
 * the current time lies inside it.
 */
using System;
using UnityEngine;

public class Animator : MonoBehaviourEx
{
	public bool m_startDelayed;

	public bool m_lifeTimeDefined;

	public float m_animationTime;

	/// <summary>
	/// These values are bit flags tested with &amp; against m_animMode; forward is zero, so forward
	/// play just means the reverse bit is absent.
	/// </summary>
	public const int ANIM_FWD = 0;

	public const int ANIM_REV = 1;

	public const int ANIM_LOOP = 4;

	public const int ANIM_PINGPONG = 8;

	/// <summary>
	/// Starts paused, so nothing advances until Play or Go is called.
	/// </summary>
	public bool m_paused = true;

	private float m_currentTime;

	/// <summary>
	/// Holds deltas that are shorter than m_minDelta, so capping the step rate never loses time.
	/// </summary>
	private float m_timeSinceLastFrame;

	/// <summary>
	/// Caches the visibility last applied, so SetParentVisible only touches components when the
	/// value changes.
	/// </summary>
	private bool m_parentVisible = true;

	/// <summary>
	/// Smallest amount of time that must build up before a step; zero means a step on every update.
	/// SetFPS sets it, e.g. 30 fps gives about 0.0333 s.
	/// </summary>
	public float m_minDelta;

	public float m_startDelay;

	public float m_lifeTimeStart;

	public float m_lifeTimeEnd;

	public int m_animMode;

	private GameElement m_target;

	public AnimTraceFloat m_rotationTrace = new AnimTraceFloat();

	public AnimTraceFloat m_opacityTrace = new AnimTraceFloat();

	public AnimTraceVector2 m_positionTrace = new AnimTraceVector2();

	public AnimTraceVector2 m_scaleTrace = new AnimTraceVector2();

	[SerializeField]
	private bool m_destroyOnEnd;

	public bool paused
	{
		get
		{
			return this.m_paused;
		}
		set
		{
			this.m_paused = value;
		}
	}

	public void Stop()
	{
		this.m_paused = true;
	}

	public void Go()
	{
		this.m_paused = false;
	}

	public float currentTime
	{
		get
		{
			return this.m_currentTime;
		}
	}

	public float animationTime
	{
		get
		{
			return this.m_animationTime;
		}
		set
		{
			this.m_animationTime = value;
		}
	}

	public int mode
	{
		get
		{
			return this.m_animMode;
		}
		set
		{
			this.m_animMode = value;
		}
	}

	/// <summary>
	/// Traces are sorted first because SetToStart and SetToFinish index keys 0 and keysCount-1.
	/// Both of those call Stop, so Go has to come last.
	/// </summary>
	public void Play()
	{
		if (!this.m_rotationTrace.empty)
		{
			this.m_rotationTrace.SortIfNeeded();
		}
		if (!this.m_opacityTrace.empty)
		{
			this.m_opacityTrace.SortIfNeeded();
		}
		if (!this.m_positionTrace.empty)
		{
			this.m_positionTrace.SortIfNeeded();
		}
		if (!this.m_scaleTrace.empty)
		{
			this.m_scaleTrace.SortIfNeeded();
		}
		if ((this.m_animMode & ANIM_REV) > 0)
		{
			this.SetToFinish();
		}
		else
		{
			this.SetToStart();
		}
		this.Go();
	}

	/// <summary>
	/// DoUpdate holds back every frame until this delay has run out.
	/// </summary>
	private void PlayAt(float startDelay)
	{
		this.m_startDelay = startDelay;
		this.m_startDelayed = true;
		this.Play();
	}

	public void GetLifeTime(out float start, out float end)
	{
		start = this.m_lifeTimeStart;
		end = this.m_lifeTimeEnd;
	}

	/// <summary>
	/// The duration is stretched to cover the end of the lifetime so the visibility window can be
	/// reached, e.g. animationTime 2 with end 3 becomes 3.
	/// </summary>
	public void SetLifeTime(float start, float end)
	{
		this.m_lifeTimeStart = start;
		this.m_lifeTimeEnd = end;
		if (this.m_animationTime < end)
		{
			this.m_animationTime = end;
		}
		this.m_lifeTimeDefined = true;
	}

	public bool lifeTimeDefined
	{
		get
		{
			return this.m_lifeTimeDefined;
		}
	}

	/// <summary>
	/// Moves every key, the duration and any lifetime later by time. For example, keys 0..2 with
	/// duration 2 shifted by 1 give keys 1..3 and duration 3.
	/// </summary>
	private void Shift(float time)
	{
		if (!this.m_rotationTrace.empty)
		{
			this.m_rotationTrace.Shift(time);
		}
		if (!this.m_opacityTrace.empty)
		{
			this.m_opacityTrace.Shift(time);
		}
		if (!this.m_positionTrace.empty)
		{
			this.m_positionTrace.Shift(time);
		}
		if (!this.m_scaleTrace.empty)
		{
			this.m_scaleTrace.Shift(time);
		}
		this.m_animationTime += time;
		if (this.m_lifeTimeDefined)
		{
			this.m_lifeTimeStart += time;
			this.m_lifeTimeEnd += time;
		}
	}

	public void SetFPS(float fps)
	{
		this.m_minDelta = 1f / fps;
	}

	/// <summary>
	/// Wires each trace to the method that pushes its value into this object; this has to happen
	/// before any Animate call.
	/// </summary>
	private void Awake()
	{
		this.m_rotationTrace.setter = SetRotation;
		this.m_opacityTrace.setter = SetOpacity;
		this.m_positionTrace.setter = SetPosition;
		this.m_scaleTrace.setter = SetScale;
	}

	/// <summary>
	/// If there is no GameElement, the target stays unset and SetOpacity falls back to the
	/// renderer's material.
	/// </summary>
	private void Start()
	{
		this.m_target = base.gameObject.GetComponent<GameElement>();
	}

	public override void DoUpdate(float timeDelta)
	{
		if (!this.m_paused)
		{
			// The frame that uses up the delay still passes its full delta on, e.g. delay 0.1 with
			// delta 0.25 advances the animation by 0.25.
			if (this.m_startDelayed)
			{
				this.m_startDelay -= timeDelta;
				if (this.m_startDelay <= 0f)
				{
					this.m_startDelayed = false;
				}
				else
				{
					return;
				}
			}
			this.UpdateAnimation(timeDelta);
			this.ValidateParentVisibility();
		}
	}

	/// <summary>
	/// Puts each trace on key 0 at its earliest time, never below 0, and pauses; callers that want
	/// play to continue must call Go afterwards.
	/// </summary>
	public void SetToStart()
	{
		if (!this.m_rotationTrace.empty)
		{
			this.m_rotationTrace.currentKey = 0;
			this.m_rotationTrace.Animate(Mathf.Max(0f, this.m_rotationTrace.minTime));
		}
		if (!this.m_opacityTrace.empty)
		{
			this.m_opacityTrace.currentKey = 0;
			this.m_opacityTrace.Animate(Mathf.Max(0f, this.m_opacityTrace.minTime));
		}
		if (!this.m_positionTrace.empty)
		{
			this.m_positionTrace.currentKey = 0;
			this.m_positionTrace.Animate(Mathf.Max(0f, this.m_positionTrace.minTime));
		}
		if (!this.m_scaleTrace.empty)
		{
			this.m_scaleTrace.currentKey = 0;
			this.m_scaleTrace.Animate(Mathf.Max(0f, this.m_scaleTrace.minTime));
		}
		this.m_currentTime = 0f;
		this.m_timeSinceLastFrame = 0f;
		this.Stop();
		this.ValidateParentVisibility();
	}

	/// <summary>
	/// Puts each trace on its last key at a time no later than animationTime, and pauses.
	/// </summary>
	public void SetToFinish()
	{
		if (!this.m_rotationTrace.empty)
		{
			this.m_rotationTrace.currentKey = this.m_rotationTrace.keysCount - 1;
			this.m_rotationTrace.Animate(Mathf.Min(this.m_rotationTrace.maxTime, this.m_animationTime));
		}
		if (!this.m_opacityTrace.empty)
		{
			this.m_opacityTrace.currentKey = this.m_opacityTrace.keysCount - 1;
			this.m_opacityTrace.Animate(Mathf.Min(this.m_opacityTrace.maxTime, this.m_animationTime));
		}
		if (!this.m_positionTrace.empty)
		{
			this.m_positionTrace.currentKey = this.m_positionTrace.keysCount - 1;
			this.m_positionTrace.Animate(Mathf.Min(this.m_positionTrace.maxTime, this.m_animationTime));
		}
		if (!this.m_scaleTrace.empty)
		{
			this.m_scaleTrace.currentKey = this.m_scaleTrace.keysCount - 1;
			this.m_scaleTrace.Animate(Mathf.Min(this.m_scaleTrace.maxTime, this.m_animationTime));
		}
		this.m_currentTime = this.m_animationTime;
		this.m_timeSinceLastFrame = 0f;
		this.Stop();
		this.ValidateParentVisibility();
	}

	/// <summary>
	/// Negative times become 0. Loop mode wraps by subtraction, e.g. duration 2 with time 5 gives
	/// 1, while 4 gives 2 because the test is &gt; not &gt;=. Ping-pong also flips direction on
	/// each wrap, replacing all other mode bits. Any other mode is clamped to [0, duration]. The
	/// paused state is left as it is.
	/// </summary>
	public void Rewind(float time)
	{
		if (time < 0f)
		{
			time = 0f;
		}
		if ((this.m_animMode & ANIM_LOOP) > 0 && this.m_animationTime > 0f)
		{
			while (time > this.m_animationTime)
			{
				time -= this.m_animationTime;
			}
		}
		else if ((this.m_animMode & ANIM_PINGPONG) > 0 && this.m_animationTime > 0f)
		{
			while (time > this.m_animationTime)
			{
				time -= this.m_animationTime;
				if ((this.m_animMode & ANIM_REV) > 0)
				{
					this.m_animMode = ANIM_PINGPONG;
				}
				else
				{
					this.m_animMode = ANIM_PINGPONG | ANIM_REV;
				}
			}
		}
		else
		{
			time = Mathf.Clamp(time, 0f, this.m_animationTime);
		}
		if (!this.m_rotationTrace.empty)
		{
			this.m_rotationTrace.currentKey = this.m_rotationTrace.keysCount - 1;
			this.m_rotationTrace.Animate(Mathf.Clamp(time, this.m_rotationTrace.minTime, this.m_rotationTrace.maxTime));
		}
		if (!this.m_opacityTrace.empty)
		{
			this.m_opacityTrace.currentKey = this.m_opacityTrace.keysCount - 1;
			this.m_opacityTrace.Animate(Mathf.Clamp(time, this.m_opacityTrace.minTime, this.m_opacityTrace.maxTime));
		}
		if (!this.m_positionTrace.empty)
		{
			this.m_positionTrace.currentKey = this.m_positionTrace.keysCount - 1;
			this.m_positionTrace.Animate(Mathf.Clamp(time, this.m_positionTrace.minTime, this.m_positionTrace.maxTime));
		}
		if (!this.m_scaleTrace.empty)
		{
			this.m_scaleTrace.currentKey = this.m_scaleTrace.keysCount - 1;
			this.m_scaleTrace.Animate(Mathf.Clamp(time, this.m_scaleTrace.minTime, this.m_scaleTrace.maxTime));
		}
		this.m_currentTime = time;
		this.m_timeSinceLastFrame = 0f;
		this.ValidateParentVisibility();
	}

	/// <summary>
	/// Both overloads extend the duration to the latest key time. This float overload ignores
	/// Position and Scale, and the Vector2 overload ignores Rotation and Opacity.
	/// </summary>
	public void SetKey(Trace trace, float time, float value)
	{
		if (time > this.m_animationTime)
		{
			this.m_animationTime = time;
		}
		if (trace == Trace.Rotation)
		{
			this.m_rotationTrace.AddKey(value, time);
		}
		else if (trace == Trace.Opacity)
		{
			this.m_opacityTrace.AddKey(value, time);
		}
	}

	public void SetKey(Trace trace, float time, Vector2 value)
	{
		if (time > this.m_animationTime)
		{
			this.m_animationTime = time;
		}
		if (trace == Trace.Position)
		{
			this.m_positionTrace.AddKey(value, time);
		}
		else if (trace == Trace.Scale)
		{
			this.m_scaleTrace.AddKey(value, time);
		}
	}

	private void RemoveKey(Trace trace, float time)
	{
		if (trace == Trace.Rotation)
		{
			this.m_rotationTrace.RemoveKey(time);
		}
		else if (trace == Trace.Opacity)
		{
			this.m_opacityTrace.RemoveKey(time);
		}
		else if (trace == Trace.Position)
		{
			this.m_positionTrace.RemoveKey(time);
		}
		else if (trace == Trace.Scale)
		{
			this.m_scaleTrace.RemoveKey(time);
		}
	}

	public void Reserve(Trace trace, int nKeys)
	{
		if (trace == Trace.Rotation)
		{
			this.m_rotationTrace.Reserve(nKeys);
		}
		else if (trace == Trace.Opacity)
		{
			this.m_opacityTrace.Reserve(nKeys);
		}
		else if (trace == Trace.Position)
		{
			this.m_positionTrace.Reserve(nKeys);
		}
		else if (trace == Trace.Scale)
		{
			this.m_scaleTrace.Reserve(nKeys);
		}
	}

	public void EraseAllKeys()
	{
		this.m_rotationTrace.Clear();
		this.m_opacityTrace.Clear();
		this.m_positionTrace.Clear();
		this.m_scaleTrace.Clear();
	}

	/// <summary>
	/// A negative delta plays backwards whatever the mode. With minDelta 0.04 and 0.016 deltas, the
	/// first two calls return early and the third advances by 0.048. The result is always true.
	/// </summary>
	private bool UpdateAnimation(float timeDelta)
	{
		bool reverse = false;
		if (timeDelta < 0f)
		{
			timeDelta = 0f - timeDelta;
			reverse = true;
		}
		this.m_timeSinceLastFrame += timeDelta;
		if (this.m_timeSinceLastFrame >= this.m_minDelta)
		{
			timeDelta = this.m_timeSinceLastFrame;
			this.m_timeSinceLastFrame = 0f;
		}
		else
		{
			return true;
		}
		if ((this.m_animMode & ANIM_REV) > 0 || reverse)
		{
			this.m_currentTime -= timeDelta;
			// Past the start: ping-pong turns forward (dropping other bits) and restarts, loop
			// jumps to the finish, and otherwise play rests at the start. It keeps running if it
			// was driven by a negative delta; otherwise this component is destroyed, whatever
			// destroyOnEnd says.
			if (this.m_currentTime < 0f)
			{
				if ((this.m_animMode & ANIM_PINGPONG) > 0)
				{
					this.m_animMode = ANIM_PINGPONG;
					this.SetToStart();
					this.Go();
					return true;
				}
				if ((this.m_animMode & ANIM_LOOP) > 0)
				{
					this.SetToFinish();
					this.Go();
					return true;
				}
				this.SetToStart();
				if (reverse)
				{
					this.Go();
				}
				else
				{
					UnityEngine.Object.Destroy(this);
				}
				return true;
			}
			this.AnimateTraces();
		}
		else
		{
			this.m_currentTime += timeDelta;
			// Overshoot is thrown away, e.g. duration 2 with current 2.1 in loop mode restarts at
			// 0, not 0.1. Ping-pong turns around from the finish.
			if (this.m_currentTime > this.m_animationTime)
			{
				if ((this.m_animMode & ANIM_PINGPONG) > 0)
				{
					this.m_animMode = ANIM_PINGPONG | ANIM_REV;
					this.SetToFinish();
					this.Go();
					return true;
				}
				if ((this.m_animMode & ANIM_LOOP) > 0)
				{
					this.SetToStart();
					this.Go();
					return true;
				}
				this.SetToFinish();
				// Removes only this component, not its GameObject.
				if (this.destroyOnEnd)
				{
					UnityEngine.Object.Destroy(this);
				}
				return true;
			}
			this.AnimateTraces();
		}
		return true;
	}

	/// <summary>
	/// Without a lifetime, visibility is never changed here; both bounds count as inside.
	/// </summary>
	private void ValidateParentVisibility()
	{
		if (this.m_lifeTimeDefined)
		{
			this.SetParentVisible(this.m_currentTime >= this.m_lifeTimeStart && this.m_currentTime <= this.m_lifeTimeEnd);
		}
	}

	/// <summary>
	/// Prefers CompositionElement.alive and falls back to enabling the renderer.
	/// </summary>
	private void SetParentVisible(bool flag)
	{
		if (this.m_parentVisible == flag)
		{
			return;
		}
		CompositionElement component = base.GetComponent<CompositionElement>();
		if (component != null)
		{
			component.alive = flag;
		}
		else
		{
			base.renderer.enabled = flag;
		}
		this.m_parentVisible = flag;
	}

	private void AnimateTraces()
	{
		if (!this.m_rotationTrace.empty)
		{
			this.m_rotationTrace.Animate(this.m_currentTime);
		}
		if (!this.m_opacityTrace.empty)
		{
			this.m_opacityTrace.Animate(this.m_currentTime);
		}
		if (!this.m_positionTrace.empty)
		{
			this.m_positionTrace.Animate(this.m_currentTime);
		}
		if (!this.m_scaleTrace.empty)
		{
			this.m_scaleTrace.Animate(this.m_currentTime);
		}
	}

	/// <summary>
	/// Uses the GameElement if one exists; otherwise it sets the alpha of the renderer's material,
	/// which Unity gives per renderer when accessed this way.
	/// </summary>
	private void SetOpacity(float opacity)
	{
		if (this.m_target)
		{
			this.m_target.opacity = opacity;
			return;
		}
		Renderer component = base.renderer;
		if (component)
		{
			Material material = component.material;
			if (material)
			{
				Color color = material.color;
				color.a = opacity;
				material.color = color;
			}
		}
	}

	private void SetRotation(float angle)
	{
		// The angle is negated about z, so positive trace values turn opposite to Unity's z-axis
		// direction.
		base.transform.localRotation = Quaternion.Euler(0f, 0f, 0f - angle);
	}

	private void SetScale(Vector2 scale)
	{
		// z scale is fixed at 1.
		base.transform.localScale = new Vector3(scale.x, scale.y, 1f);
	}

	private void SetPosition(Vector2 pos)
	{
		// Only x and y are replaced; z is kept.
		Vector3 localPosition = base.transform.localPosition;
		localPosition.x = pos.x;
		localPosition.y = pos.y;
		base.transform.localPosition = localPosition;
	}

	/// <summary>
	/// Resyncs the cache from CompositionElement; without one, it treats the object as hidden, so a
	/// later visible call will enable the renderer.
	/// </summary>
	public void RecheckParentVisible()
	{
		CompositionElement component = base.GetComponent<CompositionElement>();
		this.m_parentVisible = ((component != null) ? component.alive : false);
	}

	public bool destroyOnEnd
	{
		get
		{
			return this.m_destroyOnEnd;
		}
		set
		{
			this.m_destroyOnEnd = value;
		}
	}

	public enum Trace
	{
		Position = 0,
		Rotation = 1,
		Opacity = 2,
		Scale = 3
	}
}
