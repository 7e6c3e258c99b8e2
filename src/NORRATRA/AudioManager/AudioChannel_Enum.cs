namespace NORRATRA.AudioManager
{
    /// <summary>
    /// Channel list entry i is value i+1, so NONE stays first and new channels go at the end.
    /// </summary>
    public enum AudioChannel_Enum
    {
        NONE,
        BGM,
        SFX,
    }
}
