namespace NORRATRA.AudioManager{
	/// <summary>
	/// One entry of the asset's channel list.
	/// </summary>
	[System.Serializable]
	public class AudioChannelList
	{
		public AudioChannelType type;
	}
}
