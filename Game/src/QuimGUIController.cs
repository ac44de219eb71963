
/// <summary>
/// The controller of a QuimGUI panel.
/// </summary>
public class QuimGUIController : BravinexGUIController {
}
