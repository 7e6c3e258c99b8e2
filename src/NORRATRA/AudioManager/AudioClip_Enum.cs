/*
 * Names the game's sound clips, one value for each impact, player, item, music or alert sound.
 */
namespace NORRATRA.AudioManager
{
    /// <summary>
    /// Values are implicit, counting from 0 for IMPACT_BRICK to 12 for NO_AMMO, so reordering
    /// changes each number.
    /// </summary>
    public enum AudioClip_Enum
    {
        IMPACT_BRICK,
        IMPACT_GLASS,
        IMPACT_WOOD,
        PLAYER_READY,
        ITEM_PICKUP,
        PLAYER_FALLING,
        PLAYER_HIT,
        PLAYER_FIRE,
        PLAYER_READY_HIGH,
        GAME_OVER,
        BGM,
        SWOOSH,
        NO_AMMO,
    }
}
