/*
 * Interpolates the material's _Shininess float linearly from the value read at start to the given
 * one.
 */
using UnityEngine;

namespace Actions
{
	// Drives the shininess of the target's material (the glow of the "Shiny" sprite shaders).
	public class IlluminateTo : ActionInterval
	{
		private const string c_property = "_Shininess";

		protected float m_toIllumination;
		protected float m_fromIllumination;
		protected Material m_material;

	    public IlluminateTo() : base()
		{
		}

	    public bool InitWithDuration(float duration, float illumination)
		{
			if (InitWithDuration(duration))
			{
				m_toIllumination = illumination;
				return true;
			}

			return false;
		}

	    public override void StartWithTarget(GameObject aTarget)
		{
			base.StartWithTarget(aTarget);

			Renderer renderer = aTarget.renderer;
			// In Unity, reading renderer.material gives the renderer its own material instance, so
			// other objects sharing the material are left unchanged.
			m_material = (renderer != null ? renderer.material : null);
			// With no renderer, Update does nothing and the action only uses up its duration.
			if (m_material != null)
			{
				m_fromIllumination = m_material.GetFloat(c_property);
			}
		}

	    public override void Update(float time)
		{
			if (m_material != null)
			{
				// Example: from 0 to 2 at time 0.75 sets 1.5.
				m_material.SetFloat(c_property, m_fromIllumination + (m_toIllumination - m_fromIllumination) * time);
			}
		}

	    protected void Copy(IlluminateTo action)
		{
			base.Copy(action);
			action.InitWithDuration(duration, m_toIllumination);
		}

	    public static IlluminateTo Create(float duration, float illumination)
		{
			IlluminateTo illuminateTo = new IlluminateTo();
			illuminateTo.InitWithDuration(duration, illumination);

			return illuminateTo;
		}
	}
}
