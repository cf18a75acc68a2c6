/// <summary>
/// Scene name strings that UIEvent passes to Application.LoadLevel and
/// UnityControl.SendShowTableScreen.
/// </summary>
public class SceneNames
{
	public static string scene_ji_mu = "JIMU_GAME";
	public static string scene_ji_mu_guide = "JIMU_GUIDE";
	public static string scene_ji_mu_home = "JIMU_HOME";
}
