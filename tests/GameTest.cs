using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the example host on a fresh PlayerPrefs folder; tests type its commands and read the scene.
/// </summary>
public abstract class GameTest : IDisposable
{
    private readonly StringWriter output = new StringWriter();
    // The services' log line comes from another thread; the synchronized writer locks on itself
    private readonly TextWriter writer;
    protected readonly string prefsDir = Path.Combine(Path.GetTempPath(), "bomb-tests", Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        writer = TextWriter.Synchronized(output);
        Host.Start(prefsDir, writer);
    }

    public void Dispose()
    {
        TestStore.Reset();
        Advertisement.Skipped = false;
        if (Directory.Exists(prefsDir))
            Directory.Delete(prefsDir, true);
    }

    // Runs the commands and returns what they printed
    protected string Do(params string[] commands)
    {
        lock (writer)
            output.GetStringBuilder().Clear();
        foreach (string command in commands)
            Host.Do(command);
        lock (writer)
            return output.ToString();
    }

    // The active object named name (or its copy, name(Clone))
    protected static GameObject Obj(string name) =>
        Engine.Objects.FirstOrDefault(g => g.activeInHierarchy && (g.name == name || g.name == name + "(Clone)"));

    protected static string Txt(string name) => Obj(name).GetComponent<Text>().text;

    protected static string BtnTxt(string name) => Obj(name).GetComponentInChildren<Text>().text;

    protected static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

    protected static int Enemies => UnityEngine.Object.FindObjectsOfType<AI>().Count(a => a.factionNum == 2);

    /// <summary>
    /// From the main menu into a level, past its 2 s loading screen.
    /// </summary>
    protected void StartLevel(int level = 1, bool startPopupShown = true)
    {
        Prefs.Instance.CurrentLevel = level;
        Prefs.Instance.IsStartPopupShown = startPopupShown;
        Do("click PlayBtn", "wait 2.1");
    }
}
