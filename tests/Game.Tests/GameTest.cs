using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of the tests: each test starts a fresh player (empty save folder, the game's statics as at start) and
/// boots the game as the host does. Errors and exceptions written to the log are collected.
/// </summary>
public abstract class GameTest : IDisposable
{
    static readonly Dictionary<FieldInfo, object> pristineStatics = TakeStatics();
    // The shop adds a season's bundles to the store's table, which a static readonly field holds.
    static readonly List<Google2u.IAPDataRow> shippedIAPRows = new List<Google2u.IAPDataRow>(Google2u.IAPData.Instance.Rows);
    protected readonly List<string> errors = new List<string>();
    protected readonly List<string> log = new List<string>();
    protected readonly string saveDir;

    protected GameTest()
    {
        saveDir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(saveDir);
        Environment.SetEnvironmentVariable("GAME_SAVE_DIR", saveDir);
        Environment.SetEnvironmentVariable("GAME_NEWEST_VERSION", null);
        Environment.SetEnvironmentVariable("UNITY_APP_VERSION", null);
        Application.logMessageReceived += OnLog;
    }

    void OnLog(string message, string stack, LogType type)
    {
        log.Add(message);
        if (type == LogType.Error || type == LogType.Exception) errors.Add(message + "\n" + stack);
    }

    /// <summary>Starts the player as the host does: a fresh world, then the title scene.</summary>
    protected void Boot()
    {
        PlayerLoop.Reset();
        foreach (var kv in pristineStatics) kv.Key.SetValue(null, kv.Value);
        Google2u.IAPData.Instance.Rows.Clear();
        Google2u.IAPData.Instance.Rows.AddRange(shippedIAPRows);
        GameHost.Boot();
    }

    /// <summary>Ends the player and starts it again on the same save folder.</summary>
    protected void Restart() => Boot();

    protected void Run(params string[] commands)
    {
        foreach (var c in commands) GameHost.Execute(c);
    }

    protected GameObject Find(string path) => GameHost.FindObject(path);
    protected T Window<T>() where T : Component => UnityEngine.Object.FindObjectOfType<T>();
    protected string Screen() => GameHost.Screen();
    protected Core core => Core.Instance;
    protected PlayerData save => SaveManager.playerData;
    protected string Text(string path) => Find(path).GetComponent<TMP_Text>().text;
    protected string Scene => SceneManager.GetActiveScene().name;
    protected void WriteSave(PlayerData data) => File.WriteAllText(Path.Combine(saveDir, "playerData.json"), JsonConvert.SerializeObject(data));

    static Dictionary<FieldInfo, object> TakeStatics()
    {
        var result = new Dictionary<FieldInfo, object>();
        foreach (var type in typeof(Core).Assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition))
        {
            RuntimeHelpers.RunClassConstructor(type.TypeHandle);
            foreach (var f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                if (!f.IsLiteral && !f.IsInitOnly) result[f] = f.GetValue(null);
        }
        return result;
    }

    public virtual void Dispose()
    {
        Application.logMessageReceived -= OnLog;
        PlayerLoop.Reset();
    }
}
