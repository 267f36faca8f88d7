using UnityEngine;
using System.IO;

public class LocalDataManeger
{
    private string filePathmenu;

    public void SaveData(AllTrees dataList)
    {
        // Always the same file, so every tree shares one save written in full on each call.
        filePathmenu = Path.Combine(Application.persistentDataPath + "/data.json");

        string dataJson = JsonUtility.ToJson(dataList, true);
        File.WriteAllText(filePathmenu, dataJson);

        Debug.Log(" saved  " + filePathmenu);
    }
    public AllTrees LoadData()
    {
        filePathmenu = Path.Combine(Application.persistentDataPath + "/data.json");

        if (File.Exists(filePathmenu))
        {
            string saveString = File.ReadAllText(filePathmenu);

            AllTrees playerSave = JsonUtility.FromJson<AllTrees>(saveString);

            Debug.Log("loaded!");

            return playerSave;
        }
        else
        {
            Debug.LogWarning("No save file found");
            // A missing file yields an empty tree list rather than null, so callers can loop over
            // it directly.
            return new AllTrees();
        }
    }
}
