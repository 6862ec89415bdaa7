/*
 * Stores player progress as JSON in a file under Application.dataPath. Awake builds the folder and
 * file paths from the Save_Config. If the folder or file is missing it writes defaults: the first
 * dragon, the first level and the first two foods unlocked. Otherwise it loads the file. SaveData
 * overwrites the whole file with the given data and reloads it, so saveData matches what was last
 * written.
 */
using UnityEngine;
using System.IO;
using System.Text;
using System;

[System.Serializable]
public class Save_Config
{
    //Parameter
    public string saveName;
    public string saveFolderName;
    public string saveNameExtension;
}

[System.Serializable]
public class Saves_Config_Player
{
    #region PARAMETER FOR PLAYER SAVES
    /// <summary>
    /// These sizes apply only to fresh data. Loaded arrays take whatever lengths are stored in the
    /// file.
    /// </summary>
    public bool[] p_Dragon = new bool[4];
    public int[] p_Score = new int[3];
    public bool[] p_Level = new bool[3];
    public bool[] p_Food = new bool[12];
    #endregion
}

public class M_Player : MonoBehaviour
{
    //Parameter
    public static M_Player Instance;

    [Header("Local Save")]
    public Save_Config save;
    public Saves_Config_Player saveData;

    //Local Parameter
    static string stats_folderPath, stats_savePath;
    FileStream File_Save, File_Load;

    //Awake Called..
    private void Awake()
    {
        Instance = this;

        //Set Up For Save Path
        stats_folderPath = Application.dataPath +  "/" + save.saveFolderName;
        stats_savePath = stats_folderPath + "/" + save.saveName + "." + save.saveNameExtension;

        Check_SaveData();
    }

    //Local Function For Save
    private void Check_SaveData()
    {
        // A missing folder or a missing file both lead to a fresh default save; CreateDirectory
        // has no effect if the folder already exists.
        if (!Directory.Exists(stats_folderPath) || !File.Exists(stats_savePath))
        {
            Directory.CreateDirectory(stats_folderPath);
            Default_SaveData();
        }
        else
        {
            LoadData();
        }
    }

    //Function For Save
    #region FOR SAVE
    private void Default_SaveData()
    {
        Debug.Log("Saving Default Stats..");
        // File.Create truncates any existing file, so each write replaces the old contents instead
        // of appending.
        File_Save = File.Create(stats_savePath);

        saveData.p_Dragon[0] = true;
        saveData.p_Level[0] = true;
        saveData.p_Food[0] = saveData.p_Food[1] = true;
        
        WriteData(File_Save, saveData);
        File_Save.Close();
        // Reading the file back replaces saveData with the parsed object.
        LoadData();
    }

    public void SaveData(Saves_Config_Player playerSave)
    {
        Debug.Log("Saving Stats Data..");
        File_Save = File.Create(stats_savePath);

        WriteData(File_Save, playerSave);
        File_Save.Close();
        LoadData();
    }

    public void LoadData()
    {
        if(File.Exists(stats_savePath))
        {
            Debug.Log("Loading Stats Data..");
            File_Load = File.Open(stats_savePath, FileMode.Open);
            
            using (StreamReader reader = new StreamReader(File_Load, Encoding.UTF8))
            {
                // FromJson builds a new object, so outside references to the old saveData no
                // longer see updates.
                saveData = JsonUtility.FromJson<Saves_Config_Player>(reader.ReadToEnd());
            }
            File_Load.Close();
        }
    }

    private static void WriteData(Stream stream, Saves_Config_Player data)
    {
        // Uses UTF-8 to match the reader in LoadData.
        byte[] bytes = Encoding.UTF8.GetBytes(JsonUtility.ToJson(data));
        stream.Write(bytes, 0, bytes.Length);
    }
    #endregion

}
