/*
 * Saves and loads the level to continue from, a name and an index, as JSON in Leveldata.json under
 * the persistent data path. LoadData returns a new default object (null name, index 0) when no
 * file exists.
 */
using UnityEngine;
using System.IO;

public class continueLevel
{
    private string path;
public void SaveData(ConteniueLevelNumber dataList)
{
    // Path.Combine gets a single string that is already joined, so the slash in the literal is the
    // separator.
    path = Path.Combine(Application.persistentDataPath + "/Leveldata.json");
    string json = JsonUtility.ToJson(dataList, true);
    File.WriteAllText(path, json);
    Debug.Log(" saved  " + path);
}
    public ConteniueLevelNumber LoadData()
    {
        path = Path.Combine(Application.persistentDataPath +"/Leveldata.json");
        if (File.Exists(path))
        {
            string json = File.ReadAllText(path);
            return JsonUtility.FromJson<ConteniueLevelNumber>(json);
        }
        else
        {
            return new ConteniueLevelNumber();
        }
    }
}

[System.Serializable]
public class ConteniueLevelNumber
{
    public string LevelName;
  public int Index;
}
