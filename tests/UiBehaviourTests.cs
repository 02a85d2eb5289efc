using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// The small UI behaviours and BMGlyph.
public class UiBehaviourTests
{
    // The "bgm" bundle: the click sound, a blank placeholder.
    static AssetBundle Bgm()
    {
        // Only the asset name matters; the empty bytes are never played for real.
        return AssetBundle.LoadFromMemory(Host.Zip("sound_ui_click.wav", new byte[0]));
    }

    [Fact]
    public void LayoutBehavioursKeepToTheirLimits()
    {
        Host.NewScene();
        RectTransform limit = Host.Ui("Limit").GetComponent<RectTransform>();
        limit.sizeDelta = new Vector2(400, 200);
        UIDragPanel drag = Host.Ui("Handle", limit).AddComponent<UIDragPanel>();
        drag.LimitRect = limit;
        drag.DragObj = drag.GetComponent<RectTransform>();
        Input.mousePosition = new Vector3(320, 540);
        Host.Press(drag, ExecuteEvents.dragHandler);
        Assert.Equal(new Vector3(100, 150), drag.DragObj.localPosition);
        // A pointer far outside the 400 x 200 limit is clamped, so the handle stops at (0, 200).
        Input.mousePosition = new Vector3(-50, 2000);
        Host.Press(drag, ExecuteEvents.dragHandler);
        Assert.Equal(new Vector3(0, 200), drag.DragObj.localPosition);

        TipLabel tip = Host.Ui("Tip").AddComponent<TipLabel>();
        Text t = tip.TextLable = Host.Ui("Text", tip.transform).AddComponent<Text>();
        t.font = new Font("Arial");
        t.text = "Tip: 提示";
        tip.image = Host.Ui("Bg", tip.transform).GetComponent<RectTransform>();
        UIItemSizeList list = Host.Ui("List").AddComponent<UIItemSizeList>();
        list.parent = list.transform;
        list.childs_trans = System.Array.ConvertAll(new[] { 0, -250, 600 }, x =>
        {
            Transform c = Host.Ui("Item").transform;
            c.position = new Vector3(x, 0);
            return c;
        });
        UIpoint point = Host.Ui("Point").AddComponent<UIpoint>();
        point.transform.localPosition = new Vector3(300, 20, 5);
        EngineHost.Frame();
        // Expected width is 50 plus each character's advance at the text's font size; 999 for a
        // character the font lacks makes the assert fail loudly. Height is fixed at 60.
        int sum = 50;
        CharacterInfo ci;
        foreach (char c in t.text) sum += t.font.GetCharacterInfo(c, out ci, t.fontSize) ? ci.advance : 999;
        Assert.Equal(new Vector2(sum, 60), tip.image.sizeDelta);
        // Items at x 0 and 600 keep scale 1; the one at -250 is halved.
        Assert.Equal(new[] { Vector3.one, new Vector3(0.5f, 0.5f, 1), Vector3.one }, System.Array.ConvertAll(list.childs_trans, c => c.localScale));
        // UIpoint moves local x 300 to about 355.556, keeps y and zeroes z.
        Assert.True(Vector3.Distance(new Vector3(355.556f, 20, 0), point.transform.localPosition) < 0.01f);
    }

    [Fact]
    public void EnableTimeBehavioursPlaySetHideAndDestroy()
    {
        Host.NewScene();
        GameObject go = new GameObject("Effect"), gone = new GameObject("Gone");
        go.SetActive(false);
        gone.SetActive(false);
        go.AddComponent<Animator>();
        go.AddComponent<TXAnim>().animName = "boom";
        AnimPlay play = go.AddComponent<AnimPlay>();
        // The null entry must be skipped, not stop play.
        play.particals = new[] { go.AddComponent<ParticleSystem>(), null };
        play.animations = new[] { go.AddComponent<Animation>() };
        play.audios = new[] { go.AddComponent<AudioSource>() };
        play.audios[0].clip = Bgm().LoadAsset<AudioClip>("sound_ui_click");
        go.AddComponent<AnimationCtrl>();
        go.AddComponent<InputSet>();
        InputField field = go.GetComponent<InputField>();
        field.text = "hello";
        go.AddComponent<Waiting>().obj = Host.Ui("Spinner");
        go.AddComponent<DestroyYield>().hide = true;
        // Both wait 0.5 s; gone is never disabled, go is.
        gone.AddComponent<DestroyYield>().timer = go.GetComponent<DestroyYield>().timer = 0.5f;
        go.SetActive(true);
        gone.SetActive(true);
        EngineHost.Frame();
        Assert.Equal("boom", go.GetComponent<Animator>().playingState);
        Assert.True(play.particals[0].isPlaying && play.animations[0].isPlaying && play.audios[0].isPlaying);
        Assert.Equal(InputField.LineType.MultiLineSubmit, field.lineType);
        // The caret sits at the end of "hello", index 5.
        Assert.Equal(5, field.caretPosition);
        Waiting.WaitStatus(false);
        Assert.Null(GameObject.Find("Spinner"));
        Waiting.WaitStatus(true);
        Assert.NotNull(GameObject.Find("Spinner"));
        go.SendMessage("OnAnimationEnd");
        Assert.False(go.activeSelf);

        // Disabled, the wait stops; it starts again when the object is enabled again.
        EngineHost.RunFrames(15);
        go.SetActive(true);
        EngineHost.RunFrames(15);
        Assert.True(gone == null && go.activeSelf);
        EngineHost.RunFrames(15);
        // With hide set, go ends inactive rather than destroyed.
        Assert.False(go == null || go.activeSelf);
    }

    [Fact]
    public void LoadingBarAndLuaButtonsReachLua()
    {
        Host.NewScene();
        Host.StartLua();
        BYUpdateAssets loading = Host.Ui("LoadingPanel").AddComponent<BYUpdateAssets>();
        loading.progress = Host.Ui("Slider", loading.transform).AddComponent<Slider>();
        loading.progressNum = Host.Ui("Num", loading.transform).AddComponent<Text>();
        EngineHost.RunFrames(10);
        // The bar ends at 0.2 while the number reads "100%", and OnFinishUpdata reaches Lua.
        Assert.Equal(0.2f, loading.progress.value, 3);
        Assert.True(Host.WaitLog("Lua call: CallUIEvent(Click, LoadingPanel, OnFinishUpdata)"));
        Assert.Equal("100%", loading.progressNum.text);

        var dic = AssetsBundleControl.AssetsDic;
        AssetBundle old;
        float volume = SoundControl.soundVolume;
        dic.TryGetValue("bgm", out old);
        // AssetsDic and soundVolume are static, so both are swapped here and restored in finally.
        dic["bgm"] = Bgm();
        SoundControl.soundVolume = 1f;
        try
        {
            UnityButtonToLua button = Host.Ui("BuyBtn").AddComponent<UnityButtonToLua>();
            button.m_panelName = "Shop";
            button.m_CtrlName = "Buy";
            Host.Press(button, ExecuteEvents.pointerDownHandler);
            Host.Press(button, ExecuteEvents.pointerUpHandler);
            Host.Press(button, ExecuteEvents.pointerClickHandler);
            foreach (string kind in new[] { "Down", "Up", "Click" })
                Assert.True(Host.Logged("Lua call: CallUIEvent(" + kind + ", Shop, Buy)"));
            Assert.Equal("sound_ui_click", AudioSource.playedAtPoint[AudioSource.playedAtPoint.Count - 1].name);
        }
        finally { if (old == null) dic.Remove("bgm"); else dic["bgm"] = old; SoundControl.soundVolume = volume; }
    }

    [Fact]
    public void GlyphKerningAndTrim()
    {
        BMGlyph g = new BMGlyph { x = 10, y = 20, width = 30, height = 40 };
        // Kerning is a flat array of char, amount pairs; setting a char again replaces its amount
        // in place and keeps the order.
        g.SetKerning('A', -2);
        g.SetKerning('V', 3);
        g.SetKerning('A', -4);
        Assert.Equal(new int[] { 'A', -4, 'V', 3 }, g.kerning);
        Assert.Equal(-4, g.GetKerning('A'));
        // A character with no pair gives 0.
        Assert.Equal(0, g.GetKerning(0));
        // From x 10, y 20, 30 by 40: width 35 - 15 = 20, height 50 - 25 = 25, offsets 15 - 10 = 5
        // and 25 - 20 = 5.
        g.Trim(15, 25, 35, 50);
        Assert.Equal(new[] { 15, 25, 20, 25, 5, 5 }, new[] { g.x, g.y, g.width, g.height, g.offsetX, g.offsetY });
    }
}
