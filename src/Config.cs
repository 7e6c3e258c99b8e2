/// <summary>
/// Tag strings must match the names in Unity's Tag Manager exactly.
/// </summary>
public static class Config
{
    //TAG
    public const string TAG_WOOD = "Wood";
    public const string TAG_GLASS = "Glass";
    public const string TAG_BRICK = "Brick";
    public const string TAG_EDGE = "Edge";
    public const string TAG_PLAYER = "Player";
    public const string TAG_WAVE = "Wave";

    //WAVE
    public const float MAX_DMG_TAKE = 2f;   //Min value: (how long it takes to move away once hit x2)
}
