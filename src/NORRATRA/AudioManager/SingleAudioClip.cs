using UnityEngine;

namespace NORRATRA.AudioManager{
	/// <summary>
	/// One entry of the asset's clip list: the clip and the channel it plays on.
	/// </summary>
	[System.Serializable]
	public class SingleAudioClip
	{
		public AudioClip clip;
		public AudioChannel_Enum channel;
	}
}
