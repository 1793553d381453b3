/// <summary>
/// The panel that shows the player's influence (social exp).
/// </summary>
public class InfluencePanelController : GlobalPanelController
{
}
