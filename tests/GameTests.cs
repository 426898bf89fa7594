using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the game as a new player on a folder of its own and plays it through the host's commands.
public class GameTests : IDisposable
{
    readonly string folder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid());

    public GameTests()
    {
        Application.persistentDataPath = folder;
        StaticHolder.StaticsSet = false;
        Host.Start();
    }

    public void Dispose()
    {
        Application.platform = RuntimePlatform.LinuxPlayer;
        Directory.Delete(folder, true);
    }

    static void Play(params string[] commands)
    {
        foreach (string command in commands)
            Host.Command(command);
    }

    /// <summary>A level in the game's text, drawn with the glyphs that show prints, top row first.</summary>
    static string LevelText(string name, params string[] rows)
    {
        string data = "";
        for (int x = 0; x < rows[0].Length; x++)
            for (int y = rows.Length - 1; y >= 0; y--)
                data += "#.@%O*E".IndexOf(rows[y][x]);
        return "Name[LSS2]" + name + "[LSS1]Theme[LSS2]1[LSS1]Size[LSS2]" + rows[0].Length + "," + rows.Length + "[LSS1]TileData[LSS2]" + data;
    }

    static void Open(string how, params string[] rows)
    {
        SaveManager.SaveLocal("test", Level.FromString(LevelText("test", rows)));
        Play("click MenuMaster Menu Edit", "click \"Listing: test\" " + how);
    }

    static void AssertGrid(params string[] rows) => Assert.EndsWith(string.Join("\n", rows) + "\n", Host.Show());

    [Fact]
    public void LevelTextKeepsNameThemeSizeAndTiles()
    {
        string text = "Name[LSS2]A level[LSS1]Theme[LSS2]1[LSS1]Size[LSS2]2,3[LSS1]TileData[LSS2]240161";
        Level level = Level.FromString(text);
        Assert.Equal(("A level", 1, 2, 3, "240161"), (level.name, level.ThemeInt, level.Width, level.Height, level.TileData));
        Assert.Equal(text, level.ToString());
    }
}
