/*
 * Sends a slider's value to SoundControl as music or sound volume, chosen by Type; SetValue reads
 * Sd.value each time it is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionItem : MonoBehaviour
{

    public enum OptionType
    {
        sound,//音效
        music,//音乐
        Vibrate,//振动
    }


    public OptionType Type = OptionType.music;
    public Slider Sd;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetValue()
    {
        switch (Type)
        {
            case OptionType.music:
                // A missing slider skips the call instead of throwing.
                if (Sd != null)
                {
                    SoundControl.SetBackMusicVolume(Sd.value);
                }
                break;
            case OptionType.sound:
                if (Sd != null)
                {
                    SoundControl.SetSoundVolume(Sd.value);
                }
                break;
            // Vibrate has no action, so a slider of this type changes nothing.
            case OptionType.Vibrate:
                break;
            default:
                break;
        }
    }
}
