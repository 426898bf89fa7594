/*
 * Base for grid occupants: it checks a neighbouring tile, asks that tile's occupant to make way
 * through Interaction, and slides the object there over MoveSpeed seconds. SetTile and
 * ProperDestroy keep the two-way link between tile and entity in step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TileEntity : MonoBehaviour
{
    public string Type = "Def";
    public float MoveSpeed = .5f;
    public Tile tile;
    public bool Moving;
    public bool Interactable = true;
    public float timer;

    public virtual void Update()
    {
        if (timer < 600)
        {
            timer += Time.deltaTime;
        }
    }

    public bool CheckMove(Vector2Int dir)
    {
        if (GameMaster.master.GetTile(tile.Coords + dir))
        {
            Tile newtile = GameMaster.master.GetTile(tile.Coords + dir);
            // The target must not refuse this entity and must be empty; occupied squares are
            // handled through Interaction in AttemptMove instead.
            if (!newtile.DenyEntryFor(this) && newtile.entity == null)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Define the interaction you have with the TileEntity that wishes to move where you are
    /// </summary>
    public virtual bool Interaction(TileEntity Entity, Vector2Int Dir)
    {
        // By default the occupant destroys itself and returns true, so the mover takes the square.
        ProperDestroy();
        return true;
    }

    public virtual bool AttemptMove(Vector2Int dir)
    {
        if (!Moving && CheckMove(dir))
        {
            StartCoroutine(Move(dir, tile.Coords));
            return true;
        }
        else if (!Moving && GameMaster.master.GetTile(tile.Coords + dir))
        {
            Tile newtile = GameMaster.master.GetTile(tile.Coords + dir);
            // Reaching here with a tile that does not refuse entry means CheckMove failed on
            // occupancy, so entity is not null when it is read.
            if (!newtile.DenyEntryFor(this) && newtile.entity.Interactable && newtile.entity.Interaction(this, dir))
            {
                StartCoroutine(Move(dir,tile.Coords));
                return true;
            }
        }
        return false;
    }

    public bool SetTile(Tile newtile, bool SetLocation = true)
    {
        if (newtile != null)
        {
            if (tile != null)
            {
                tile.entity = null;
            }
            transform.parent = newtile.transform;
            transform.position = newtile.transform.position + new Vector3(0, 0, -1);
            tile = newtile;
            tile.entity = this;
            tile.NewEntity();
            return true;
        }
        return false;
    }

    public virtual void LogicUpdate()
    {
        
    }

    public virtual void UpdateSprite()
    {
        GetComponent<SpriteRenderer>().sprite = GameMaster.master.CurrentTheme.Boulder;
    }

    public virtual IEnumerator Move(Vector2Int dir, Vector2Int Origin)
    {
        Moving = true;
        timer = 0;
        // The tile link moves at once, so the destination counts as taken for the whole slide.
        SetTile(GameMaster.master.GetTile(tile.Coords + dir),false);
        while (timer < MoveSpeed)
        {
            // Tile coordinates double as world positions: with MoveSpeed 0.1 and timer 0.05, the
            // entity sits halfway between Origin and the target.
            Vector2 pos = Origin + (Vector2)dir * (timer / MoveSpeed); 
            transform.position = new Vector3(pos.x, pos.y, -1);
            yield return new WaitForEndOfFrame();
        }
        // Snaps to the exact spot, since the last frame usually stops short of it.
        transform.position = tile.transform.position + new Vector3(0, 0, -1);
        Moving = false;
    }

    public void ProperDestroy()
    {
        // The tile is unlinked first so that it never refers to the destroyed object.
        tile.entity = null;
        DestroyImmediate(gameObject);
    }
}
