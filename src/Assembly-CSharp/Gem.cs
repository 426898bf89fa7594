/*
 * A boulder variant that the player removes by walking into it, carrying a point tier from 1 to 5
 * that is shown as a colour.
 */
using UnityEngine;

public class Gem : Boulder
{
    public int PointTier = 0;

    public override void Awake()
    {
        Type = "Gem";
        if (PointTier == 0)
        {
            // Random.Range with ints excludes the upper bound, so an unset tier becomes a value
            // from 1 to 5.
            PointTier = Random.Range(1, 6);
        }
        MoveSpeed = 0.1f;
    }

    public override bool Interaction(TileEntity Entity, Vector2Int Dir) //Player Move into
    {
        if (Entity.Type == "Player")
        {
            ProperDestroy();
            return true;
        }
        return false;
    }

    public override void UpdateSprite()
    {
       
        Color32 clr;
        // Tiers are compared by absolute value, so -3 gets the same blue as 3; anything outside 1
        // to 5, including 0, is drawn white.
        if (Mathf.Abs(PointTier) == 1) clr = new Color32(0, 255, 0, 255);
        else if (Mathf.Abs(PointTier) == 2) clr = new Color32(255, 255, 0, 255);
        else if (Mathf.Abs(PointTier) == 3) clr = new Color32(0, 0, 255, 255);
        else if (Mathf.Abs(PointTier) == 4) clr = new Color32(255, 0, 255, 255);
        else if (Mathf.Abs(PointTier) == 5) clr = new Color32(255, 0, 0, 255);
        else clr = new Color32(255, 255, 255, 255);

        SpriteRenderer sprender = GetComponent<SpriteRenderer>();
        sprender.sprite = GameMaster.master.CurrentTheme.Gem;
        sprender.color = clr;
    }

}
