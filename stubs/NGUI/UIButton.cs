// Stand-in for NGUI's UIButton: a button whose state is kept by UIButtonColor.
public class UIButton : UIButtonColor
{
}
