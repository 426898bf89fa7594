/*
 * A tile occupant that is destroyed, freeing its square for the mover, when the player or,
 * depending on its flags, a boulder moves into it.
 */
using UnityEngine;

public class Breakable : TileEntity
{
    bool ByPlayer = true;
    bool ByBoulderWithoutSpeed;
    bool ByBoulderWithSpeed;

    public void Start()
    {
        Type = "Breakable";
    }

    public override bool Interaction(TileEntity Entity, Vector2Int Dir)
    {
        if (ByPlayer && Entity.Type == "Player")
        {
            ProperDestroy();
            return true;
        }
        if (Entity.Type == "Boulder")
        {
            // By default only the player breaks it; a boulder needs ByBoulderWithoutSpeed, or
            // ByBoulderWithSpeed while its Speed is set.
            if (((ByBoulderWithSpeed && ((Boulder)Entity).Speed) || ByBoulderWithoutSpeed))
            {
                ProperDestroy();
                return true;
            }
        }
        return false;
    }

    public override void UpdateSprite()
    {
        GetComponent<SpriteRenderer>().sprite = GameMaster.master.CurrentTheme.Breakable;
    }
}
