/*
 * Lets the player choose between this device's save and a different cloud save. Both are shown as
 * cards in a choice window, and each card's callback closes the window, makes its copy the one
 * kept, then calls its matching login callback.
 */
using System;
using System.IO;
using Newtonsoft.Json;
using PlayFab.ClientModels;
using UnityEngine;

/// <summary>
/// The choice between this device's save and a different cloud save, on two saved-progress cards ("Local Data" and
/// "Cloud Data") of the AllScene/WChooseSave window.
/// </summary>
public partial class PlayfabManager
{
    partial void OfferSaveChoice(UserDataRecord cloud, LoginResult loginResult, Action<LoginResult> onLocalKept, Action<LoginResult> onCloudLoaded)
    {
        GameObject window = Singleton<Core>.Instance.windowManager.ShowWindow("AllScene/WChooseSave");
        // Read with SaveManager.settings, whose Replace handling stops the JSON lists being added
        // onto PlayerData's default lists.
        PlayerData cloudData = JsonConvert.DeserializeObject<PlayerData>(cloud.Value, SaveManager.settings);
        string localTime = File.GetLastWriteTime(SaveManager.SavePath).ToString("g");
        window.transform.Find("Local Data").GetComponent<PlayerDataView>().RenderData(localTime, SaveManager.playerData, () =>
        {
            window.GetComponent<WindowController>().CloseWindow();
            // With its default arguments this writes the file and, when signed in, uploads it over
            // the cloud copy.
            SaveManager.SaveGame();
            onLocalKept(loginResult);
        });
        window.transform.Find("Cloud Data").GetComponent<PlayerDataView>().RenderData(cloud.LastUpdated.ToLocalTime().ToString("g"), cloudData, () =>
        {
            window.GetComponent<WindowController>().CloseWindow();
            SaveManager.playerData = cloudData;
            // Writes only the local file, since the cloud already holds this data.
            SaveManager.SaveGame(true, false);
            onCloudLoaded(loginResult);
        });
    }
}
