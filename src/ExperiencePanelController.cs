/// <summary>
/// The panel that shows the player's experience.
/// </summary>
public class ExperiencePanelController : GlobalPanelController
{
}
