/*
 * Saves and loads the whole unlock record as pretty-printed JSON in data.json under Unity's
 * persistent data path. Each save overwrites the file with the full record passed in.
 */
using UnityEngine;
using System.IO;

public class LocalDataManeger
{
    private string filePath;

    public void SaveData(AllTrees dataList)
    {
        // The path is already joined by string concatenation, so Path.Combine gets one argument
        // and returns it unchanged.
        filePath = Path.Combine(Application.persistentDataPath + "/data.json");

        string dataJson = JsonUtility.ToJson(dataList, true);
        File.WriteAllText(filePath, dataJson);

        Debug.Log(" saved  " + filePath);
    }
    public AllTrees LoadData()
    {
        filePath = Path.Combine(Application.persistentDataPath + "/data.json");

        if (File.Exists(filePath))
        {
            string saveString = File.ReadAllText(filePath);

            AllTrees playerSave = JsonUtility.FromJson<AllTrees>(saveString);

            Debug.Log("loaded!");

            return playerSave;
        }
        else
        {
            Debug.LogWarning("No save file found");
            // A missing file yields an empty AllTrees, so callers can loop over its trees without
            // a null check.
            return new AllTrees();
        }
    }
}
