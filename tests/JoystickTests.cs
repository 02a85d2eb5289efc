/*
 * Checks the joystick mapping from start to finish. InputManager.Init builds InputM either from a
 * file saved under MethodLibrary.ApplicationPath() or from the defaults, and button and axis reads
 * follow the keys and axes set before each frame.
 */
using System.IO;
using FENVEVEX;
using UnityEngine;
using Xunit;

// The joystick mapping, saved under the application path and read against the keys and axes pressed.
public class JoystickTests
{
    [Fact]
    public void ChangedMappingIsSavedLoadedAndAnswersInput()
    {
        Host.NewScene();
        InputManager.Init();
        InputManager im = InputManager.InputM;
        Input.SetKey(KeyCode.Joystick1Button0, true);
        EngineHost.Frame();
        Assert.True(im.GetButton("A") && im.GetButtonDown("A"));
        Assert.False(im.GetButton("B"));
        // GetButtonDown holds only in the frame the key went down. The next frame the button is
        // still held but no longer new, and the frame after release gives GetButtonUp.
        EngineHost.Frame();
        Assert.True(im.GetButton("A") && !im.GetButtonDown("A"));
        Input.SetKey(KeyCode.Joystick1Button0, false);
        EngineHost.Frame();
        Assert.True(im.GetButtonUp("A") && !im.GetButton("A"));

        im.SetButtonKeycode("A", "Space");
        // Z is not a mapped button; after the reload it must not appear in the axis table.
        im.SetButtonKeycode("Z", "Space");
        im.SetHLInvert(-1);
        im.SetVDInvert(-1);
        im.Save();
        Assert.True(File.Exists(MethodLibrary.ApplicationPath() + "/InputData/InputData"));

        // A second Init rebuilds InputM, so the reads below come from the mapping saved to disk.
        InputManager.Init();
        im = InputManager.InputM;
        Assert.False(im.JSA.AxisDic.ContainsKey("Z"));
        Input.SetKey(KeyCode.Space, true);
        Input.SetAxis("H_L", 0.5f);
        Input.SetAxis("V_L", 0.25f);
        Input.SetAxis("V_D", 1f);
        EngineHost.Frame();
        Assert.True(im.GetButtonDown("A"));
        // The -1 inverts flip H_L and V_D, so 0.5 reads as -0.5 and 1 reads as -1. V_L keeps 0.25,
        // and the unset H_R reads 0.
        Assert.Equal(-0.5f, im.GetHorizontalL());
        Assert.Equal(0.25f, im.GetVerticalL());
        Assert.Equal(-1f, im.GetVerticalD());
        Assert.Equal(0f, im.GetHorizontalR());
    }

    [Fact]
    public void MissingOrUnreadableSaveGivesTheDefaults()
    {
        foreach (string saved in new[] { null, "not a saved mapping" })
        {
            Host.NewScene();
            if (saved != null)
            {
                Directory.CreateDirectory(MethodLibrary.ApplicationPath() + "/InputData/");
                File.WriteAllText(MethodLibrary.ApplicationPath() + "/InputData/InputData", saved);
            }
            InputManager.Init();
            // Both cases load the 16 default entries, and only the unreadable file logs a line
            // containing LoadData.
            Assert.True(Host.Logged("JoyStick:数据加载完成！Length=16"));
            Assert.Equal(saved != null, Host.Logged("LoadData"));
            Input.SetKey(KeyCode.Joystick1Button9, true);
            Input.SetAxis("H_R", 0.75f);
            EngineHost.Frame();
            Assert.True(InputManager.InputM.GetButton("SELECT"));
            Assert.Equal(0.75f, InputManager.InputM.GetHorizontalR());
        }
    }
}
