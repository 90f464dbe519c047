/*
 * Holds one particle's state. UpdateParticle advances it by one fixed step, using its emitter's
 * settings and curves sampled at the particle's normalized Age, and returns false once Age reaches
 * 1.
 */
using System;
using UnityEngine;
using MelsaZa;

public class Particle
{
	public Vector3			Position		= Vector3.zero;
	public Quaternion		Rotation		= Quaternion.identity;
	public Vector3			Scale			= Vector3.one;
	public float			Age;
	public float			AgeInc;
	public Color			MainColor		= Color.white;
	public ParticlesEmitter	Emitter;
	public	Vector3			Velocity		= Vector3.zero;

	public	bool	UpdateParticle () {
		Vector3 tangential, radial;
		
		radial	= Vector3.zero;
		// The unit direction from the emitter's current position back to its previous one. It
		// stays zero when the emitter has not moved.
		radial	= Emitter.PrevPosition - Emitter.transform.position;
		radial.Normalize ();
		
		Vector3 a = radial;
		
		radial *= Emitter.RadialAccel;
		
		// Turns the radial direction 90 degrees in the xy plane, (x,y) to (-y,x), so (1,0) becomes
		// (0,1).
		float	nx = a.x;
		a.x = -a.y;
		a.y = nx;
		
		tangential	 = a;
		tangential	*= Emitter.TangentAccel;
		
		Velocity += (radial + tangential) * Time.fixedDeltaTime; 
		
		// The gravity curve value is added to the y velocity on each call and is not scaled by
		// time.
		Velocity.y += Emitter.Gravity.Evaluate (Age);
		// Position moves by the whole velocity on each call, then z is snapped to the emitter's z.
		Position += Velocity;
		Position = new Vector3 (Position.x, Position.y, Emitter.transform.position.z);

		Rotation	 = Quaternion.Euler(0, 0, Emitter.Spin.Evaluate (Age) * 360.0f) * Emitter.gameObject.transform.localRotation;
		
		float S = Emitter.Size.Evaluate (Age);
		Scale = Vector3.Scale (new Vector3 (S, S, S), Emitter.gameObject.transform.localScale);
		
		MainColor = Emitter.Colors.GetColor (Age);
		
		// Age grows by AgeInc times fixedDeltaTime. With AgeInc 0.5 and a step of 0.02, that is
		// 0.01 per call, so a particle starting at Age 0 lasts 100 calls.
		Age		+= AgeInc * Time.fixedDeltaTime;
		
		if (Age >= 1)
			return false;
		
		return true;
	}

}
