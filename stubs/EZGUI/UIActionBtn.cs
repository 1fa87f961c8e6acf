// Stands in for EZ GUI's UIActionBtn (bought package): a button for in-game actions.
public class UIActionBtn : UIButton
{
}
