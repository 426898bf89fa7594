/*
 * Drives the whole game through Host's text commands and checks the screen text that Host.Show
 * prints, along with saved files and a few live objects. Each test gets a new temporary folder as
 * the persistent data path, clears StaticHolder.StaticsSet and calls Host.Start; Dispose puts the
 * platform back to LinuxPlayer and deletes the folder. Parallel runs are turned off for the
 * assembly because these tests share static state such as Application settings, GameMaster.master
 * and Editor.editor.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the game as a new player on a folder of its own and plays it through the host's commands.
public class GameTests : IDisposable
{
    /// <summary>
    /// A fresh Guid keeps each test's saved levels apart, since xUnit builds a new instance for
    /// every test.
    /// </summary>
    readonly string folder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid());

    public GameTests()
    {
        // These two steps come before Host.Start so that the start works on this test's folder
        // with StaticsSet cleared; the campaign files that FirstStartSavesTheCampaignAndListsIt
        // counts are written there.
        Application.persistentDataPath = folder;
        StaticHolder.StaticsSet = false;
        Host.Start();
    }

    public void Dispose()
    {
        // WebStorageKeepsLevelsInPlayerPrefs switches the static platform to WebGLPlayer, so it is
        // put back here before the next test starts.
        Application.platform = RuntimePlatform.LinuxPlayer;
        Directory.Delete(folder, true);
    }

    /// <summary>
    /// Runs each command through Host.Command in the given order, in the host's words: click
    /// &lt;object&gt; &lt;method&gt; [argument], key &lt;key&gt; [number], mouse &lt;button&gt;
    /// &lt;x&gt; &lt;y&gt;, wait &lt;number&gt; and type &lt;field&gt; &lt;text&gt;.
    /// </summary>
    static void Play(params string[] commands)
    {
        foreach (string command in commands)
            Host.Command(command);
    }

    /// <summary>A level in the game's text, drawn with the glyphs that show prints, top row first.</summary>
    static string LevelText(string name, params string[] rows)
    {
        // Tiles are written column by column from the left, each column from the bottom row up, as
        // each glyph's index in "#.@%O*E". For example, rows ".O" and "@." give 2,1 for the first
        // column and 1,4 for the second, so TileData is "2114" with Size "2,2".
        string data = "";
        for (int x = 0; x < rows[0].Length; x++)
            for (int y = rows.Length - 1; y >= 0; y--)
                data += "#.@%O*E".IndexOf(rows[y][x]);
        return "Name[LSS2]" + name + "[LSS1]Theme[LSS2]1[LSS1]Size[LSS2]" + rows[0].Length + "," + rows.Length + "[LSS1]TileData[LSS2]" + data;
    }

    /// <summary>
    /// Saves the rows as the local level "test" (EditorLevels/test.dat on desktop), opens the Edit
    /// listing and presses that listing's button named by how, such as Play, Edit or Delete.
    /// </summary>
    static void Open(string how, params string[] rows)
    {
        SaveManager.SaveLocal("test", Level.FromString(LevelText("test", rows)));
        Play("click MenuMaster Menu Edit", "click \"Listing: test\" " + how);
    }

    /// <summary>
    /// Passes only when Show's text ends with these rows joined by newlines plus a final newline,
    /// so the grid must be the last thing printed and each row must match in full.
    /// </summary>
    static void AssertGrid(params string[] rows) => Assert.EndsWith(string.Join("\n", rows) + "\n", Host.Show());

    [Fact]
    public void LevelTextKeepsNameThemeSizeAndTiles()
    {
        string text = "Name[LSS2]A level[LSS1]Theme[LSS2]1[LSS1]Size[LSS2]2,3[LSS1]TileData[LSS2]240161";
        Level level = Level.FromString(text);
        // Width 2 and height 3 come from "2,3", and the six tile digits are kept as they are;
        // ToString must then give back the same text.
        Assert.Equal(("A level", 1, 2, 3, "240161"), (level.name, level.ThemeInt, level.Width, level.Height, level.TileData));
        Assert.Equal(text, level.ToString());
    }

    [Fact]
    public void FirstStartSavesTheCampaignAndListsIt()
    {
        // The first start writes the five campaign levels as .dat files, and on desktop the menu
        // offers the folder button.
        Assert.Equal(5, Directory.GetFiles(Path.Combine(folder, "levels", "CampaignLevels"), "*.dat").Length);
        Assert.Contains("FolderButton: Open level folder", Host.Show());
        Play("click MenuMaster Menu Campaign");
        string screen = Host.Show();
        foreach (string name in new[] { "Sample Author's Demo Tutorial", "Editor Test", "level loading test", "additional demo level", "Mazes" })
            Assert.Contains("Listing: " + name + ": " + name + "\n", screen);
    }

    [Fact]
    public void APlayedLevelShowsTheHintAndIsWonAtTheExit()
    {
        // The level opens with the Hey! popup over the play panel, and after wait 300 the popup is
        // gone.
        Play("click MenuMaster Menu Campaign", "click \"Listing: level loading test\" Play");
        Assert.Contains("scene: Play\npanels: PlayUI\nTextPopup: Hey!", Host.Show());
        Play("wait 300");
        Assert.DoesNotContain("TextPopup", Host.Show());
        // Two steps right and two steps down, with a wait after each key, bring the player to the
        // exit; winning shows WinMenu and stops the game logic.
        Play("key D", "wait 10", "key D", "wait 10", "key S", "wait 10", "key S", "wait 10");
        Assert.Contains("panels: WinMenu\n", Host.Show());
        Assert.False(GameMaster.master.DoGameLogic);
    }

    [Fact]
    public void ThePlayerIsStoppedByWallsDigsCollectsAndPushes()
    {
        // On the bottom row "#@%*O.", A is blocked by #. D then digs through % at column 2, and
        // the next D collects * at column 3. The last D pushes the boulder from column 4 to column
        // 5 while the player takes column 4, which gives "#...@O".
        Open("Play", "......", "#@%*O.");
        Play("key A", "wait 10", "key D", "wait 10", "key D", "wait 10", "key D", "wait 10");
        AssertGrid("......", "#...@O");
    }

    [Fact]
    public void BouldersFallRollOffAfterTremblingAndCrushThePlayer()
    {
        // Within 10 the top boulder falls one row. The stack then stays still for 20 more while
        // one boulder trembles, and after 30 more the player has lost control. Forty later the
        // grid shows the fallen layout again, with a different Player object in Entities.
        Open("Play", "O...", "....", "O...", "O@..");
        Player player = (Player)GameMaster.master.Entities.First(e => e is Player);
        Play("wait 10");
        AssertGrid("....", "O...", "O...", "O@..");
        Play("wait 20");
        AssertGrid("....", "O...", "O...", "O@..");
        Assert.Contains(GameMaster.master.Entities, e => e is Boulder boulder && boulder && boulder.Trembling);
        Play("wait 30");
        Assert.False(player.InControl);
        Play("wait 40");
        AssertGrid("....", "O...", "O...", "O@..");
        Assert.NotSame(player, GameMaster.master.Entities.First(e => e is Player));
    }

    [Fact]
    public void RResetsTheLevel()
    {
        Open("Play", "@..");
        // R undoes the step right, so after 35 the player is back at the start.
        Play("key D", "wait 10", "key R", "wait 35");
        AssertGrid("@..");
    }

    [Fact]
    public void PauseStopsTheGameAndRestartAndBackToMainMenuWork()
    {
        Open("Play", "@..");
        // While the game is paused, a D press does not move the player; after Play the same press
        // moves one tile, and Restart puts the player back at the start.
        Play("click GameMaster Menu Pause", "key D", "wait 10");
        Assert.Contains("panels: PauseMenu\n", Host.Show());
        AssertGrid("@..");
        Play("click GameMaster Menu Play", "key D", "wait 10");
        AssertGrid(".@.");
        Play("click GameMaster Restart");
        AssertGrid("@..");
        Play("click GameMaster BackToMainMenu");
        Assert.StartsWith("scene: Menu\npanels: BaseMenu\n", Host.Show());
    }

    [Fact]
    public void EditNewOpensAnEmptyLevelWithThePlayerAtTheOrigin()
    {
        Play("click MenuMaster EditNew");
        Assert.StartsWith("scene: Editor\npanels: EditMenu\n", Host.Show());
        // A new level is 50 by 50 tiles, with the Player entity at tiles[0][0].
        Assert.Equal((50, 50), (GameMaster.master.tiles.Length, GameMaster.master.tiles[0].Length));
        Assert.Equal("Player", GameMaster.master.tiles[0][0].entity.Type);
    }

    [Fact]
    public void TheEditorPaintsClearsAndMovesTheView()
    {
        Open("Edit", "...", "...", "@..");
        // Screen points map to tiles at 108 pixels each, with tile (0,0) at (960,540) and y going
        // up. So (1176,756) is column 2 of the top row, (1068,648) is column 1 of the middle row
        // and (1176,540) is column 2 of the bottom row. Button 0 paints the chosen tile, picked
        // here by the name Boulder or by the number 3.
        Play("click Editor SetEdit Boulder", "mouse 0 1176 756", "click Editor SetEdit 3", "mouse 0 1176 540", "mouse 0 1068 648");
        // Button 1 clears the tile just painted at (1176,540), and a click at x 400, left of the
        // level, changes no tile.
        Play("mouse 1 1176 540", "mouse 0 400 756");
        AssertGrid("..O", ".%.", "@..");
        // Holding A and S for 20 leaves the camera at 0 on both axes, and D for 3 then moves it to
        // x 1; holding D for 400 stops it at x 49.
        Play("key A 20", "key S 20", "key D 3", "wait 10");
        Assert.Equal((1f, 0f), (Editor.editor.EditorCamPoint.position.x, Editor.editor.EditorCamPoint.position.y));
        Play("key D 400");
        Assert.Equal((49f, 0f), (Editor.editor.EditorCamPoint.position.x, Editor.editor.EditorCamPoint.position.y));
    }

    [Fact]
    public void TestStartsTheGameLogicInTheEditor()
    {
        // In the editor the boulder stays in the top row until Test starts the logic, after which
        // it falls to the bottom row.
        Open("Edit", ".O.", "...", "@..");
        Play("wait 20");
        AssertGrid(".O.", "...", "@..");
        Play("click Editor Test", "wait 20");
        AssertGrid("...", "...", "@O.");
    }

    [Fact]
    public void SaveAndSaveAsKeepWhatWasPainted()
    {
        Open("Edit", "@..");
        Play("click Editor SetEdit Breakable", "mouse 0 1068 540", "click Editor Save");
        Assert.Equal("231", Level.FromString(File.ReadAllText(Path.Combine(folder, "levels", "EditorLevels", "test.dat"))).TileData);
        // The name field drops ? and /, so "My level?/2" is saved as "My level2". An empty name
        // saves nothing, which leaves two levels, and a listing's SaveAs button puts that
        // listing's name into the field.
        Play("click Editor SaveAsMenu", "type SaveNameField \"My level?/2\"", "click Editor SaveAs");
        Assert.Equal("231", SaveManager.LoadLocal("My level2").TileData);
        Play("click Editor SaveAsMenu", "type SaveNameField \"\"", "click Editor SaveAs");
        Assert.Equal(2, SaveManager.LocalLevelNames().Length);
        Play("click \"Listing: My level2\" SaveAs");
        Assert.Contains("SaveNameField: [My level2]", Host.Show());
    }

    [Fact]
    public void DeleteRemovesALevelAndALevelThatIsGoneChangesNothing()
    {
        SaveManager.SaveLocal("other", Level.FromString(LevelText("other", "@")));
        Open("Delete", "@");
        Assert.DoesNotContain("Listing: test", Host.Show());
        // The file of "other" is removed outside the game; pressing Delete on its listing
        // afterwards raises nothing and leaves no level.
        File.Delete(Path.Combine(folder, "levels", "EditorLevels", "other.dat"));
        Play("click \"Listing: other\" Delete");
        Assert.Empty(SaveManager.LocalLevelNames());
    }

    [Fact]
    public void WebStorageKeepsLevelsInPlayerPrefs()
    {
        // After switching to WebGLPlayer and starting again, levels are kept in PlayerPrefs. There
        // is no folder button, the campaign still lists five levels, saving twice keeps one name
        // and no .dat file is written.
        Application.platform = RuntimePlatform.WebGLPlayer;
        StaticHolder.StaticsSet = false;
        Host.Start();
        Assert.DoesNotContain("FolderButton", Host.Show());
        Assert.Equal(5, SaveManager.LocalLevelNames("CampaignLevels").Length);
        Open("Edit", "@.");
        Play("click Editor Save", "click Editor Save");
        Assert.Equal(new[] { "test" }, SaveManager.LocalLevelNames());
        Assert.False(File.Exists(Path.Combine(folder, "levels", "EditorLevels", "test.dat")));
        Play("click Editor BackToMainMenu", "click MenuMaster Menu Edit", "click \"Listing: test\" Play");
        AssertGrid("@.");
        Play("click GameMaster BackToMainMenu", "click MenuMaster Menu Edit", "click \"Listing: test\" Delete");
        Assert.Empty(SaveManager.LocalLevelNames());
    }

    [Fact]
    public void QuitEndsTheRun()
    {
        Play("click MenuMaster Quit");
        Assert.True(Application.QuitRequested);
    }

    [Fact]
    public void TileNumbersAndNamesMapBothWaysAndAnUnknownNumberIsFull()
    {
        // TileData "275" has the unknown number 7 in its middle. The editor shows it as #, and
        // saving writes it back as 0, giving "205".
        SaveManager.SaveLocal("test", Level.FromString("Name[LSS2]test[LSS1]Theme[LSS2]1[LSS1]Size[LSS2]3,1[LSS1]TileData[LSS2]275"));
        Play("click MenuMaster Menu Edit", "click \"Listing: test\" Edit", "click Editor SetEdit Gem");
        // Selecting Gem by name sets TileID 5, which is the index of * in LevelText's glyph
        // string.
        Assert.Equal(5, Editor.editor.TileID);
        AssertGrid("@#*");
        Play("click Editor Save");
        Assert.Equal("205", SaveManager.LoadLocal("test").TileData);
    }

    [Fact]
    public void TheValidatorKeepsLettersDigitsAndSomePunctuation()
    {
        // NameValidateChar returns '\0' for a rejected character, which the Where then drops.
        // Letters, digits, ! . , - _ space and ' pass, while / ? : * and the double quote do not.
        Assert.Equal("aZ9!.,-_ '", new string("aZ9!.,-_ '/?:*\"".Select(LevelNameValidator.NameValidateChar).Where(c => c != '\0').ToArray()));
    }

    [Fact]
    public void LoadingAMissingLevelGivesNull()
    {
        Assert.Null(SaveManager.LoadLocal("missing"));
    }

    [Fact]
    public void ListersLayOutListingsInRowsAndColumns()
    {
        SaveManager.SaveLocal("a", Level.FromString(LevelText("a", "@")));
        SaveManager.SaveLocal("b", Level.FromString(LevelText("b", "@")));
        MenuMaster menu = GameObject.Find("MenuMaster").GetComponent<MenuMaster>();
        Play("click MenuMaster Menu Edit");
        // Listings are stacked 105 apart starting at y -65, and the parent is 25 plus 105 per row
        // tall. The two edit levels make one column of two rows, so 235, and the five campaign
        // levels make columns at x -225 and 225 with up to three rows, so 340.
        Assert.Equal(235, menu.EditLister.ListingParent.sizeDelta.y);
        Assert.Equal(new[] { "(0, -170)", "(0, -65)" }, Positions(menu.EditLister));
        Play("click MenuMaster Menu Campaign");
        Assert.Equal(340, menu.CampaignLister.ListingParent.sizeDelta.y);
        Assert.Equal(new[] { "(-225, -170)", "(-225, -65)", "(225, -170)", "(225, -275)", "(225, -65)" }, Positions(menu.CampaignLister));
        // With four columns the five campaign levels need only two rows, so the height drops back
        // to 235.
        menu.CampaignLister.Columns = 4;
        menu.CampaignLister.list();
        Assert.Equal(235, menu.CampaignLister.ListingParent.sizeDelta.y);
    }

    static string[] Positions(Lister lister)
    {
        // Positions are sorted as strings, so the checks do not depend on the order of the
        // listings under the parent.
        return lister.ListingParent.Cast<Transform>().Select(t => ((RectTransform)t).anchoredPosition.ToString()).OrderBy(p => p).ToArray();
    }
}
