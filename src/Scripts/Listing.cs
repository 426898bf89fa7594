/*
 * Handles one entry for a saved level in a Lister. Delete removes the save and has the owning
 * lister rebuild. Edit and Play load the level into StaticHolder and clear LevelFromString, so the
 * next scene uses the loaded level. SaveAs copies the name into the editor's save field.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Listing : MonoBehaviour
{
    public string LevelName;
    public string FolderName;
    public Lister lister;
    public Image LevelImage;
    public Text NameText;

    public void Delete()
    {
        SaveManager.DeleteLocal(LevelName, FolderName);
        lister.list();
    }

    public void Edit()
    {
        StaticHolder.level = SaveManager.LoadLocal(LevelName, FolderName);
        StaticHolder.LevelFromString = false;
        SceneManager.LoadScene("Editor");
    }

    public void SaveAs()
    {
        Editor.editor.SaveNameField.text = LevelName;
    }

    public void Play()
    {
        StaticHolder.level = SaveManager.LoadLocal(LevelName, FolderName);
        StaticHolder.LevelFromString = false;
        SceneManager.LoadScene("Play");
    }

    /// <summary>
    /// Must run after LevelName is assigned, as Lister does, or the label shows the old value.
    /// </summary>
    public void Set()
    {
        NameText.text = LevelName;
    }
}
