/*
 * A set of sprites, created as an asset from the editor menu, that tiles and entities read through
 * the current theme.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Theme", menuName = "TileScriptables/Theme", order = 1)]

public class TileTheme : ScriptableObject
{
    [Header("Tile")]
    public Sprite Empty;
    public Sprite Full;
    public Sprite End;

    [Header("Entities")]
    public Sprite Breakable;
    public Sprite Boulder;
    public Sprite Gem;
    public Sprite Player;
    
}
