// Stand-in for the UI widget library: UI2DSprite, a widget showing a single sprite.
public class UI2DSprite : UIWidget
{
}
