/*
 * Exercises language packs and sound settings. Phone writes an APK holding a Chinese and an
 * English pack, points Application.dataPath at it and adds a LanguageManager. LanguageItem labels
 * then take their text, font and picture from the pack Language.La has loaded, and a pack already
 * loaded is reused without reading the APK again. The sound tests store volumes in PlayerPrefs and
 * register a "bgm" bundle before SoundControl starts, then read volumes, clips and the list of
 * sounds played at a point.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Language packs read from the APK; sound volumes, clips and options.
public class LanguageSoundTests
{
    // A pack as the game builds it: the text table, a font and a picture (size tells the packs apart).
    static byte[] Pack(string name, int size, string table = null)
    {
        // Each pack is itself a zip. The flag picture is size by size pixels, so the sprite's
        // width, 2 for Chinese and 3 for English, shows which pack was applied.
        return Host.Zip("Language.txt", Encoding.UTF8.GetBytes(table ?? "key,value\ntitle," + name + " title\n"),
            "font.ttf", new byte[] { 0, 1, 0, 0 }, "flag.png", new Texture2D(size, size).EncodeToPNG());
    }

    // 0.1 s of 8 kHz 8-bit mono silence.
    static byte[] Wav()
    {
        MemoryStream ms = new MemoryStream();
        BinaryWriter w = new BinaryWriter(ms);
        // The RIFF size counts everything after its own field: 4 bytes of "WAVE", 8 + 16 for the
        // fmt chunk and 8 + 800 for the data chunk, 836 in all.
        w.Write("RIFF".ToCharArray()); w.Write(836); w.Write("WAVEfmt ".ToCharArray());
        // PCM with one channel at 8000 samples a second, 8000 bytes a second, 1 byte a frame and 8
        // bits a sample, so the 800 data bytes last 800 / 8000 = 0.1 s.
        w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(8000); w.Write(8000); w.Write((short)1); w.Write((short)8);
        w.Write("data".ToCharArray()); w.Write(800); w.Write(new byte[800]);
        return ms.ToArray();
    }

    // The phone: Application.dataPath is the APK, holding the packs under assets/.
    static string Phone(byte[] chinese = null, string englishTable = null)
    {
        Host.NewScene(RuntimePlatform.Android);
        // Both fields are static and would otherwise carry the previous test's language and
        // download path into this one.
        Language.La = null;
        LanguageManager.downAsset = string.Empty;
        string apk = Path.Combine(Application.persistentDataPath, "game.apk");
        File.WriteAllBytes(apk, Host.Zip("assets/languagechinese", chinese ?? Pack("chinese", 2), "assets/languageenglish", Pack("english", 3, englishTable)));
        Application.dataPath = apk;
        new GameObject("LanguageManager").AddComponent<LanguageManager>();
        return apk;
    }

    static Text Label(string key)
    {
        GameObject go = new GameObject(key);
        Text text = go.AddComponent<Text>();
        LanguageItem item = go.AddComponent<LanguageItem>();
        item.key = key;
        item.CText = item.CFont = true;
        return text;
    }

    static Dropdown Choices(GameObject go)
    {
        Dropdown dd = go.AddComponent<Dropdown>();
        dd.options = new List<Dropdown.OptionData> { new Dropdown.OptionData("中文"), new Dropdown.OptionData("English") };
        return dd;
    }

    [Fact]
    public void PackFromTheApkFillsItemsAndDropdownSwitchesLanguage()
    {
        Phone();
        Text text = Label("title");
        Image img = new GameObject("Flag").AddComponent<Image>();
        LanguageItem pi = img.gameObject.AddComponent<LanguageItem>();
        pi.key = "flag";
        pi.CImage = true;
        Assert.True(EngineHost.RunUntil(() => text.text == "chinese title"));
        Assert.Equal("font", text.font.name);
        Assert.Equal(2, img.sprite.texture.width);

        SetLanguage set = new GameObject("Options").AddComponent<SetLanguage>();
        set.dd = Choices(set.gameObject);
        // The change event is wired by hand here, so setting value to 1 calls Change just as a
        // player's pick would.
        set.dd.onValueChanged.AddListener(v => set.Change());
        set.dd.value = 1;
        Assert.True(EngineHost.RunUntil(() => text.text == "english title"));
        Assert.Equal(3, img.sprite.texture.width);
    }

    [Fact]
    public void LoadedPackComesFromTheCacheAndMissingKeysBlankTheText()
    {
        string apk = Phone();
        Text text = Label("title"), missing = Label("nokey");
        Assert.True(EngineHost.RunUntil(() => text.text == "chinese title"));
        Assert.Equal("", missing.text);

        // Once the APK is gone the English pack can't be read, so the label keeps the Chinese text
        // after five frames. Switching back to Chinese applies at once, with no frame run, because
        // that pack is already loaded.
        File.Delete(apk);
        Language.La.ChangeLanguage("english");
        EngineHost.RunFrames(5);
        Assert.Equal("chinese title", text.text);
        Language.La.ChangeLanguage("chinese");
        Assert.Equal("chinese title", text.text);
        Assert.Equal(string.Empty, LanguageManager.downAsset);
    }

    [Fact]
    public void APackWithoutATableIsLoggedAndTheNextSkipsRowsWithoutAComma()
    {
        // The Chinese pack has no Language.txt, which ends in a logged NullReferenceException. In
        // the English table, the blank line and the note row with no comma are passed over, and
        // the title row still applies.
        Phone(Host.Zip("font.ttf", new byte[] { 0, 1, 0, 0 }), "key,value\n\nnote\ntitle,english title\n");
        Text text = Label("title");
        Assert.True(EngineHost.RunUntil(() => Host.Logged("NullReferenceException")));
        Language.La.ChangeLanguage("english");
        Assert.True(EngineHost.RunUntil(() => text.text == "english title"));
    }

    [Fact]
    public void APackLoadedAfterASwitchIsCachedUnderItsOwnName()
    {
        Phone();
        Text text = Label("title");
        EngineHost.Frame();
        Language.La.ChangeLanguage("english");
        Assert.True(EngineHost.RunUntil(() => text.text == "english title"));
        Language.La.ChangeLanguage("chinese");
        Assert.Equal("chinese title", text.text);
    }

    [Fact]
    public void ChoiceIsToldToLuaSavedAndPicksThePicture()
    {
        Host.NewScene();
        Host.StartLua();
        SelectLangage sl = new GameObject("Choice").AddComponent<SelectLangage>();
        Dropdown dd = Choices(sl.gameObject);
        dd.onValueChanged.AddListener(v => sl.OnValueChange());
        EngineHost.Frame();
        dd.value = 1;
        // Lua receives the new index 1 together with a second value 0, and the index is saved
        // under the Langage preference.
        Assert.True(Host.Logged("Lua call: OnLangageChange(1, 0)"));
        Assert.Equal(1, PlayerPrefs.GetInt("Langage"));

        Sprite en = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
        Image img = new GameObject("Pic").AddComponent<Image>();
        // With Langage saved as 1, the picture is expected to take the sprite at index 1 after a
        // frame; index 0 is left null.
        img.gameObject.AddComponent<LangagePic>().mysprites = new[] { null, en };
        EngineHost.Frame();
        Assert.Same(en, img.sprite);
    }

    static SoundControl Sound(string sound, string music)
    {
        // Volumes are stored as strings. The clamp test passes "5" and "-1" to see them brought
        // into the range 0 to 1.
        PlayerPrefs.SetString("SoundVol", sound);
        PlayerPrefs.SetString("MusicVol", music);
        AssetsBundleControl.AssetsDic["bgm"] = AssetBundle.LoadFromMemory(Host.Zip("bgm/hall.wav", Wav(), "bgm/click.wav", Wav()));
        // playedAtPoint is a static list, cleared so only this test's sounds are counted.
        AudioSource.playedAtPoint.Clear();
        SoundControl sc = new GameObject("Sound").AddComponent<SoundControl>();
        sc.soundSaveName = "SoundVol";
        sc.musicSaveName = "MusicVol";
        return sc;
    }

    [Fact]
    public void SavedVolumesMusicSoundsAndOptionSliders()
    {
        Host.NewScene();
        SoundControl sc = Sound("0.25", "0.5");
        AudioSource music = sc.GetComponent<AudioSource>();
        // With isSound false this source follows the music volume; the new Fx source keeps the
        // default and follows the sound volume.
        sc.gameObject.AddComponent<SoundVolumeSync>().isSound = false;
        AudioSource fx = new GameObject("Fx").AddComponent<SoundVolumeSync>().GetComponent<AudioSource>();
        EngineHost.Frame();
        Assert.Equal(0.5f, music.volume);
        Assert.Equal(0.25f, fx.volume);

        SoundControl.PlayBackMusicName("hall");
        Assert.Equal("hall", music.clip.name);
        Assert.True(music.isPlaying);
        SoundControl.PlaySound("click");
        Assert.Equal("click", AudioSource.playedAtPoint[0].name);

        OptionItem oi = new GameObject("SoundOption").AddComponent<OptionItem>();
        oi.Type = OptionItem.OptionType.sound;
        oi.Sd = oi.gameObject.AddComponent<Slider>();
        oi.Sd.onValueChanged.AddListener(v => oi.SetValue());
        oi.Sd.value = 0.75f;
        EngineHost.Frame();
        Assert.Equal(0.75f, fx.volume);
    }

    [Fact]
    public void VolumesAreClampedAndMutedSoundsAreSkipped()
    {
        Host.NewScene();
        SoundControl sc = Sound("5", "-1");
        EngineHost.Frame();
        // "5" is clamped to 1 and "-1" to 0, and the music source's volume follows the clamped
        // music value.
        Assert.Equal(1f, SoundControl.soundVolume);
        Assert.Equal(0f, SoundControl.musicVolume);
        Assert.Equal(0f, sc.GetComponent<AudioSource>().volume);
        SoundControl.SetBackMusicVolume(2f);
        Assert.Equal(1f, SoundControl.musicVolume);

        // A sound played at volume 0 and a clip the bundle doesn't hold both leave playedAtPoint
        // empty.
        SoundControl.SetSoundVolume(0f);
        SoundControl.PlaySound("click");
        SoundControl.SetSoundVolume(1f);
        SoundControl.PlaySound("none");
        Assert.Empty(AudioSource.playedAtPoint);
    }
}
