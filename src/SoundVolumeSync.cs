using UnityEngine;
[RequireComponent (typeof (AudioSource))]
public class SoundVolumeSync : MonoBehaviour {

	AudioSource AS;
	public bool isSound = true;// true is sound ,false is music
	/// <summary>
	/// Starts at -1, which no clamped volume equals, so the first frame always applies the volume.
	/// </summary>
	float volume = -1;
	void Start () {
		AS = transform.GetComponent<AudioSource>();
	}
	
	// Update is called once per frame
	void LateUpdate () {
		// Copies the shared volume only when it changes.
		if(isSound){
			if(volume !=SoundControl.soundVolume){
				volume = SoundControl.soundVolume;
				AS.volume = volume;
			}
		}else{
			if(volume !=SoundControl.musicVolume ){
				volume = SoundControl.musicVolume;
				AS.volume =  volume;
			}
		}
		
	}
}
