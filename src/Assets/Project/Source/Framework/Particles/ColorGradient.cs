using UnityEngine;

// Colours of a particle over its life: the colours spread evenly over 0..1, blended between neighbours.
[System.Serializable]
public class ColorGradient {
	[SerializeField] Color[] m_colors = { Color.white };

	public Color GetColor(float t) {
		if(m_colors == null || m_colors.Length == 0) {
			return Color.white;
		}
		float pos = Mathf.Clamp01(t) * (m_colors.Length - 1);
		int i = Mathf.Min((int)pos, m_colors.Length - 1);
		if(i == m_colors.Length - 1) {
			return m_colors[i];
		}
		return Color.Lerp(m_colors[i], m_colors[i + 1], pos - i);
	}
}
