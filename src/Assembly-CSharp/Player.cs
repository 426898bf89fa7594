/*
 * Turns keyboard input into at most one grid move per logic tick and decides what happens when a
 * boulder or gem lands on the player. On death it unlinks the player from its tile and reloads the
 * current scene half a second later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Player : TileEntity
{
    public bool InControl = true;

    public override void Update()
    {
        base.Update();
    }

    public void Awake()
    {
        MoveSpeed = 0.1f;
        Type = "Player";
    }
    public override void LogicUpdate()
    {
        if (InControl)
        {
            if (Input.GetKey(KeyCode.R)) Die();
            Vector2Int dir = new Vector2Int(0, 0);
            // Only one direction is taken per tick, checked in the order up, left, down, right, so
            // holding W and D moves up.
            if (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow)) dir = new Vector2Int(0, 1);
            else if (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow)) dir = new Vector2Int(-1, 0);
            else if (Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow)) dir = new Vector2Int(0, -1);
            else if (Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow)) dir = new Vector2Int(1, 0);
            if (dir.magnitude != 0) AttemptMove(dir);
        }
    }

    public override bool Interaction(TileEntity Entity, Vector2Int Dir)
    {
        if (Entity.Type == "Boulder")
        {
            Boulder boulder = (Boulder)Entity;
            // A Dir.y of -1 means the boulder is arriving from above; if it is moving with Speed,
            // the player dies.
            if (Dir.y <= -1 && boulder.Speed) Die();
        }
        else if (Entity.Type == "Gem")
        {
            Gem gem = (Gem)Entity;
            if (Dir.y <= -1 && gem.Speed)
            {
                Entity.ProperDestroy();
            }
            else return false;
        }
        // Every path returns false, so an incoming boulder or gem never takes the player's square.
        return false;
    }

    public override void UpdateSprite()
    {
        GetComponent<SpriteRenderer>().sprite = GameMaster.master.CurrentTheme.Player;
    }

    public void Die()
    {
        Debug.Log("Very dead");
        Destroy(GetComponent<SpriteRenderer>());
        tile.entity = null;
        tile = null;
        // Clearing InControl stops LogicUpdate from moving or dying again now that tile is null.
        InControl = false;
        StartCoroutine(Udedboi());
    }

    public IEnumerator Udedboi() 
    {
        yield return new WaitForSeconds(0.5f);
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }
}
