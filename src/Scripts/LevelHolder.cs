/*
 * Serializes levels to a flat key/value text and stores them by folder, either as .dat files under
 * the persistent data path or, on WebGL, in PlayerPrefs. Level writes its fields as "Key",
 * splitter2, value sections joined by splitter1, and FromString parses that text back.
 * SaveManager's save, load and delete methods pick the storage by platform. On WebGL the level
 * text is stored under its bare name, and a separate "[FOLDER]"+folder key holds a
 * semicolon-joined name list. AlterLevelNamesForWebGL rewrites that list after each save or delete
 * so LocalLevelNames can enumerate it.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.IO;
using System.Diagnostics;
[Serializable]
public class Level
{
    public string name = "DefaultLevel";
    public int ThemeInt;
    public int Width;
    public int Height;
    public string TileData = "2";
    public override string ToString()
    {
        return LevelToString(this);
    }
    /// <summary>
    /// Sections are written in a fixed order (Name, Theme, Size, TileData), and size becomes
    /// "Width,Height", so a 10 by 8 level stores "10,8".
    /// </summary>
    public static string LevelToString(Level level)
    {
        string LevelString = "";
        LevelString += "Name" + StaticHolder.LevelStringSplitter2 + level.name;
        LevelString += StaticHolder.LevelStringSplitter1;
        LevelString += "Theme" + StaticHolder.LevelStringSplitter2 + level.ThemeInt;
        LevelString += StaticHolder.LevelStringSplitter1;
        LevelString += "Size" + StaticHolder.LevelStringSplitter2 + level.Width + "," + level.Height;
        LevelString += StaticHolder.LevelStringSplitter1;
        LevelString += "TileData" + StaticHolder.LevelStringSplitter2 + level.TileData;
        return LevelString;
    }
    public static Level FromString(string s)
    {
        Level level = new Level();
        string[] Sections = s.Split(new String[] {StaticHolder.LevelStringSplitter1}, StringSplitOptions.None);
        foreach(string S in Sections)
        {
            string[] KeyAndValue = S.Split(new String[] {StaticHolder.LevelStringSplitter2}, StringSplitOptions.None);
            // A section without splitter2, including the single empty section made from an empty
            // input, yields a one-element array, so reading index 1 throws.
            string Key = KeyAndValue[0], Value = KeyAndValue[1];
            // Unknown keys are skipped, and fields whose key is absent keep their defaults, such
            // as TileData "2".
            switch(Key)
            {
                case "Size":
                    // "10,8" gives Width 10 and Height 8, and any further comma parts are ignored.
                    level.Width = int.Parse(Value.Split(',')[0]);
                    level.Height = int.Parse(Value.Split(',')[1]);
                    break;
                case "Theme":
                    level.ThemeInt = int.Parse(Value);
                    break;
                case "Name":
                    level.name = Value;
                    break;
                case "TileData":
                    level.TileData = Value;
                    break;
            }
        }
        return level;
    }
}

public static class SaveManager
{
    public static string[] LocalLevelNames(string Folder = "EditorLevels")
    {
        if(Application.platform == RuntimePlatform.WebGLPlayer)
        {
            string names = PlayerPrefs.GetString("[FOLDER]"+Folder, "");
            // An absent or empty list key returns an empty array rather than one blank name.
            if(names != "")
                return names.Split(new string[] {";"}, StringSplitOptions.None);
            else
                return new string[0];
        }
        else
        {
            // CreateDirectory does nothing if the folder exists, and creating it first keeps
            // GetFiles from failing on a first run.
            Directory.CreateDirectory(Application.persistentDataPath + "/levels/" + Folder);
            string [] Files = Directory.GetFiles(Application.persistentDataPath+"/levels/" + Folder +"/", "*.dat", SearchOption.TopDirectoryOnly);
            string [] Names = new string[Files.Length];
            for(int i = 0; i < Files.Length; i++)
            {
                // Start skips the folder prefix and length drops that prefix plus the four
                // characters of ".dat", so ".../levels/EditorLevels/Castle.dat" yields "Castle".
                int Start = (Application.persistentDataPath+"/levels/" + Folder + "/").Length, length = Files[i].Length - Start - 4;
                Names[i] = Files[i].Substring(Start, length);
            }
            return Names;
        }
    }
    public static void SaveLocal(string Name, Level level, string Folder = "EditorLevels")
    {
        if(Application.platform == RuntimePlatform.WebGLPlayer)
        {
            UnityEngine.Debug.Log("Saved level: " + level.ToString()+"\n to: " + Folder + "as" + Name);
            // The PlayerPrefs key is the name alone, so the same name saved in two folders shares
            // one stored entry on WebGL.
            PlayerPrefs.SetString(Name, level.ToString());
            PlayerPrefs.Save();
            AlterLevelNamesForWebGL(Name, Folder);
        }
        else
        {
            UnityEngine.Debug.Log("Saved level: " + level.ToString()+"\n to: " + Application.persistentDataPath+"/"+Folder+"/" + Name+ ".dat");
            Directory.CreateDirectory(Application.persistentDataPath + "/levels/" + Folder);
            string path = Application.persistentDataPath+"/levels/" + Folder + "/" + Name + ".dat";
            File.WriteAllText(path, level.ToString());
        }
    }
    public static Level LoadLocal(string Name, string Folder = "EditorLevels")
    {
        if(Application.platform == RuntimePlatform.WebGLPlayer)
        {
            // There is no existence check here, so a missing key hands an empty string to
            // FromString.
            return Level.FromString(PlayerPrefs.GetString(Name, ""));
        }
        else
        {
            Directory.CreateDirectory(Application.persistentDataPath + "/levels/" + Folder);
            string path = Application.persistentDataPath+"/levels/" + Folder + "/" + Name + ".dat";
            // A missing file returns null, which callers must handle.
            if(!File.Exists(path))
            {
                UnityEngine.Debug.LogError("File not found");
                return null;
            }
            Level level = Level.FromString(File.ReadAllText(path));
            UnityEngine.Debug.Log("Loaded level: " + Level.LevelToString(level));
            return level;
        }
    }
    public static void DeleteLocal(string Name, string Folder = "EditorLevels")
    {
        if(Application.platform == RuntimePlatform.WebGLPlayer)
        {
            PlayerPrefs.DeleteKey(Name);
            PlayerPrefs.Save();
            AlterLevelNamesForWebGL(Name, Folder,true);
        }
        else
        {
            Directory.CreateDirectory(Application.persistentDataPath + "/levels/" + Folder);
            string path = Application.persistentDataPath+"/levels/" + Folder + "/" + Name + ".dat";
            // A missing file is logged and returns early, skipping the success log.
            if(File.Exists(path))
                File.Delete(path);
            else
            {
                UnityEngine.Debug.LogError("File not found to remove: " + Name + " from " + Folder);
                return;
            }
            UnityEngine.Debug.Log("Deleted level : " + Name + " from " + Folder);
            
        }
    }
    /// <summary>
    /// Rebuilds the WebGL name list from LocalLevelNames, appending Name when adding and it is
    /// absent, or dropping every match when removing. For example, "A;B" plus "C" builds "A;B;" and
    /// appends to give "A;B;C". Adding "B" instead trims the trailing ';' back to "A;B". Removing
    /// "A" gives "B;" and then "B", and removing the last name stores "", which LocalLevelNames
    /// reads as an empty list.
    /// </summary>
    public static void AlterLevelNamesForWebGL(string Name, string folder, bool remove = false)
    {
        string[] NameArray = LocalLevelNames(folder);
        string NextValue = "";
        if(!remove)
        {
            bool contains = false;
            foreach(string name in NameArray)
            {
                contains = contains || name == Name;
                NextValue += name;
                NextValue += ";";
            }
            if(contains)
            {
                NextValue = NextValue.Substring(0, NextValue.Length-1);
	        } 
            else
	        {
                NextValue+=Name;
            }
        }
        else
        {
            foreach(string name in NameArray)
            {
                if(name != Name)
                {
                    NextValue += name;
                    NextValue += ";";
                }
            }
            if(NextValue.Length > 0)
            {
               NextValue = NextValue.Substring(0, NextValue.Length-1);
            }
        }
        UnityEngine.Debug.Log("SET: [FOLDER]" + folder + " TO " + NextValue);
        PlayerPrefs.SetString("[FOLDER]"+folder, NextValue);
        PlayerPrefs.Save();
    }
    public static void OpenLevelFolder()
    {
        // This opens the levels root rather than one folder, and UseShellExecute lets the
        // operating system shell open a directory path.
        Process.Start(new ProcessStartInfo(Application.persistentDataPath+"/levels/") { UseShellExecute = true });
    }
}
