/*
 * Runs a CPU particle system in play mode and in the editor. Each fixed step turns a per-second
 * emission rate into whole particles, scatters them along the path the object moved since the last
 * step, advances every particle once and drops the dead ones. OnRenderObject draws the shared
 * textured quad once per particle, each with its own colour and transform. Awake, and the
 * edit-mode rebuild in FixedUpdate, create the mesh and material through Resize. Emission stops
 * after Lifetime when Continius is false, or after DestroySoft, and the object destroys itself
 * once no particles remain, raising onDestroyEvent first.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Диапазон значений LifeMin .. LifeMax задает время жизни каждой частицы
/// </summary>


[ExecuteInEditMode]
public class ParticlesEmitter : MonoBehaviourEx {
	/// <summary>
	/// Particles per second; fractions carry over between steps through m_EmissionResidue.
	/// </summary>
	public int Emission;
	public int MaxParticles;
	public float Lifetime;
	public bool Continius = true;
	public bool Relative;
	public bool FromtToBack;
	public bool Group;
	
	public float LifeMin;
	public float LifeMax;
	public bool LifeRandomize;
	
	public float Direction;
	public float Spread;
	public AnimationCurve Speed;
	public AnimationCurve Gravity;
	public float RadialAccel;
	public float TangentAccel;

	public AnimationCurve Size;
	public AnimationCurve Spin;
	
	public ColorGradient Colors;
	
	public Texture Texture;
	public Shader Shader;
	
	float m_Age;
	float m_EmissionResidue;
	public Vector3 PrevPosition = Vector3.zero;
	
	Mesh m_Mesh;
	Material m_Material;
	private bool do_Emitt = true;
	
	private List<Particle> m_Particles = new List<Particle>();
	public int ParticlesCount {
		get {
			return m_Particles.Count;
		}
	}
	//-----------------------------------------------------
	void Awake() {
	   PrevPosition = transform.position ;
	   Resize();
	}
	//-----------------------------------------------------
	public void Resize() {
		// Builds the quad and material only when they are missing, so a rebuild must null them
		// first, as FixedUpdate does. The quad is sized in texture pixels, e.g. a 64x32 texture
		// gives corners at (±32, ±16); without a texture the mesh gets no vertices.
		if(m_Mesh == null) {
			m_Mesh = new Mesh();
			if(Texture) {
				float w2 = Texture.width * 0.5f;
				float h2 = Texture.height * 0.5f;
				m_Mesh.vertices =  new Vector3[] {
					new Vector3(-w2, -h2, 0), new Vector3(-w2,  h2, 0),
					new Vector3( w2,  h2, 0), new Vector3( w2, -h2, 0)
				};
				m_Mesh.uv = new Vector2[] {
					new Vector2(0, 0), new Vector2(0, 1.0f),
					new Vector2(1.0f, 1.0f), new Vector2(1.0f, 0),
				};
				m_Mesh.triangles =  new int[] {
					0, 1, 2, 2, 3, 0,
				};
			}
		}
		if(m_Material == null) {
			if(!Shader) {
				Shader = UnityEngine.Shader.Find("evnodor/Sprites/Normal");
			}
			m_Material = new Material(Shader);
			m_Material.mainTexture = Texture;
		}
	}
	//-----------------------------------------------------
	void OnRenderObject() {
		if(m_Material == null || m_Mesh == null) {
			return;
		}
	   if(m_Particles.Count > 0) {
			for(int i = 0; i < m_Particles.Count; i++) {
				// SetPass must follow SetColor so each draw uses that particle's colour.
				m_Material.SetColor("_Color", m_Particles[i].MainColor);
				
				 m_Material.SetPass(0);
			    
			    Matrix4x4 m = Matrix4x4.TRS(m_Particles[i].Position, m_Particles[i].Rotation, m_Particles[i].Scale);
	   			Graphics.DrawMeshNow(m_Mesh, m, 0);
			}
		}
	}
	//-----------------------------------------------------
	void FixedUpdate() {
		
		if(frozen) {
			return;
		}
	   //Вычисляем прошедшие с последнего шага время
		if(!Continius) {
			// With Continius off, emission lasts Lifetime seconds of fixed-step time.
			m_Age+= Time.fixedDeltaTime;
			if(m_Age >= Lifetime) {
				do_Emitt = false;
			}
		}
		if(do_Emitt == false) {
			// Reached after emission stops; the object is removed only once the last particle has
			// died.
			if(ParticlesCount < 1) {
				if(onDestroyEvent != null) {
					onDestroyEvent();
				}
				DestroyImmediate(gameObject, true);
				return;
			}
		} else {
			//Вычисляем кол-во генерируемых в этом такте частиц. 
		    float fEmission = (Emission * Time.fixedDeltaTime ) + m_EmissionResidue;
			// Example: Emission 30 with a 0.02 s step gives 0.6 per step, so the first step emits
			// none and keeps 0.6, and the second has 1.2, emits one and keeps 0.2.
			int Emits = (int)fEmission;
			m_EmissionResidue = fEmission - Emits;
		    //Сотворяем требуемое кол-во частиц
		    for(int i = 0; i < Emits; i++) {
				// MaxParticles caps the live count; extra emissions in this step are discarded,
				// not deferred.
				if(ParticlesCount >= MaxParticles) {
					break;
				}
		        //Фигачим новую жавую часть
		        Particle p = new Particle();
		        //Стервим ее по случайным дифузным координатам около эмиттера
				p.Position = PrevPosition + (transform.position-PrevPosition) * Randomizer.Float(0,1);
				p.Emitter = this;
		        //Для начала она молода
		        p.Age = 0.0f;
				float uLifetime = 0;
				if(LifeRandomize) {
					uLifetime = Randomizer.Float(LifeMin , LifeMax );
				}else {
					uLifetime = LifeMax;
				}
		        // Age step per unit time, the reciprocal of the chosen lifetime: 2 s gives 0.5.
		        p.AgeInc = 1.0f / uLifetime;
		        //Вычисляем скорость по направлению
				float uDirection = Direction - Mathf.PI / 2 + Randomizer.Float(0, Spread) - Spread /2 ;
				if(Relative) {
					// Vector3.Angle gives degrees between the two positions taken as vectors from
					// the origin, converted here to radians; the resulting unit vector becomes the
					// velocity.
					uDirection += Mathf.Deg2Rad * Vector3.Angle(PrevPosition, transform.position ) + Mathf.PI / 2;
					p.Velocity.x = Mathf.Cos(uDirection);
				    p.Velocity.y = Mathf.Sin(uDirection);
				}
			    
			    
		        //Добавляем частицу
		        m_Particles.Add(p);
		    }
		}

		    //Отдаем мертвые серсом
	    m_Particles.RemoveAll( RemoveParticlePredicate);
	    // Stored after emission so the next step interpolates from here.
	    if (gameObject!=null)
	    PrevPosition = gameObject.transform.position;
	    // In the editor, a material that has lost its texture is rebuilt from scratch via Resize.
	    if(!Application.isPlaying && Texture && ParticlesCount > 0 && m_Material && m_Material.mainTexture == null) {
			m_Material = null;
			m_Mesh = null;
			Resize();
		}
	}
	//---------------------------------------------------------------
	/// <summary>
	/// //Функция вернет true если частица мертва
	/// </summary>
	private static bool RemoveParticlePredicate(Particle particle) {
		// Advances the particle as a side effect, so the RemoveAll call in FixedUpdate both steps
		// every particle once and drops those that report death.
		return (particle.UpdateParticle() == false);
	}
	public event  Action onDestroyEvent;
	/// <summary>
	/// Stops emission only; existing particles finish, and FixedUpdate then destroys the object.
	/// </summary>
	public void DestroySoft() {
		do_Emitt = false;
	}
}
