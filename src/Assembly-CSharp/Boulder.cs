/*
 * Moves a falling boulder on the tile grid and makes it roll off sideways after a short tremble.
 * Each logic update first tries to drop it one tile. If it can't fall and isn't moving, and it
 * rests on a boulder or gem, it looks for an open side to roll toward. TrembleCheck walks down the
 * column beneath so that only one boulder in a stack trembles at a time. Trembling jitters the
 * sprite until the inherited timer passes TremblingTime, and only then is the sideways step tried.
 * Interaction lets a player push it sideways while it is supported.
 */
using UnityEngine;

public class Boulder : TileEntity
{
    public float TremblingTime = 0.5f;
    public bool Speed;
    public bool Trembling;

    public virtual void Awake()
    {
        Type = "Boulder";
        MoveSpeed = 0.1f;
    }

    public override void LogicUpdate()
    {
        // Falling takes priority: if the step down succeeds, Speed is set and the rest is skipped,
        // so a falling boulder never starts trembling.
        if (AttemptMove(new Vector2Int(0, -1)))
        {
            Speed = true;
            return;
        }
        bool LeftTrem = false;
        bool RightTrem = false;
        if (!Moving)
        {
            Speed = false;
            // A tile must exist below, and its entity must be a boulder or gem, before any
            // sideways roll is considered.
            if (GameMaster.master.GetTile(tile.Coords + new Vector2Int(0, -1)))
            {
                TileEntity other = GameMaster.master.GetTile(tile.Coords + new Vector2Int(0, -1)).entity;
                if (other != null)
                {
                    if (other.Type == "Boulder" || other.Type == "Gem")
                    {
                        // If the supporting boulder, or any boulder or gem below it in the column,
                        // is already trembling, this one leaves both flags false and stops
                        // trembling itself.
                        if (!((Boulder)other).TrembleCheck()) // makes no trembling cascades
                        {
                            // check right
                            if (GameMaster.master.GetTile(tile.Coords + new Vector2Int(1, 0)) != null && GameMaster.master.GetTile(tile.Coords + new Vector2Int(1, -1)) != null && !GameMaster.master.GetTile(tile.Coords + new Vector2Int(1, 0)).DenyEntryFor(this) && !GameMaster.master.GetTile(tile.Coords + new Vector2Int(1, -1)).DenyEntryFor(this))
                            {
                                TileEntity right = GameMaster.master.GetTile(tile.Coords + new Vector2Int(1, 0)).entity;
                                TileEntity rightdown = GameMaster.master.GetTile(tile.Coords + new Vector2Int(1, -1)).entity;
                                if (right == null && rightdown == null)
                                {
                                    // The step is only tried once trembling began on an earlier
                                    // update and the timer has run past TremblingTime (0.5 by
                                    // default).
                                    if (Trembling && timer > TremblingTime) AttemptMove(new Vector2Int(1, 0));
                                    RightTrem = true;
                                }
                            }
                            // check left
                            if (GameMaster.master.GetTile(tile.Coords + new Vector2Int(-1, 0)) != null && GameMaster.master.GetTile(tile.Coords + new Vector2Int(-1, -1)) != null && !GameMaster.master.GetTile(tile.Coords + new Vector2Int(-1, 0)).DenyEntryFor(this) && !GameMaster.master.GetTile(tile.Coords + new Vector2Int(-1, -1)).DenyEntryFor(this))
                            {
                                TileEntity left = GameMaster.master.GetTile(tile.Coords + new Vector2Int(-1, 0)).entity;
                                TileEntity leftdown = GameMaster.master.GetTile(tile.Coords + new Vector2Int(-1, -1)).entity;
                                if (left == null && leftdown == null)
                                {
                                    if (Trembling && timer > TremblingTime) AttemptMove(new Vector2Int(-1, 0));
                                    else LeftTrem = true;
                                }
                            }
                        }
                    }
                }
            }
        }

        // Neither side open, the boulder still moving, or no boulder or gem beneath: trembling
        // ends at once.
        if (!LeftTrem && !RightTrem)
        {
            Trembling = false;
            return;
        }
        // The first update with an open side only starts trembling and resets the timer. Later
        // updates pull the sprite halfway toward the tile centre, offset randomly by up to 0.1 in
        // x and y, at z -1.
        if (!Trembling)
        {
            Trembling = true;
            timer = 0;
        }
        else transform.position = Vector3.Lerp(transform.position, tile.transform.position + new Vector3(Random.Range(0f, .2f) - .1f, Random.Range(0f, .2f) - .1f, -1f), .5f);
    }

    /// <summary>
    /// Returns true if this boulder, or any boulder or gem in an unbroken column below it, is
    /// trembling. A missing tile, an empty tile or another entity type ends the walk with false.
    /// </summary>
    public bool TrembleCheck()
    {
        if (!Trembling)
        {
            if (GameMaster.master.GetTile(tile.Coords + new Vector2Int(0, -1)))
            {
                TileEntity other = GameMaster.master.GetTile(tile.Coords + new Vector2Int(0, -1)).entity;
                if (other != null)
                {
                    if (other.Type == "Boulder" || other.Type == "Gem")
                    {
                        return ((Boulder)other).TrembleCheck();
                    }
                }
            }
            return false;
        }
        return true;
    }

    /// <summary>
    /// A horizontal push by a player moves the boulder one step in Dir only when it can't fall.
    /// AttemptMove's result tells the caller whether the push worked. Any other push returns false.
    /// </summary>
    public override bool Interaction(TileEntity Entity, Vector2Int Dir)
    {
        if (Dir.y == 0 && Entity.Type == "Player")
        {
            if (!CheckMove(new Vector2Int(0, -1)))
            {
                return AttemptMove(Dir);
            }
        }
        return false;
    }

}
