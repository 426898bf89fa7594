/*
 * Owns the play grid. Start builds it from the level in StaticHolder, LoadLevel creates one Tile
 * per cell and adds entities through TileAndEntityFromInt, and Update runs LogicUpdate on each
 * live entity while DoGameLogic is true. The editor uses SetTileAt to repaint cells and
 * CurrentLevelToString to write the grid back out. Tile codes are read and written in the same
 * column-major order, one character per cell.
 */
using UnityEngine;
using Rnd = System.Random;
using UnityEngine.SceneManagement;
public class GameMaster : MonoBehaviour
{
    public TileTheme CurrentTheme;
    public string LevelName = "defaultlevel";
    public Tile[][] tiles;
    /// <summary>
    /// Grows by one on each spawn, and ClearLevel does not reset it. Destroyed entities compare
    /// equal to null in Unity, so Update skips them.
    /// </summary>
    public TileEntity[] Entities;
    public GameObject PlayerObject;
    public bool DoGameLogic = true;
    public static GameMaster master;
    [Header("UI")]
    public TextPopup popup;
    public GameObject PlayUI;
    public GameObject PauseMenu;
    public GameObject WinMenu;
    public void Start() 
    {
        master = this;
        if(DoGameLogic)
        {
            Menu("Play");
            popup.Popup("Hey! use WASD/arrows to move. R Resets the stage!", 5);
        }
        Level inputLevel;
        // Restart calls Start again, so a restart reloads this StaticHolder level rather than any
        // edits made since.
        if(StaticHolder.LevelFromString)
            inputLevel = Level.FromString(StaticHolder.LevelString);
        else
            inputLevel = StaticHolder.level;
        LoadLevel(inputLevel);
    }
    public void Update()
    {
        if(DoGameLogic)
        {
            foreach(TileEntity entity in Entities)
            {
                if(entity != null)
                {
                    entity.LogicUpdate();
                }
            }
        }
    }
    public GameObject InstantiateTileEntity(GameObject Prefab, Vector2Int Coords){
        GameObject obj = Instantiate(Prefab);
        // Each spawn copies into an array one element longer, so its cost grows with the number of
        // entities already listed.
        TileEntity[] temp= new TileEntity[Entities.Length+1];
        Entities.CopyTo(temp,0);
        temp[Entities.Length] = obj.GetComponent<TileEntity>();
        Entities = temp;
        TileEntity entity = obj.GetComponent<TileEntity>();
        entity.SetTile(GetTile(Coords), true);
        entity.UpdateSprite();
        return obj;
    }
    public void ClearLevel()
    {
        if(tiles != null)
        {
            foreach(Tile[] tileArray in tiles)
            {
                foreach(Tile tile in tileArray)
                {
                    Destroy(tile.gameObject);
                    if(tile.entity != null)
                    {
                        Destroy(tile.entity.gameObject);
                    }
                }
            }
        }
    }
    public void LoadLevel(Level level)
    {
        ClearLevel();
        LevelName = level.name;
        CurrentTheme = StaticHolder.Themes[level.ThemeInt];

        int TileDataIndex = 0;
        tiles = new Tile[level.Width][];
        for(int x = 0; x < level.Width; x++)
        {
            tiles[x] = new Tile[level.Height];
            for(int y = 0; y < level.Height; y++)
            {
                GameObject TileObj = Instantiate(StaticHolder.TilePrefab);
                TileObj.transform.parent = transform;
                TileObj.name = "Tile: " + x + ", " + y;
                Tile tile = TileObj.GetComponent<Tile>();
                TileObj.transform.position = new Vector3(x,y,0);
                tile.Coords = new Vector2Int(x,y);
                tiles[x][y] = tile;
                
                int TileID = 1;
                if(TileDataIndex < level.TileData.Length)
                {
                    // Each character is one digit, read column-major: with Height 3, cell (1,0)
                    // reads TileData[3]. Cells past the end of TileData get ID 1.
                    TileID = int.Parse(level.TileData[TileDataIndex].ToString());
                }
                TileAndEntityFromInt(ref tile, TileID);

                tile.UpdateSprite();

                TileDataIndex++;
            }
        }
    }
    public void TileAndEntityFromInt(ref Tile tile, int ID)
    {
        // Resetting to Empty first means that repainting a Full or End cell with an entity ID
        // clears the old terrain.
        tile.Type = "Empty";
        string TileType = StaticHolder.IntToTileType(ID);
        switch(TileType)
        {
            case "Full":
                tile.Type = "Full";
                break;
            case "Empty":
                break;
            case "End":
                tile.Type = "End";
            break;
            case "Player":
                Transform Player = InstantiateTileEntity(StaticHolder.PlayerPrefab, tile.Coords).transform;
                // Points the camera at the spawned player; in the editor, Editor.Update overrides
                // this every frame.
                Camera.main.GetComponent<Follow>().ToFollow = Player;
                break;
            case "Breakable":
                InstantiateTileEntity(StaticHolder.BreakablePrefab, tile.Coords);
                break;
            case "Boulder":
                InstantiateTileEntity(StaticHolder.BoulderPrefab, tile.Coords);
                break;
            case "Gem":
                InstantiateTileEntity(StaticHolder.GemPrefab, tile.Coords);
                break;
        }
    }
    public Tile GetTile(Vector2Int Coords)
    {
        // The first column's height is used for every column, so the grid must be rectangular.
        // Coordinates such as (-1,0) or (Width,0) return null.
        if(Coords.x < tiles.Length && Coords.x >= 0 && Coords.y < tiles[0].Length && Coords.y >= 0)
        {
            return tiles[Coords.x][Coords.y];
        }
        return null;
    }
    public void SetTileAt(int type, Vector2Int coords)
    {
        Tile tile = GetTile(coords);
        if(tile != null)
        {
            if(tile.entity != null)
            {
                // The old entity is destroyed before the new ID is applied, so repainting does not
                // leave it in the cell.
                Destroy(tile.entity.gameObject);
            }
            TileAndEntityFromInt(ref tile, type);
            tile.UpdateSprite();
        }
    }
    public string CurrentLevelToString()
    {
        // Needs a grid with at least one column, since both the size field and the loop read
        // tiles[0].
        string LevelString = "Name" + StaticHolder.LevelStringSplitter2 + LevelName + 
        StaticHolder.LevelStringSplitter1 +
        "Theme" +StaticHolder.LevelStringSplitter2 + "1" + // sets theme
        StaticHolder.LevelStringSplitter1 +
        "Size" + StaticHolder.LevelStringSplitter2 + tiles.Length + "," + tiles[0].Length +
        StaticHolder.LevelStringSplitter1 + 
        "TileData" + StaticHolder.LevelStringSplitter2;
        // Uses the same x-outer, y-inner order that LoadLevel reads. Terrain other than Empty is
        // written first. An Empty cell with an entity stores the entity's Type, so entities share
        // the terrain codes, and a missing tile is written as Full.
        for(int x = 0; x < tiles.Length; x++)
        {
            for(int y = 0; y < tiles[0].Length; y++)
            {
                if(tiles[x][y] != null)
                {
                    if(tiles[x][y].Type != "Empty")
                    {
                        LevelString += StaticHolder.TileTypeToInt(tiles[x][y].Type);
                    }
                    else
                    {
                        if(tiles[x][y].entity == null)
                        {
                            LevelString += StaticHolder.TileTypeToInt("Empty");
                        }
                        else
                        {
                            LevelString += StaticHolder.TileTypeToInt(tiles[x][y].entity.Type);
                        }
                    }
                }
                else
                {
                    LevelString += StaticHolder.TileTypeToInt("Full");
                }
            }
        }
        return LevelString;
    }
    public void Menu(string menu = "Play")
    {
        PlayUI.SetActive(menu == "Play");
        // Only Play runs game logic. Every other name pauses entities and shows its matching
        // panel, or no panel for a name like None.
        DoGameLogic = menu == "Play";
        PauseMenu.SetActive(menu == "Pause");
        WinMenu.SetActive(menu == "Win");
    }
    public void BackToMainMenu()
    {
        SceneManager.LoadScene("Menu");
    }
    public void Win()
    {
        Menu("Win");
    }
    public void Restart()
    {
        // Start shows the play UI again only when DoGameLogic is set, so it is set first.
        DoGameLogic = true;
        Start();
    }
}
