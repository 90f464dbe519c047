/*
 * Image effect that copies each rendered frame unchanged and, while a water drop is active,
 * overlays a rippling grid mesh textured with that frame. WaterDrop keeps all its state in
 * statics. Initialize builds the grid from the screen size, DropWater stamps a dent and arms a 3 s
 * timer, Update steps the ripple simulation on every second frame until the timer runs out, and
 * Render draws the displaced mesh. Start must run before any drop, since it builds the mesh.
 */
using UnityEngine;
using System.Collections.Generic;

public class PostEffectsSystem : MonoBehaviour {
	/// <summary>
	/// Global switch checked only at render time; the simulation keeps running while it is off.
	/// </summary>
	private static bool m_Enabled = true;
	public static bool Enabled {
		get { return m_Enabled; }
		set { m_Enabled = value; }
	}

	void Start() {
		WaterDrop.Initialize();
	}
	void Update() {
		if(WaterDrop.Enabled) {
			WaterDrop.Update();
		}
	}
	
	void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        Graphics.Blit (source, destination);
		if(Enabled) {
			if(WaterDrop.Enabled) {
				WaterDrop.Render(source);
				
			}
		}
	}
    	public static void DropWater(Vector3 position) {
		WaterDrop.Enabled = true;
		WaterDrop.Generate(position);
		WaterDrop.TotalTime = 3;
	}
	public static void StopWaterDrop() {
		WaterDrop.Enabled = false;
	}
	
	public static class WaterDrop {
		public static bool Enabled = false;
		public static float TotalTime = 3;
		
		/// <summary>
		/// 32x24 cells, so the grid has 33x25 vertices with one height per vertex.
		/// </summary>
		const int m_ResX = 32;
		const int m_ResY = 24;
		const float m_Power = 0.00005f;
		const float m_Flexibility = 0.05f;
		
		static Material m_Material = null;
		static Mesh m_Mesh;
		
		static float[,] A = new float[m_ResX+1,m_ResY+1];
		static float[,] B = new float[m_ResX+1,m_ResY+1];
		static Matrix4x4 m_Matrix;
		
		/// <summary>
		/// Previous (p) and current (n) height fields; they point at A and B after Generate and
		/// swap on every simulation step.
		/// </summary>
		static float[,] p = null;
		static float[,] n = null;
		static bool m_Up = false;
		
		static Vector3[] backVert;
		
		//-------
		public static void Initialize() {
			m_Matrix = Matrix4x4.TRS(new Vector3(App.ScreenWidth/2, App.ScreenHeight/2, -9000),
				Quaternion.Euler(-90,360,0), new Vector3(m_ResX, 1, m_ResY)
				);
			
			m_Mesh = CreatePlane.Generate(CreatePlane.Orientation.Horizontal, CreatePlane.AnchorPoint.Center, 
				m_ResX, m_ResY, App.ScreenWidth*1f/m_ResX, App.ScreenHeight*1f/m_ResY);
			
			
			// Rest positions; each step writes displaced vertices as offsets from these.
			backVert = new Vector3[m_Mesh.vertexCount];
            m_Mesh.vertices.CopyTo(backVert, 0);
			
			m_Mesh.colors = new Color[m_Mesh.vertexCount];
		}

		static void UpdateWawes() {
			//Создаем и заполняем массив значений высот для каждой вершины
		    Vector3[] mesh_vertices = m_Mesh.vertices;
			Color[] mesh_colors = m_Mesh.colors;
			// Only interior vertices are simulated, so every neighbour index stays in range and
			// border vertices never move.
			for (int x = 1; x < m_ResX; x++) {
				for (int y = 1; y < m_ResY; y++) {
				
		            Vector3 xx1 = new Vector3(0, 0, 0);
					xx1.x -= n[x-1, y]* 200; 
					xx1.x += n[x+1, y]* 200; 
					xx1.z -= n[x, y-1]* 200; 
					xx1.z += n[x, y+1]* 200; 
					// Displacement follows the height gradient, with the horizontal neighbour
					// difference on x and the vertical one on z, scaled by 200 and then 15.
					mesh_vertices[GetIndex(x,y)] = backVert[GetIndex(x,y)] + xx1*15;
					mesh_colors[GetIndex(x,y)] = Color.white *Mathf.Abs(n[x,y])*1000;
					
					//Вычисляем новое значение высоты для (x,y)
					float kk = (n[x-1,y] + n[x+1,y] + n[x,y+1] + n[x,y-1]) * 0.25f  - n[x,y];
					// Damped wave step with Flexibility 0.05: new = 1.95·n − 0.95·p + (neighbour
					// average − n), written into p, the older buffer.
					p[x,y] = (2 - m_Flexibility) * n[x,y] - (1 - m_Flexibility) * p[x,y] + kk;
				}
			}
			//Меняем местами матрицы для дальнейшего итеративного процесса
		    float[,] temp = p;
		    // After the swap, n holds the new heights and p the ones they came from.
		    p = n;
		    n = temp;
		
		    // Mesh.vertices and colors return copies, so the edited arrays must be assigned back.
		    m_Mesh.vertices = mesh_vertices;
			m_Mesh.colors = mesh_colors;
		}
	
		static int GetIndex(int x, int y) {
		    // Row-major with 33 vertices per row, e.g. (2,1) gives 35.
		    return y * (m_ResX+1) + x;
		}
		//----------------
		
		public static void Generate(int x, int y) {
			// Each drop resets both buffers, so any earlier ripple vanishes.
			A = new float[m_ResX+1,m_ResY+1];
			B = new float[m_ResX+1,m_ResY+1];
			p = A;
			n = B;
		    for (int i = -3; i < 4; i++) {
				for (int j = -2; j < 3; j++) {
			        // Height 6 − i² − j² over a 7x5 stamp, e.g. 6 at the centre, 1 at (±1,±2) and
			        // 0 beyond; it is subtracted, which makes a dent.
			        float hight = 6 - i*i - j*j;
					if(hight < 0) {
						hight = 0;
					}
					// The stamp centre is x+3, clamped so that drops near an edge pile onto the
					// last valid cell.
					int m_x = Mathf.Clamp(i + x + 3, 0, m_ResX-1);
					int m_y = Mathf.Clamp(j + y + 3, 0, m_ResY-1);
			        n[m_x, m_y] -= hight * m_Power;
			    }
		    }
		}
		
		public static void Generate(Vector3 position) {
			// Uses integer pixels per cell: a 1024-pixel width gives 32, so x = 500 maps to 15 − 1
			// = 14 and the dent centres on cell 17.
			int x = (int)position.x / (App.ScreenWidth/m_ResX) - 1;
			int y = (int)position.y / (App.ScreenHeight/m_ResY) - 1;
			Generate(x, y);
		}
		
		//------------------
		public static void Update() {
			TotalTime -= Time.deltaTime;
			if(TotalTime < 0) {
				Enabled = false;
				return;
			}
			// Simulates on alternate frames only, so ripple speed is half the frame rate.
			if(!m_Up) {
				UpdateWawes();
			}
			m_Up = !m_Up;
		}
		public static void Render(Texture texture) {
			// The material is created once on the first render; the frame texture is rebound on
			// every call.
			if(!m_Material) {
				m_Material = new Material(Shader.Find("evnodor/WaterDrop"));
			}
			m_Material.mainTexture = texture;
			m_Material.SetPass(0);
		    Graphics.DrawMeshNow(m_Mesh, m_Matrix);
		}
	}
}
