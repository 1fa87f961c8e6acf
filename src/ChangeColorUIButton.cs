/// <summary>
/// A UIButton whose look the menus recolour by its state.
/// </summary>
public class ChangeColorUIButton : UIButton {
}
