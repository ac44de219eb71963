
/// <summary>
/// The daily challenge's GUI panel: the same framework as BravinexGUI.
/// </summary>
public class QuimGUI : BravinexGUI {
}
