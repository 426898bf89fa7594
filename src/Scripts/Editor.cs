/*
 * Runs the level editor: mouse buttons paint tile IDs into GameMaster's grid, WASD or arrow keys
 * step a camera anchor one unit at a time, and buttons switch between editing, testing and saving.
 * Painting and stepping happen only while DoEdit is true, and Menu sets that only for the Edit
 * menu. Saving turns the grid into GameMaster's level string and parses it back into a Level for
 * SaveManager.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Rnd = System.Random;
public class Editor : MonoBehaviour
{
    public static Editor editor;
    Vector2Int LevelSize = new Vector2Int(50,50);
    /// <summary>
    /// Level string snapshot taken by Test and SaveAsMenu; SaveAs writes this snapshot, not the
    /// live grid.
    /// </summary>
    public string LevelHolder = "";
    public int TileID;
    public bool DoEdit = false;
    public Transform EditorCamPoint;
    bool CamMoving = false;
    float MoveTimer;
    float CamMoveSpeed = 0.1f;
    Vector2Int CamMax = new Vector2Int(49,49);
    public GameObject FileMenu;
    public GameObject EditMenu;
    public GameObject SaveMenu;
    public InputField SaveNameField;
    public Lister lister;
    public IEnumerator Start() 
    {
        editor = this;
        Menu("Edit");
        // Waiting until the end of the first frame lets GameMaster.Start set master before
        // Menu("None") hides the play UI and stops game logic.
        yield return new WaitForEndOfFrame();
        GameMaster.master.Menu("None");
    }
    public void Update() 
    {
        MoveTimer+=Time.deltaTime;
        // Reassigned every frame, so the camera stays on the anchor even after loading a Player
        // tile points it at the player.
        Camera.main.GetComponent<Follow>().ToFollow = EditorCamPoint;
        if(DoEdit && !EventSystem.current.IsPointerOverGameObject())
        {
            // Clicks over UI, and clicks at or left of this fraction of the screen width, are
            // ignored. Off the grid GetTile returns null, so nothing is painted there.
            if(Input.GetMouseButton(0) && Input.mousePosition.x > Mathf.RoundToInt(Screen.width*0.26041666f))
            {
                Vector2 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                Vector2Int mouseTile = new Vector2Int(Mathf.RoundToInt(mousePos.x),Mathf.RoundToInt(mousePos.y));
                GameMaster.master.SetTileAt(TileID, mouseTile);
            }
            else if(Input.GetMouseButton(1) && Input.mousePosition.x > Mathf.RoundToInt(Screen.width*0.26041666f))
            {
                Vector2 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                Vector2Int mouseTile = new Vector2Int(Mathf.RoundToInt(mousePos.x),Mathf.RoundToInt(mousePos.y));
                // The right button paints ID 1, the same ID LoadLevel gives cells past the end of
                // TileData.
                GameMaster.master.SetTileAt(1, mouseTile);
            }
        }
        if(DoEdit && !CamMoving)
        {
            // Later checks overwrite dir, so right beats down, down beats left and left beats up,
            // and steps are never diagonal.
            Vector2Int dir = Vector2Int.zero;
            if(Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow))
                dir = Vector2Int.up;
            if(Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow))
                dir = Vector2Int.left;
            if(Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow))
                dir = Vector2Int.down;
            if(Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow))
                dir = Vector2Int.right;
            if(dir.magnitude != 0)
            {
                // A new Move starts each frame while CamMoving is false; a Move blocked at an edge
                // returns at once without setting CamMoving.
                StartCoroutine(Move(dir));
            }
        }
    }
    public IEnumerator Move(Vector2Int dir)
    {
        if(EditorCamPoint.position.x < CamMax.x || dir.x <= 0)
        {
            if(EditorCamPoint.position.x > 0 || dir.x >= 0)
            {
                if(EditorCamPoint.position.y < CamMax.y || dir.y <= 0)
                {
                    if(EditorCamPoint.position.y > 0 || dir.y >= 0)
                    {
                        CamMoving = true;
                        MoveTimer = 0;
                        // Update adds deltaTime to MoveTimer, so a step lands CamMoveSpeed (0.1)
                        // seconds after it starts, and a held key moves at most ten units per
                        // second.
                        while(MoveTimer < CamMoveSpeed)
                        {
                            yield return new WaitForEndOfFrame();
                        }
                        EditorCamPoint.position += new Vector3(dir.x,dir.y,0);
                        CamMoving = false;
                    }
                }
            }
        }
    }
    public void SetEdit(string s)
    {
        TileID = StaticHolder.TileTypeToInt(s);
    }
    public void SetEdit(int i)
    {
        TileID = i;
    }
    public void Menu(string menu = "Edit")
    {
        FileMenu.SetActive(menu == "File");
        EditMenu.SetActive(menu == "Edit");
        // Any other name, such as InGame from Test, hides all three menus and stops painting and
        // camera steps.
        DoEdit = menu == "Edit";
        SaveMenu.SetActive(menu == "Save");
        if(menu == "Save")
        {
            lister.list();
        }
    }
    public void Test()
    {
        LevelHolder = GameMaster.master.CurrentLevelToString();
        Menu("InGame");
        GameMaster.master.DoGameLogic = true;
    }
    public void Save()
    {
        Level level = Level.FromString(GameMaster.master.CurrentLevelToString());
        SaveManager.SaveLocal(level.name, level, "EditorLevels");
    }
    public void SaveAs()
    {
        if(SaveNameField.text != "")
        {
            Level level = Level.FromString(LevelHolder);
            level.name = GameMaster.master.LevelName = SaveNameField.text;
            SaveManager.SaveLocal(level.name, level, "EditorLevels");
            Menu("Edit");
        }
    }
    public void SaveAsMenu()
    {
        LevelHolder = GameMaster.master.CurrentLevelToString();
        SaveNameField.text = Level.FromString(LevelHolder).name;
        Menu("Save");
    }
    public void BackToMainMenu()
    {
        SceneManager.LoadScene("Menu");
    }

}
