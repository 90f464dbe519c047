/// <summary>
/// Runs the inherited minigame, hides its return portal and swaps in water sounds.
/// </summary>
public class Scene_137_mg_drop : Scene_137_mg_fire_salamander_r
{
    public override void Start()
	{
		base.Start();

		m_returnPortal.Hide();

		m_pumpSound = "137_mg/137_mg_water";
		m_resovleSound = "137_mg/137_mg_resolve_water";
	}
}
