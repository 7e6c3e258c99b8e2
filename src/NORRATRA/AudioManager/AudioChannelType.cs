namespace NORRATRA.AudioManager
{
    /// <summary>
    /// How AudioManager builds a channel: one looping or non-looping source, or a growing pool.
    /// </summary>
    public enum AudioChannelType
    {
        SINGLE_SOURCE_LOOP,
        SINGLE_SOURCE_NO_LOOP,
        MULTI_SOURCE,
    }
}
