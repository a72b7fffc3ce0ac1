/*
 * Xunit tests that start a GameServer on a free port and drive scenes through Run commands. They
 * check the password gate, the main menu's user id and the single playtest line that a finished or
 * skipped stage appends to the data file. Each test instance builds its own server in the
 * constructor, with one accepted password and a fresh temporary data file. Dispose stops the
 * server and deletes that file. The second half of each test starts Run without a port, so it sees
 * what the scene does when no server answers.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>The jobs that reach the studio's endpoints, with the server stand-in started here.</summary>
public class ServerTests : IDisposable
{
    /// <summary>
    /// Only Run instances built with this port reach this instance's server.
    /// </summary>
    readonly int port = Run.FreePort();
    /// <summary>
    /// The server appends uploaded lines here, and the tests read them back with File.ReadAllLines,
    /// one line per upload.
    /// </summary>
    readonly string data = Path.GetTempFileName();
    readonly GameServer server;

    public ServerTests() { server = new GameServer(port, data, new[] { "SECRET" }); }
    public void Dispose()
    {
        server.Stop();
        File.Delete(data);
    }

    [Fact]
    public void PasswordGate()
    {
        // A wrong password should leave the scene in place, show the retry message as placeholder
        // text and empty the field.
        var r = new Run(0, port).Do("type InputField wrong", "call Button CheckAccess", "frames 1");
        Assert.Equal("Wrong password. Please try again", Run.Get<UnityEngine.UI.Text>("Placeholder").text);
        Assert.Equal("", Run.Get<UnityEngine.UI.InputField>("InputField").text);
        r.Do("type InputField SECRET", "call Button CheckAccess", "frames 1");
        Assert.Equal("SECRET", PlayerPrefs.GetString("user"));
        Assert.Contains("Scene 1 DemoMainMenu loaded", r.Out.ToString());
        // Reloading scene 0 after a good login is expected to load the menu again, so the run's
        // output then holds two menu loads.
        r.Do("scene 0", "frames 1");
        Assert.Equal(2, Regex.Matches(r.Out.ToString(), "DemoMainMenu loaded").Count);

        // With no server, even the accepted password must not open the menu. Splitting the output
        // on newlines gives 3 pieces, so only two line breaks may be logged.
        r = new Run(0).Do("type InputField SECRET", "call Button CheckAccess", "frames 1");
        Assert.DoesNotContain("DemoMainMenu", r.Out.ToString());
        Assert.Equal(3, r.Out.ToString().Split('\n').Length);
        r.Do("press escape", "frames 1");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void MainMenu_UserIdThenAKeyFadesIntoTheTutorial()
    {
        var r = new Run(1, port).Do("frames 1");
        // The server should hand out a 32-character lowercase hex id, which the menu stores in
        // PlayerPrefs.
        Assert.Matches("^[0-9a-f]{32}$", PlayerPrefs.GetString("userid"));
        // Key, clicks and waits without a second key press must not reach the tutorial. A second
        // key and 2.1 s do, and the fIN pref is 0 on the way in.
        r.Do("press a", "click 0", "wait 1.5", "click 0", "wait 1");
        Assert.DoesNotContain("Tutorial", r.Out.ToString());
        r.Do("press a", "wait 2.1");
        Assert.Contains("Scene 2 Tutorial loaded", r.Out.ToString());
        Assert.Equal(0, PlayerPrefs.GetInt("fIN"));

        new Run(1).Do("frames 1");
        // Without a server the id falls back to the literal NoID.
        Assert.Equal("NoID", PlayerPrefs.GetString("userid"));
        r = new Run(1).Do("press .", "frames 1");
        Assert.Contains("Scene 2 Tutorial loaded", r.Out.ToString());
        new Run(1).Do("press backspace", "frames 1");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void PlaytestUpload_OneLineWithTheStageFieldsThenCountersReset()
    {
        var r = new Run(3, port).Do("wait 2.2", "mouse 461 160", "frames 20", "click 0", "frames 1", "axis Horizontal_Depricated 1");
        // The id is set before the stage ends, so the uploaded line carries player7.
        PlayerPrefs.SetString("userid", "player7");
        // Caps the wait at 600 frames for transition 3, the stage's finishing state.
        for (int i = 0; i < 600 && Run.Get<PERSONAGEM>("PERSONAGEM").transition != 3; i++) r.Do("frames 1");
        r.Do("frames 2");
        var lines = File.ReadAllLines(data);
        Assert.Single(lines);
        // tempo must be under ten seconds in the 00:0s.fraction form. Every other field is fixed
        // by this one possession, one entry and a keyboard run.
        Assert.Matches(@"^userid=player7, fase=3, tempo=00:0\d\.\d+, pulou=0, venceu=1, saiu=0, mortes=0, pulos=0, entradas=1, saidas=0, trocacontrole=0, tipocontrole=Keyboard$", lines[0]);
        Assert.Contains("Data sent.", r.Out.ToString());
        // After the send, the static counters and the win flag are back at their starting values.
        Assert.Equal(0, PERSONAGEM.s_goinside);
        Assert.Equal(0, PERSONAGEM.s_time);
        Assert.False(PERSONAGEM.s_win);

        new Run(3, port).Do("wait 2.2", "call PERSONAGEM SkipStage 1", "frames 2");
        // A skipped stage appends a second line, with pulou=1 and venceu=0.
        Assert.Contains("pulou=1, venceu=0, saiu=0", File.ReadAllLines(data)[1]);
    }
}
