/*
 * Holds the channel list and clip list that the audio manager reads at startup, with two text
 * assets linked alongside them.
 */
using System.Collections.Generic;
using UnityEngine;

namespace NORRATRA.AudioManager{
    [CreateAssetMenu(fileName = "AudioClipsManager")]
    public class AudioClipsScriptableObject : ScriptableObject
	{
        [Header("Channel List")]
		public List<AudioChannelList> channelList;
        [Header("Clips")]
		public List<SingleAudioClip> clipList;

        [SerializeField]
        public TextAsset channelEnumFile;
        [SerializeField]
        public TextAsset clipsEnumFile;
    }

}
