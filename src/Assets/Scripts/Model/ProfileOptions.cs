/*
 * Holds one profile's player settings: four audio volumes, fullscreen and custom cursor flags, and
 * a game type. The constructor sets the defaults, and the volume setters keep each volume within 0
 * to 1.
 */
using UnityEngine;

public class ProfileOptions {

    public enum GameType {
        Undefined = -1,
        Regular,
        Expert,
        Hardcore
    }

	private float m_soundVolume;
	private float m_musicVolume;
    private float m_voiceVolume;
    private float m_interNoiseVolume;

	private bool  m_fullscreen;
	private bool  m_customCursor;
    /// <summary>
    /// Stored as a plain int. Its -1 default matches GameType.Undefined, and the gameType setter
    /// accepts any value without checking it against the enum.
    /// </summary>
    private int   m_GameType = -1;

    public ProfileOptions()
    {
		m_soundVolume = 0.5f;
        m_musicVolume = 0.5f;
        m_voiceVolume = 0.5f;
        m_interNoiseVolume = 0.5f;
        
		// Fullscreen starts from the screen's state at the moment of construction.
		m_fullscreen = UnityEngine.Screen.fullScreen;
        m_customCursor = true;
	}

    public float soundVolume
    {
        get { return m_soundVolume; }
        // Mathf.Clamp01 pins out-of-range input, so 1.3 stores 1 and -0.2 stores 0.
        set { m_soundVolume = Mathf.Clamp01(value); }
    }

	public float musicVolume
	{
		get { return m_musicVolume; }
		set { m_musicVolume = Mathf.Clamp01(value); }
	}

    public float voiceVolume
    {
        get { return m_voiceVolume; }
        set { m_voiceVolume = Mathf.Clamp01(value); }
    }

    public float interNoiseVolume
    {
        get { return m_interNoiseVolume; }
        set { m_interNoiseVolume = Mathf.Clamp01(value); }
    }

	public bool fullScreen
	{
		get { return m_fullscreen; }
		set { m_fullscreen = value; }
	}

	public bool customCursor
	{
		get { return m_customCursor; }
		set { m_customCursor = value; }
	}

    public int gameType
    {
        get { return m_GameType; }
        set { m_GameType = value; }
    }

}
