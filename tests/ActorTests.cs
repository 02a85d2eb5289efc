/*
 * Builds small scenes from bare GameObjects with RectTransforms and checks the fish, bullet,
 * monster and ball components by stepping frames with EngineHost. Each test asserts positions,
 * angles, active flags and the lines written to Host.Log. Each test starts from Host.NewScene, and
 * those that expect Lua calls also run Host.StartLua before building objects. Collisions are
 * imitated by sending OnTriggerEnter with a collider, and pointer input by Host.Press with an
 * ExecuteEvents entry point. Assets come from in-memory bundles made by Bundle and registered in
 * AssetsBundleControl.AssetsDic under a key.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// The game actors in a scene run by frames; hits come as physics sends them, clicks as input does.
public class ActorTests
{
    /// <summary>
    /// Every object gets a RectTransform, so At can cast its transform. A null parent leaves it at
    /// the scene root.
    /// </summary>
    static GameObject Go(string name, float x, float y, float z, Transform parent = null)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent);
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    /// <summary>
    /// Bullet and effect positions are compared, and field bounds checked, in the RectTransform's
    /// anchored position.
    /// </summary>
    static Vector3 At(Component c) { return ((RectTransform)c.transform).anchoredPosition3D; }

    static FishAction Fish(string name, float x, float z, float yaw, float speed)
    {
        GameObject go = Go(name, x, 0, z);
        go.transform.localEulerAngles = new Vector3(0, yaw, 0);
        go.AddComponent<Collider>();
        Go("body", 0, 0, 0, go.transform).AddComponent<Animator>().SetBool("die", true); // the controller has "die"
        FishAction f = go.AddComponent<FishAction>();
        f.isDie = false;
        f.moveSpeed = speed;
        // tagerRotation starts equal to the spawn yaw, and only the first test raises it to 90 to
        // make the fish turn.
        f.tagerRotation = new Vector3(0, yaw, 0);
        return f;
    }

    static BulletAction Bullet(float x, float z, float yaw)
    {
        // The name b1 is what the hit log lines are matched against. bulletSprites holds two null
        // slots.
        BulletAction b = Go("b1", x, 0, z).AddComponent<BulletAction>();
        b.transform.localEulerAngles = new Vector3(0, yaw, 0);
        b.image = b.gameObject.AddComponent<Image>();
        b.bulletSprites = new Sprite[2];
        return b;
    }

    static AssetBundle Bundle(string entry)
    {
        // The bundle is a zip from Host.Zip with one entry named entry, whose bytes are a 2x2
        // texture encoded as PNG.
        return AssetBundle.LoadFromMemory(Host.Zip(entry, new Texture2D(2, 2).EncodeToPNG()));
    }

    [Fact]
    public void BulletTracksASwimmingFishAndItsHitIsReported()
    {
        Host.NewScene();
        Host.StartLua();
        Transform panel = Go("Panel", 0, 0, 0, Go("Canvas", 0, 0, 0, Go("UIS", 0, 0, 0).transform).transform).transform;
        Go("PACKAGE", 0, 0, 0, panel);
        Transform bullets = Go("Bullets", 0, 0, 0, panel).transform;
        AssetsBundleControl.AssetsDic["fx"] = Bundle("TX_bullet.prefab");
        // TX_bullet from the fx bundle is registered so that a hit can place that effect under
        // Bullets.
        UnityToLua.AddToPackge("fx", "TX_bullet");
        // Fish 6 is not the bullet's target, and the test expects its hit to leave the bullet
        // active.
        FishAction fish = Fish("5", 300, 200, 0, 50), other = Fish("6", -300, 0, 0, 0);
        fish.tagerRotation = new Vector3(0, 90, 0);
        fish.rotateSpeed = 5;
        BulletAction b = Bullet(0, 0, 0);
        b.TargObj = fish.gameObject;
        EngineHost.RunFrames(10);
        Vector3 p = fish.transform.localPosition, r = fish.transform.localEulerAngles;
        // After 10 frames fish 5 is expected past z 200 and x 300, with its yaw partway from 0
        // toward 90 at rotateSpeed 5.
        Assert.True(p.z > 205 && p.x > 300 && r.y > 10 && r.y < 90, p + " " + r);
        // The bullet must steer: its forward stays within 2 degrees of the line to the moving
        // fish.
        Assert.True(Vector3.Angle(b.transform.forward, fish.transform.position - b.transform.position) < 2);
        // Pressing the fish is expected to send CallUIEvent down and up to FightPanel's
        // BackPic/backbutton.
        Host.Press(fish, ExecuteEvents.pointerDownHandler);
        Host.Press(fish, ExecuteEvents.pointerUpHandler);
        Assert.True(Host.Logged("CallUIEvent(Down, FightPanel, BackPic/backbutton)") && Host.Logged("CallUIEvent(Up, FightPanel"));

        b.SendMessage("OnTriggerEnter", other.GetComponent<Collider>());
        Assert.True(b.gameObject.activeSelf);
        b.SendMessage("OnTriggerEnter", fish.GetComponent<Collider>());
        Transform fx = bullets.Find("TX_bullet");
        Assert.True(Host.Logged("Lua call: OnBulletHitFish(b1, 5") && !b.gameObject.activeSelf && fx.gameObject.activeSelf);
        // The effect is expected to appear at the anchored position where the bullet was
        // deactivated.
        Assert.Equal(At(b).ToString(), At(fx).ToString());

        fish.BeDie();
        Assert.True(fish.GetComponentInChildren<Animator>().GetBool("die") && !fish.GetComponent<Collider>().enabled);
        // The fish is expected to be deactivated after 45 frames and by 55 frames after BeDie.
        EngineHost.RunFrames(45);
        Assert.True(fish.gameObject.activeSelf);
        EngineHost.RunFrames(10);
        Assert.False(fish.gameObject.activeSelf);
    }

    [Fact]
    public void FishDoubleClickWindowAndLeavingTheField()
    {
        Host.NewScene();
        Host.StartLua();
        // Fish 4 starts at x 2860 facing yaw 90 at speed 1000, so it is expected to leave the
        // field and be reported with OnFishDie while fish 3 stays.
        FishAction fish = Fish("3", 0, 0, 0, 0), away = Fish("4", 2860, 0, 90, 1000);
        Host.Press(fish, ExecuteEvents.pointerClickHandler);
        // A second click 101 frames after the first must not count as a double click. The third
        // click, 99 frames after the second, must count.
        EngineHost.RunFrames(101);
        Host.Press(fish, ExecuteEvents.pointerClickHandler);
        Assert.False(Host.Logged("OnDoubleClickFish"));
        EngineHost.RunFrames(99);
        Host.Press(fish, ExecuteEvents.pointerClickHandler);
        Assert.True(Host.Logged("Lua call: OnDoubleClickFish(3, "));
        Assert.True(Host.Logged("Lua call: OnFishDie(4, 0)") && !away.gameObject.activeSelf && fish.gameObject.activeSelf);
    }

    [Fact]
    public void BulletDropsATargetThatDiesOrLeaves()
    {
        // The loop runs once with the fish killed and once with it moved to x 1200. Either way,
        // one frame is expected to clear TargObj.
        foreach (bool dies in new[] { true, false })
        {
            Host.NewScene();
            Host.StartLua();
            FishAction fish = Fish("8", 300, 200, 0, 0);
            BulletAction b = Bullet(0, 0, 0);
            b.TargObj = fish.gameObject;
            EngineHost.Frame();
            if (dies) fish.BeDie(); else fish.transform.localPosition = new Vector3(1200, 0, 200);
            EngineHost.Frame();
            Assert.Null(b.TargObj);
            // With no target, a hit on any collider, here a plain wall, is expected to reach Lua
            // under that object's name.
            b.SendMessage("OnTriggerEnter", Go("wall", 0, 0, 0).AddComponent<Collider>());
            Assert.True(Host.Logged("Lua call: OnBulletHitFish(b1, wall"));
        }
    }

    [Fact]
    public void BulletBouncesOffEachWallAndKeepsToTheField()
    {
        // Each row is x, z, starting yaw and the yaw expected after 12 frames. Near the x walls,
        // 60 becomes 360 - 60 = 300. Near the z walls, 30 becomes 180 - 30 = 150. The last row
        // starts outside at x -900 and must be inside the bounds after its first frame, keeping
        // yaw 0.
        float[,] cases = { { 560, 0, 60, 300 }, { -560, 0, 300, 60 }, { 0, 315, 30, 150 }, { 0, -315, 150, 30 }, { -900, 0, 0, 0 } };
        for (int i = 0; i < 5; i++)
        {
            Host.NewScene();
            BulletAction b = Bullet(cases[i, 0], cases[i, 1], cases[i, 2]);
            for (int f = 0; f < 12; f++)
            {
                EngineHost.Frame();
                Assert.True(Mathf.Abs(At(b).x) < 570 && Mathf.Abs(At(b).z) < 322);
            }
            // The yaw is compared rounded to one decimal place.
            Assert.Equal(cases[i, 3], b.transform.localEulerAngles.y, 1);
        }
    }

    [Fact]
    public void MonstersMoveFaceLeftOrRightAndTakeClicks()
    {
        Host.NewScene();
        Host.StartLua();
        MonsterEvent m = null;
        foreach (int type in new[] { 7, 8, 9 })
        {
            m = Go("m" + type, 0, 0, 5).AddComponent<MonsterEvent>();
            LineRenderer lr = m.gameObject.AddComponent<LineRenderer>();
            m.m_MonsterType = m.m_Id = type;
            m.m_MoveSpeed = 5;
            EngineHost.Frame();
            m.MoveTo("(100.0, 50.0, 0.0)");
            // Moving right toward x 100 is expected to give scale.x 1 for type 7 and -1 for types
            // 8 and 9. The move back to the origin below gives 1 for all three.
            Assert.Equal(type == 7 ? 1 : -1, m.transform.localScale.x);
            EngineHost.RunFrames(100);
            m.MoveBy("(-50, 0, 0)");
            EngineHost.RunFrames(100);
            // The z of 5 is expected to be kept, though MoveTo's string gives 0.
            Assert.True(Vector3.Distance(m.transform.localPosition, new Vector3(50, 50, 5)) < 0.2f);
            // Only type 7 is expected to set the line's second point to (0, 72, -100). For the
            // others the line is empty or that point is zero.
            Assert.Equal(type == 7 ? new Vector3(0, 72, -100) : Vector3.zero, lr.positionCount > 0 ? lr.GetPosition(1) : Vector3.zero);
            m.MoveTo("(0, 0, 0)");
            Assert.Equal(1, m.transform.localScale.x);
        }
        // Registering twice must still log one click per press, and after unregistering a press
        // must log none, so exactly one entry for m9 is expected.
        m.RegisterButtonClickEvent();
        m.RegisterButtonClickEvent();
        Host.Press(m, ExecuteEvents.pointerClickHandler);
        m.UnRegisterButtonClickEvent();
        Host.Press(m, ExecuteEvents.pointerClickHandler);
        Assert.Single(Host.Log.FindAll(l => l.StartsWith("Lua call: OnMonsterClicked(9, m9")));
    }

    [Fact]
    public void ClickedBallIsCentredOnTheTagPointAndGrows()
    {
        Host.NewScene();
        AssetsBundleControl.AssetsDic["pics"] = Bundle("ball_0.png");
        GameObject root = Go("scroll", 0, 0, 0);
        Go("tagpoint", 0, 0, 0, root.transform);
        Transform content = Go("content", 0, 0, 0, root.transform).transform;
        root.AddComponent<ScrollbarItemCenter>().content = content;
        BallItemStatus ball = null;
        for (int i = 0; i < 3; i++)
        {
            // Each ball sits on a holder at x 0, 30 and 60 under content, and ball ends as the one
            // on the holder at 60.
            ball = Go("ball", 0, 0, 0, Go(i.ToString(), i * 30, 0, 0, content).transform).AddComponent<BallItemStatus>();
            ball.ballimage = ball.gameObject.AddComponent<Image>();
            ball.buttonItem = ball.gameObject.AddComponent<Button>();
        }
        EngineHost.Frame();
        // The sprite ball_0 comes from the ball_0.png entry in the pics bundle. Before a click the
        // ball is expected at scale zero.
        Assert.Equal("ball_0 (0.0, 0.0, 0.0) (0.0, -30.0, 0.0)", ball.ballimage.sprite.name + " " + ball.RT.localScale + " " + ball.RT.localPosition);
        Host.Press(ball, ExecuteEvents.pointerClickHandler);
        EngineHost.RunFrames(60);
        // Centring the holder at 60 on tagpoint at 0 moves content by -60. The clicked ball is
        // expected to grow to 2.6 and move to (0, 60, 0).
        Assert.Equal("(-60.0, 0.0, 0.0) (2.6, 2.6, 0.0) (0.0, 60.0, 0.0)", content.position + " " + ball.RT.localScale + " " + ball.RT.localPosition);
    }
}
