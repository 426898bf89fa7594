/*
 * Holds one grid cell's terrain type and its entity. Full refuses every entity, End refuses all
 * but a Player, and any other Type is treated as Empty for entry and sprite. NewEntity calls
 * GameMaster's Win when the cell is End.
 */
using UnityEngine;
public class Tile : MonoBehaviour
{
    public Vector2Int Coords;
    public TileEntity entity;
    public string Type = "Empty"; // Empty, Full or End
    public bool DenyEntryFor(TileEntity EnteranceEntity)
    {
        if(Type == "Full")
        return true;
        if(Type == "End" && EnteranceEntity.Type != "Player")
        return true;
        return false;
    }
    public void UpdateSprite()
    {
        if(Type == "Full")
        {
            GetComponent<SpriteRenderer>().sprite = GameMaster.master.CurrentTheme.Full;
        }
        else if(Type == "End")
        {
            GetComponent<SpriteRenderer>().sprite = GameMaster.master.CurrentTheme.End;
        }
        else
        {
            GetComponent<SpriteRenderer>().sprite = GameMaster.master.CurrentTheme.Empty;
        }
    }
    public void NewEntity()
    {
        if(Type == "End")
        {
            GameMaster.master.Win();
        }
    }
}
