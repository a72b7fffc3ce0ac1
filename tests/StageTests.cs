/*
 * Xunit tests that play scenes through Run commands: waits, frame counts, pointer, keys, touches,
 * joysticks, platform switches and calls to named objects. They then read PERSONAGEM's state,
 * components found by object name, PlayerPrefs and the "Scene N name loaded" lines in Run's
 * output. The helpers set up common cases: Play waits 2.2 s into scene 3, Possess moves the
 * pointer and clicks, Loads counts one scene's loads and Until steps the engine up to a frame cap.
 * Transition values in the checks are 0 for the fade-in, 1 for play, 3 for finishing or leaving, 5
 * for the end screen, 6 for death and 9 for leaving the end screen. Some tests set static
 * PERSONAGEM fields directly to force a case before stepping on.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>The stage jobs, started through the Player's scenes on its commands.</summary>
public class StageTests
{
    /// <summary>
    /// Screen points that lie over CAIXA and over CAIXA 2 on stage 3 when play begins.
    /// </summary>
    const string OverCaixa = "mouse 461 160", OverCaixa2 = "mouse 256 160";
    static PERSONAGEM P { get { return Run.Get<PERSONAGEM>("PERSONAGEM"); } }
    static Transform Caixa { get { return GameObject.Find("CAIXA").transform; } }

    /// <summary>The stage in play (transition 1), the soul at the mouse.</summary>
    static Run Play(int scene = 3) { return new Run(scene).Do("wait 2.2"); }
    /// <summary>
    /// The 20 frames let the soul glide to the pointer before the click, so the click lands with
    /// the soul over the box.
    /// </summary>
    static Run Possess(Run r, string mouse = OverCaixa) { return r.Do(mouse, "frames 20", "click 0", "frames 1"); }
    /// <summary>
    /// Matches the number and the name together, for example "3 Stage", and counts the scene's
    /// first load too.
    /// </summary>
    static int Loads(Run r, string scene) { return Regex.Matches(r.Out.ToString(), "Scene " + scene + " loaded").Count; }

    /// <summary>
    /// Stops as soon as done() holds, or after maxFrames engine steps. The final assert makes a
    /// timeout fail the test rather than pass silently.
    /// </summary>
    static void Until(Func<bool> done, int maxFrames = 3000)
    {
        for (int i = 0; i < maxFrames && !done(); i++) Engine.Step();
        Assert.True(done());
    }

    [Fact]
    public void InputDevice_JoystickThenKeyboard()
    {
        // An Xbox 360 pad sets the Device pref to 2 and maps bBaixo at once, but inputDevice stays
        // 0 until about 0.2 s have passed.
        var r = Play().Do("joysticks XBOX 360 Pad", "press joystick 1 button 1", "frames 1");
        Assert.Equal(2, PlayerPrefs.GetInt("Device"));
        Assert.Equal("joystick button 0", PERSONAGEM.bBaixo);
        Assert.Equal(0, PERSONAGEM.inputDevice);
        r.Do("wait 0.2");
        Assert.Equal(2, PERSONAGEM.inputDevice);
        // A keyboard key switches back to 0, and that is the second control change counted.
        r.Do("press a", "wait 0.2");
        Assert.Equal(0, PERSONAGEM.inputDevice);
        Assert.Equal(2, PERSONAGEM.s_changecontrols);

        // An unrecognised pad name gives Device 1, here set on the menu before the stage is
        // loaded.
        r = new Run(1).Do("mouse 100 100", "frames 1", "joysticks Generic Pad", "press joystick 1 button 3", "frames 1");
        Assert.Equal(1, PlayerPrefs.GetInt("Device"));
        // The stage's own pointer moves are no mouse input: the pad stays chosen.
        r.Do("wait 0.5", "scene 3", "wait 0.5");
        Assert.Equal(1, PERSONAGEM.inputDevice);
        // A real pointer move does switch back to keyboard and mouse.
        r.Do("mouse 300 300", "frames 1", "wait 0.2");
        Assert.Equal(0, PERSONAGEM.inputDevice);
    }

    [Fact]
    public void StageStart_FadeAndSoulGrowthThenPlayButtonsFromJoysticksPhraseHiddenAfterDeath()
    {
        // After 89 frames the stage is still fading in with the soul border at scale 0.25. It then
        // reaches play at scale 0.5.
        var r = new Run(3).Do("frames 89");
        Assert.Equal(0, P.transition);
        Assert.Equal(0.25f, GameObject.Find("P_Border").transform.localScale.x, 2);
        r.Do("wait 0.6");
        Assert.Equal(1, P.transition);
        Assert.Equal(0.5f, GameObject.Find("P_Border").transform.localScale.x, 3);
        Assert.Equal("joystick button 2", PERSONAGEM.bBaixo);

        // bBaixo is cleared and dead is set, so the reload has to map the button again and keep
        // the phrase hidden.
        PERSONAGEM.bBaixo = string.Empty;
        PERSONAGEM.dead = true;
        r.Do("joysticks XBOX One", "scene 3", "frames 5");
        Assert.Equal("joystick button 0", PERSONAGEM.bBaixo);
        Assert.Equal(0, Run.Get<CanvasGroup>("PhraseA").alpha);
    }

    [Fact]
    public void SpiritMovement_FollowsTheMouseInsideTheScreenWithParallaxAndCursor()
    {
        var r = new Run(3).Do("mouse 100 100", "frames 3");
        // During the fade-in the pointer is held at the centre of the 1024 x 576 screen, whatever
        // the mouse does.
        Assert.Equal(new Vector3(512, 288, 0), Input.mousePosition);
        r.Do("wait 2.2", "mouse 700 300", "frames 20");
        var soul = GameObject.Find("Soul(Clone)").transform.position;
        // The soul sits at the pointer, 3 units in front of the camera.
        Assert.Equal(Camera.main.ScreenToWorldPoint(new Vector3(700, 300, 3)), soul);
        // Parallax: 700 - 512 = 188 px right of centre gives a background x of -188 × 0.0003 =
        // -0.0564.
        Assert.Equal(-188 * 0.0003f, GameObject.Find("BackgroundImage").transform.localPosition.x, 4);
        // Each frame's wall check makes a new sample texture; the one before is destroyed.
        var sample = P.texMapa;
        r.Do("frames 1");
        // A destroyed Unity object compares as false, while the new sample is still alive.
        Assert.False(sample);
        Assert.True(P.texMapa);
        Assert.False(Cursor.visible);
        r.Do("mouse 1020 20", "frames 20");
        // The soul is clamped to 98% of the width and 13% of the height, here 1003.52 and 74.88.
        // At that edge the cursor is shown again.
        Assert.Equal(Camera.main.ScreenToWorldPoint(new Vector3(1024 * 0.98f, 576 * 0.13f, 3)), GameObject.Find("Soul(Clone)").transform.position);
        Assert.True(Cursor.visible);
    }

    [Fact]
    public void PossessAndLeave_SwapsTexturesMassAndParticles()
    {
        // The first click, away from any box, takes nothing, so s_goinside counts only the real
        // possession.
        var r = Possess(Play().Do("mouse 700 400", "frames 20", "click 0", "frames 1"));
        var box = Caixa.GetComponent<Renderer>().materials[0];
        Assert.Equal(1, PERSONAGEM.s_goinside);
        Assert.Equal(Caixa, PERSONAGEM.target);
        Assert.Equal("box possessed", box.GetTexture("_Diffuse").name);
        // A possessed box weighs 13, half its free mass of 26.
        Assert.Equal(13, Caixa.GetComponent<Rigidbody>().mass);
        Assert.NotNull(Caixa.Find("partIn(Clone)"));
        Assert.NotNull(GameObject.Find("Cursor Entra Caixa(Clone)"));
        r.Do("click 0", "frames 1");
        Assert.Null(PERSONAGEM.target);
        Assert.Equal("box", box.GetTexture("_Diffuse").name);
        Assert.Equal(26, Caixa.GetComponent<Rigidbody>().mass);
        Assert.NotNull(Caixa.Find("partOut(Clone)"));
        Assert.Equal(1, PERSONAGEM.s_gooutside);
    }

    [Fact]
    public void PossessionPicksTheBoxUnderTheSoul()
    {
        // Over CAIXA 2 that box is taken and CAIXA keeps its free mass.
        Possess(Play(), OverCaixa2);
        Assert.Equal("CAIXA 2", PERSONAGEM.target.name);
        Assert.Equal(26, Caixa.GetComponent<Rigidbody>().mass);
    }

    [Fact]
    public void MoveAndJump_OnlyFromTheGroundAndLandingEndsTheJump()
    {
        // One second of left input moves the box from its start to below x 48.5.
        var r = Possess(Play()).Do("axis Horizontal_Depricated -1", "wait 1", "axis Horizontal_Depricated 0");
        Assert.True(Caixa.position.x < 48.5f);
        r.Do("press up", "frames 1");
        // A jump sets the vertical speed to 5, counts once and spawns the jump effect.
        Assert.Equal(5, Caixa.GetComponent<Rigidbody>().velocity.y);
        Assert.Equal(1, PERSONAGEM.s_jumps);
        Assert.NotNull(GameObject.Find("Caixa Pulo(Clone)"));
        // A second jump key ten frames later, while still in the air, is ignored.
        r.Do("frames 10", "press w", "frames 1");
        Assert.Equal(1, PERSONAGEM.s_jumps);
        // A forced timer must go back to 0 once the box lands at y 0.5.
        PERSONAGEM.timerPulo = 3;
        r.Do("wait 1");
        Assert.Equal(0.5f, Caixa.position.y, 3);
        Assert.Equal(0, PERSONAGEM.timerPulo);
    }

    [Fact]
    public void Death_OnWallPixelsShrinksTheSoulAndReloads()
    {
        // The pointer near the bottom edge puts the soul on wall pixels: death state 6 and one
        // counted death. The soul shrinks, and about 3.1 s later the stage loads a second time.
        var r = Play().Do("mouse 500 560", "frames 10");
        Assert.Equal(6, P.transition);
        Assert.True(PERSONAGEM.dead);
        Assert.Equal(1, PERSONAGEM.s_deaths);
        r.Do("wait 0.5");
        Assert.True(GameObject.Find("P_Border").transform.localScale.x < 0.3f);
        r.Do("wait 2.6");
        Assert.Equal(2, Loads(r, "3 Stage"));

        // Backspace, joystick button 9 and the middle mouse button each restart the stage through
        // the death state.
        foreach (var quit in new[] { "press backspace", "press joystick 1 button 9", "click 2" })
        {
            Play().Do(quit, "frames 1");
            Assert.Equal(6, P.transition);
        }
    }

    [Fact]
    public void WallMetOnlyByTheLastPixelOfTheSoulKills()
    {
        var r = Play().Do("mouse 300 300", "frames 30");
        Assert.Equal(1, P.transition);
        // A blank 1024 x 576 map with one red pixel at column 307, row 283 is enough to kill.
        var map = new Texture2D(1024, 576);
        var pixels = map.GetPixels();
        pixels[(268 + 15) * 1024 + 292 + 15] = Color.red;
        map.SetPixels(pixels);
        P.mapaPixel = map;
        r.Do("frames 1");
        Assert.Equal(6, P.transition);
    }

    [Fact]
    public void FinishTheLastStage_VortexEndScreenThenMenu()
    {
        var r = Possess(Play()).Do("axis Horizontal_Depricated 1");
        // Right input carries the box to the goal. It is then shrunk to zero at x 56, and the end
        // screen takes input from state 5 on.
        Until(() => P.transition == 3, 600);
        r.Do("axis Horizontal_Depricated 0", "wait 3");
        Assert.Equal(Vector3.zero, Caixa.localScale);
        Assert.Equal(56, Caixa.position.x, 2);
        r.Do("wait 2");
        Assert.Equal(5, P.transition);
        Assert.True(Run.Get<CanvasGroup>("EndScreen").blocksRaycasts);
        // A click 3.1 s into the end screen does nothing. Space leaves it through state 9, loads
        // the menu after 1.1 s and stores fIN 2.
        r.Do("wait 3.1", "click 0", "frames 1");
        Assert.Equal(5, P.transition);
        r.Do("press space", "frames 1");
        Assert.Equal(9, P.transition);
        r.Do("wait 1.1");
        Assert.Equal(1, Loads(r, "1 DemoMainMenu"));
        Assert.Equal(2, PlayerPrefs.GetInt("fIN"));
    }

    [Fact]
    public void QuitAStage_EscapeFadesWhiteToTheMenu()
    {
        // Escape in the tutorial stores fIN 1 and enters state 3. The white fade is near alpha 0.6
        // after a second, and the menu loads within 5 s.
        var r = new Run(2).Do("wait 2.2", "press escape", "frames 1");
        Assert.Equal(1, PlayerPrefs.GetInt("fIN"));
        Assert.Equal(3, P.transition);
        r.Do("wait 1");
        Assert.Equal(0.6f, Run.Get<GUITexture>("WhiteFade").color.a, 1);
        r.Do("wait 4");
        Assert.Equal(1, Loads(r, "1 DemoMainMenu"));

        // On the last stage too a quit goes to the menu, with no end screen.
        r = new Run(3).Do("wait 2.2", "press escape", "wait 5.1");
        Assert.Equal(1, Loads(r, "1 DemoMainMenu"));
        Assert.Equal(1, PlayerPrefs.GetInt("fIN"));
    }

    [Fact]
    public void Tutorial_GuideThenPromptsThenTheNextStage()
    {
        // On the tutorial's start the guide targets CAIXA. It possesses the box, pushes it left of
        // 47, jumps above 0.6 and lets go before prompts begin at tutoState 8.
        var r = new Run(2).Do("wait 2.2");
        Assert.Equal(Caixa, PERSONAGEM.tutoTarget);
        Until(() => Caixa.GetComponent<Renderer>().materials[0].GetTexture("_Diffuse").name == "box possessed");
        Until(() => Caixa.position.x < 47);
        Until(() => Caixa.position.y > 0.6f);
        Until(() => PERSONAGEM.tutoTarget == null);
        Assert.Equal("box", Caixa.GetComponent<Renderer>().materials[0].GetTexture("_Diffuse").name);
        Until(() => P.tutoState == 8);
        r.Do("frames 2");
        Assert.Equal(1, P.transition);
        r.Do("frames 5", "gui");
        Assert.Contains("gui: tuto 2", r.Out.ToString());
        // After a death the guide does not play again: the prompts start at once.
        r.Do("mouse 512 570", "wait 4");
        Until(() => P.transition == 1);
        r.Do("frames 5");
        Assert.Equal(8, P.tutoState);
        Assert.Null(PERSONAGEM.tutoTarget);
        // The box's screen point is computed because the guide moved it from its start.
        var box = Camera.main.WorldToScreenPoint(Caixa.position);
        Possess(r, "mouse " + (int)box.x + " " + (int)box.y).Do("frames 20", "gui");
        Assert.Contains("gui: tuto 4", r.Out.ToString());
        r.Do("axis Horizontal_Depricated 1");
        Until(() => Caixa.position.x > 50.5f);
        r.Do("frames 20", "gui", "press up", "frames 1");
        Assert.Contains("gui: tuto 5", r.Out.ToString());
        Until(() => P.transition == 3, 600);
        r.Do("wait 8.1");
        Assert.Equal(1, Loads(r, "3 Stage"));
    }

    [Fact]
    public void PhoneControls_TapPossessesAndButtonsMoveAndJump()
    {
        // Switching to Android and reloading scene 3 starts the stage in phone mode.
        var r = new Run(3).Do("platform Android", "scene 3");
        // A phone has no desktop cursor: the game leaves it where it is.
        System.Windows.Forms.Cursor.Position = new System.Drawing.Point(5, 5);
        r.Do("wait 2.2");
        Assert.Equal(new System.Drawing.Point(5, 5), System.Windows.Forms.Cursor.Position);
        // A tap on the box possesses it once the touch is released.
        r.Do("touch 461 160", "frames 1", "release touch", "wait 0.3");
        Assert.Equal(Caixa, PERSONAGEM.target);
        // Holding the touch at (150, 76) moves the box right past 49.3, (50, 76) moves it back,
        // and (930, 76) jumps.
        r.Do("touch 150 76", "wait 1", "release touch");
        Assert.True(Caixa.position.x > 49.3f);
        r.Do("touch 50 76", "wait 2", "release touch");
        Assert.True(Caixa.position.x < 49.3f);
        r.Do("touch 930 76", "frames 1", "release touch");
        Assert.Equal(5, Caixa.GetComponent<Rigidbody>().velocity.y);
        // A tap away from the box: the soul leaves it and glides to the tap.
        r.Do("touch 700 300", "frames 1", "release touch", "wait 0.5");
        Assert.Null(PERSONAGEM.target);
        Assert.Equal(Camera.main.ScreenToWorldPoint(new Vector3(700, 300, 3)).x, GameObject.Find("Soul(Clone)").transform.position.x, 1);

        // The tutorial on Android shows the MarcaDorA renderer once the prompts run.
        new Run(2).Do("platform Android", "scene 2");
        Until(() => P.tutoState == 8 && P.transition == 1);
        Assert.True(Run.Get<Renderer>("MarcaDorA").enabled);
    }

    [Fact]
    public void PushedOutOfTheBoxAndSkipStage()
    {
        // The push only acts when the named box is the one possessed.
        var r = Possess(Play()).Do("call PERSONAGEM ExpulsoCaixa \"CAIXA 2\"");
        Assert.Equal(Caixa, PERSONAGEM.target);
        r.Do("call PERSONAGEM ExpulsoCaixa CAIXA");
        Assert.Null(PERSONAGEM.target);
        // Being pushed out restores the free mass and counts as one leave.
        Assert.Equal(26, Caixa.GetComponent<Rigidbody>().mass);
        Assert.Equal(1, PERSONAGEM.s_gooutside);
        r.Do("frames 1", "click 0", "frames 1");
        // While dead, a push leaves the possession in place.
        PERSONAGEM.dead = true;
        r.Do("call PERSONAGEM ExpulsoCaixa CAIXA");
        Assert.Equal(Caixa, PERSONAGEM.target);

        // The tutorial load lands between 0.9 and 1.1 s after the calls, and only once.
        r.Do("call PERSONAGEM SkipStage -1", "call PERSONAGEM SkipStage -1", "wait 0.9");
        Assert.Equal(0, Loads(r, "2 Tutorial"));
        r.Do("wait 0.2");
        Assert.Equal(1, Loads(r, "2 Tutorial"));

        // Past the last stage there is no scene: the error is logged and the stage stays.
        r.Do("scene 3", "call PERSONAGEM SkipStage 1", "wait 1.1");
        Assert.Contains("Error: scene 4 is not in the build", r.Out.ToString());
        Assert.NotNull(GameObject.Find("PERSONAGEM"));
    }

    [Fact]
    public void SceneButtons_ResetBackwardForward()
    {
        // On the last stage Forward adds no load beyond the first. Reset goes through death state
        // 6, and Backward loads the tutorial.
        var r = Play().Do("call Canvas Forward", "frames 1");
        Assert.Equal(1, Loads(r, "3 Stage"));
        r.Do("call Canvas Reset");
        Assert.Equal(6, P.transition);
        r.Do("call Canvas Backward", "frames 1");
        Assert.Equal(1, Loads(r, "2 Tutorial"));
        // On scene 0, Reset asks to quit.
        r = new Run(0).Do("call Canvas Reset");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void LinkButtons_OpenTheirUrlInAnyCase()
    {
        // The mixed-case names FeedBack and HOTSITE open one link each, in call order, and an
        // unknown name opens none.
        var r = new Run(1).Do("call ButtonsContent OnMousePress FeedBack", "call ButtonsContent OnMousePress HOTSITE", "call ButtonsContent OnMousePress other");
        Assert.Equal(new[] { "OpenURL https://feedback.example/messages", "OpenURL https://www.studio.example/in" },
            r.Out.ToString().Split('\n').Where(l => l.StartsWith("OpenURL")).Select(l => l.Trim()));
        // With destroyThisAndChildren set, the object is gone within a frame.
        new GameObject("Old links").AddComponent<ButtonsContent>().destroyThisAndChildren = true;
        r.Do("frames 1");
        Assert.Null(GameObject.Find("Old links"));
    }

    [Fact]
    public void TitleDemoSoul_PossessesPushesJumpsAndLeavesABox()
    {
        // A second visit to the menu finds all the colours free again.
        new Run(1).Do("wait 0.2", "scene 1", "wait 0.2");
        var souls = new[] { Run.Get<PERSONAGEM1>("PERSONAGEM1"), Run.Get<PERSONAGEM1>("PERSONAGEM1 (1)") };
        Assert.Equal(2, souls.Select(s => s.autoColor).Distinct().Count());
        Assert.Equal(2, PERSONAGEM1.UsedColors.Count(used => used));
        Assert.DoesNotContain(Color.black, souls.Select(s => s.autoColor));
        Assert.Contains(GameObject.Find("Quad").GetComponent<Renderer>().materials[0].color, souls.Select(s => s.autoColor));
        var boxes = GameObject.FindGameObjectsWithTag("Caixas").Select(b => b.GetComponent<Rigidbody>()).ToArray();
        // The title soul's possession shows as mass 50 on a box named CAIXA A. It then jumps
        // faster than 4, drops to mass 10 and is renamed CAIXA U, a name that is gone within 301
        // frames.
        Until(() => boxes.Any(b => b.mass == 50));
        var box = boxes.First(b => b.mass == 50);
        Assert.Equal("CAIXA A", box.name);
        Until(() => box.velocity.y > 4);
        Until(() => box.mass == 10);
        Until(() => box.name == "CAIXA U");
        Run.Frames(301);
        Assert.NotEqual("CAIXA U", box.name);

        // With every box taken the souls wait, not hang, and take the first box let go.
        new Run(1);
        boxes = GameObject.FindGameObjectsWithTag("Caixas").Select(b => b.GetComponent<Rigidbody>()).ToArray();
        foreach (var b in boxes) b.name = "CAIXA A";
        var frames = new System.Threading.Thread(() => Run.Frames(240));
        frames.Start();
        bool ended = frames.Join(20000);
        if (!ended) frames.Abort();
        Assert.True(ended);
        Assert.Equal(1, Run.Get<PERSONAGEM1>("PERSONAGEM1").autoState);
        boxes[0].name = "CAIXA";
        Until(() => boxes[0].mass == 50);
    }

    [Fact]
    public void BackgroundSlideshow_NumericOrderCrossFaded()
    {
        // The menu reached 3 s after the start shows its first image for the full time.
        new Run(0).Do("wait 3", "scene 1");
        GUITexture first = Run.Get<GUITexture>("First"), second = Run.Get<GUITexture>("Second");
        Assert.Equal(new[] { "bg (1)", "bg (2)" }, new[] { first.texture.name, second.texture.name });
        Run.Frames(330);
        Assert.True(first.color.a < 1);
        Run.Frames(35);
        Assert.Equal(new[] { "bg (2)", "bg (3)" }, new[] { first.texture.name, second.texture.name });
        Run.Frames(360);
        Assert.Equal(new[] { "bg (3)", "bg (4)" }, new[] { first.texture.name, second.texture.name });
    }

    [Fact]
    public void VideoBackground_HiddenThenFadesInWithAudioAndRemovedOnPhones()
    {
        // At 1.9 s the video is invisible while its audio already plays. It is fully shown by 2.6
        // s and removed on Android.
        var r = new Run(1).Do("wait 1.9");
        var video = Run.Get<Renderer>("Video").materials[0];
        Assert.Equal(0, video.color.a);
        Assert.True(Run.Get<AudioSource>("Video").isPlaying);
        r.Do("wait 0.7");
        Assert.Equal(1, video.color.a);
        r.Do("platform Android", "scene 1");
        Assert.Null(GameObject.Find("Video"));
    }

    [Fact]
    public void HoverTile_BobsSpinsWhilePossessedAndFadesItsSoundOnDestroy()
    {
        var r = Play();
        var tile = GameObject.Find("Tile");
        var sound = Run.Get<AudioSource>("Distancia Caixa Final Fase");
        float y = tile.transform.position.y;
        // While possessed, the tile bobs, spins, lights up, emits particles and plays its sound at
        // volume 0.1.
        Possess(r).Do("wait 1");
        Assert.NotEqual(y, tile.transform.position.y);
        Assert.Equal("tile lit", tile.GetComponent<Renderer>().materials[0].mainTexture.name);
        Assert.True(tile.GetComponent<ParticleSystem>().emission.enabled);
        Assert.True(tile.transform.rotation.eulerAngles.z > 0);
        Assert.Equal(0.1f, sound.volume, 3);
        // On leaving, the sound keeps playing, and texture and emission return to their idle
        // state.
        r.Do("click 0", "frames 1");
        Assert.True(sound.isPlaying && sound.volume > 0);
        Assert.Equal("tile", tile.GetComponent<Renderer>().materials[0].mainTexture.name);
        Assert.False(tile.GetComponent<ParticleSystem>().emission.enabled);
        // Destroying the tile fades its sound to zero and stops it within half a second.
        UnityEngine.Object.Destroy(tile);
        r.Do("wait 0.5");
        Assert.Equal(0, sound.volume);
        Assert.False(sound.isPlaying);
    }
}
