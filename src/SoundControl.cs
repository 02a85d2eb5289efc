/*
 * Holds game-wide volumes in static fields and plays clips loaded from the bgm asset bundle. Start
 * takes the AudioSource on its object as the shared music source and restores both volumes from
 * the PlayerPrefs strings named by soundSaveName and musicSaveName. Sound effects play as one-shot
 * clips at soundVolume; music plays through that shared source at musicVolume.
 */
using UnityEngine;
using System.Collections.Generic;
[RequireComponent (typeof (AudioSource))]
public class SoundControl : MonoBehaviour {
	/// <summary>
	/// Registry of clips added through AddClip; it is read only by the editor readout in
	/// FixedUpdate.
	/// </summary>
	static List<AudioClip> AC = new List<AudioClip>();
    static AudioSource AS;
	public static float soundVolume = 1.0f;
	public static float musicVolume = 1.0f;
	public string soundSaveName = string.Empty;
	public string musicSaveName = string.Empty;
    int timeshow = 0;
	[TextArea(10,20)]
	public string Clips = string.Empty;
	// Use this for initialization
	void Start () {
		AS = transform.GetComponent<AudioSource>();
		string soundvol = PlayerPrefs.GetString(soundSaveName);
		if(!string.IsNullOrEmpty(soundvol)){
			Debug.Log("soudVolum="+soundvol);
			soundVolume = ClampVolume(float.Parse(soundvol));
		}
		string musicvol = PlayerPrefs.GetString(musicSaveName);
		if(!string.IsNullOrEmpty(musicvol)){
			Debug.Log("musicVolum="+musicvol);
			musicVolume = ClampVolume(float.Parse(musicvol));
			SetBackMusicVolume(musicVolume);
		}
	}
    
    void FixedUpdate()
    {
        // Refreshes the Clips text every 100 fixed steps, about every 2 s with a 0.02 s step, and
        // only in the Windows editor.
        if (AC.Count > 0&&MethodLibrary.GetPlaform()==RuntimePlatform.WindowsEditor)
        {
            timeshow--;
            if (timeshow <= 0)
            {
                Clips = "soundVolume=" + soundVolume + "\nmusicVolume=" + musicVolume +"\n\n"+ MethodLibrary.ArrayToString<AudioClip>(AC);
                timeshow = 100;
            }
        }
        
        
    }
    
	public static void AddClip(AudioClip _ac)
	{
        if(!AC.Contains(_ac)){
            AC.Add(_ac);
        }
		
	}
	public static void PlaySound(string _name){
		// Below 0.01 the clip is not even loaded.
		if(soundVolume<0.01f){
			return;
		}
		AudioClip _ac = AssetsBundleControl.AssetsDic["bgm"].LoadAsset(_name, typeof(AudioClip)) as AudioClip;
		if(_ac == null){
			return;
		}
		AudioSource.PlayClipAtPoint(_ac,Vector3.zero,soundVolume);
	}
	public static void SetSoundVolume(float _volume){
		soundVolume = ClampVolume(_volume);
	}
	public static void PlayBackMusicName(string _name)
	{
		AudioClip _ac = AssetsBundleControl.AssetsDic["bgm"].LoadAsset(_name, typeof(AudioClip)) as AudioClip;
		if(_ac == null){
			return;
		}
		AS.clip = _ac;
		AS.Play();
	}
	public static void SetBackMusicVolume(float _num){
		musicVolume = ClampVolume(_num);
		// Before Start runs, AS is null, so only the stored volume changes.
		if(AS != null){
			AS.volume = musicVolume;
		}
	}
	static float ClampVolume(float _value){
		return Mathf.Clamp(_value,0.0f,1.0f);
	}
}
