// Stand-in for the cross-promotion plugin (third-party): the game uses only its type, as the
// parameter of ICrossPromotionPluginDelegate's callbacks.
public class CrossPromotionPlugin
{
}
