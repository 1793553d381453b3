using System.IO;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Keeps the player's data: loaded from and saved to a JSON file in the save folder, and to the cloud
/// through PlayFab when signed in.
/// </summary>
public static class SaveManager
{
    public static PlayerData playerData = new PlayerData();

    public static readonly JsonSerializerSettings settings = new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace };

    public static string SavePath { get { return Path.Combine(Application.persistentDataPath, "playerData.json"); } }

    /// <summary>Reads the saved data, or starts a new player.</summary>
    public static void LoadGame()
    {
        playerData = File.Exists(SavePath) ? JsonConvert.DeserializeObject<PlayerData>(File.ReadAllText(SavePath), settings) : new PlayerData();
    }

    public static void SaveGame(bool cloudSave)
    {
        SaveGame(true, cloudSave);
    }

    public static void SaveGame(bool saveToLocal = true, bool saveToCloud = true, bool saveImmediately = false)
    {
        playerData.gameVersion = Application.version;
        string json = JsonConvert.SerializeObject(playerData, Formatting.Indented);
        if (saveToLocal)
        {
            File.WriteAllText(SavePath, json);
        }
        if (saveToCloud && PlayfabManager.IsLoggedIn)
        {
            Singleton<Core>.Instance.playfabManager.SaveToCloud(json);
        }
    }
}
