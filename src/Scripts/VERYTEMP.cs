/*
 * Outside WebGL builds, shows the level-folder button and moves the quit button down; the folder
 * button's handler forwards to SaveManager.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class VERYTEMP : MonoBehaviour
{
    public GameObject FolderButton;
    public GameObject QuitButton;
    private void Start()
    {
        if (Application.platform != RuntimePlatform.WebGLPlayer)
        {
            FolderButton.SetActive(true);
            QuitButton.transform.localPosition = new Vector3(0, -475, 0);
        }
    }

    public void OpenLevelFolder() 
    {
        SaveManager.OpenLevelFolder();
    }
}
