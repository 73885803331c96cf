using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

// Starts the program as the start does: a fresh engine, the start's scenes, Splash loaded, and the
// typed commands; the save lives in a temporary file that a Restart() keeps.
public sealed class GameHarness : IDisposable
{
    public readonly StringWriter Output = new StringWriter();
    public Commands Commands { get; private set; }
    readonly string prefsFile = Path.Combine(Path.GetTempPath(), "match3-test-" + Guid.NewGuid().ToString("N") + ".json");

    public GameHarness()
    {
        Start();
    }

    void Start()
    {
        Engine.PrefsPath = prefsFile;
        Engine.Reset();
        UnityEngine.Random.InitState(12345);
        Scenes.Register();
        SceneManager.LoadScene("Splash");
        Engine.Step();
        Commands = new Commands(Output);
    }

    // A restart of the program: everything is gone but the save.
    public void Restart()
    {
        Start();
    }

    // Runs typed commands, one a line; returns what they printed.
    public string Run(params string[] lines)
    {
        Output.GetStringBuilder().Clear();
        foreach (string line in lines)
        {
            Commands.Execute(line);
        }
        return Output.ToString();
    }

    public GameObject Find(string path) => Engine.FindPath(path);

    public T Find<T>(string path) where T : Component => Engine.FindPath(path)?.GetComponent<T>();

    public string Text(string path) => Find<UnityEngine.UI.Text>(path).text;

    // From the splash, once it has loaded, to the map.
    public void ToMap()
    {
        Run("wait 1", "tap Canvas", "wait 0.2");
        Xunit.Assert.Equal("LevelSelect", SceneManager.GetActiveScene().name);
    }

    public void Dispose()
    {
        Engine.Reset();
        File.Delete(prefsFile);
    }
}
