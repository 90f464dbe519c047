/*
 * Fades the target renderer's material color from the color it has at start to a given one.
 */
using UnityEngine;

namespace Actions
{
	// Tints the color of the target's material.
	public class TintTo : ActionInterval
	{
		protected Color m_toColor;
		protected Color m_fromColor;
		protected Material m_material;

	    public TintTo() : base()
		{
		}

	    public bool InitWithDuration(float duration, Color color)
		{
			if (InitWithDuration(duration))
			{
				m_toColor = color;
				return true;
			}

			return false;
		}

	    public override void StartWithTarget(GameObject aTarget)
		{
			base.StartWithTarget(aTarget);

			Renderer renderer = aTarget.renderer;
			// Renderer.material gives this renderer its own material instance, so other objects
			// sharing the material keep their color. With no renderer, the action does nothing.
			m_material = (renderer != null ? renderer.material : null);
			if (m_material != null)
			{
				m_fromColor = m_material.color;
			}
		}

	    public override void Update(float time)
		{
			if (m_material != null)
			{
				// Color.Lerp clamps time to 0..1, so the color never goes past either end.
				m_material.color = Color.Lerp(m_fromColor, m_toColor, time);
			}
		}

	    protected void Copy(TintTo action)
		{
			base.Copy(action);
			action.InitWithDuration(duration, m_toColor);
		}

	    public static TintTo Create(float duration, Color color)
		{
			TintTo tintTo = new TintTo();
			tintTo.InitWithDuration(duration, color);

			return tintTo;
		}
	}
}
