// The game's assets and its Menu, Play and Editor scenes, built as the scripts expect them (the part that Unity's scene files play).
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Holds the panels of the scene now loaded. Each Build clears it first, and Show lists those
    /// that are active.
    /// </summary>
    public static readonly List<GameObject> Panels = new List<GameObject>();
    static GameObject TilePrefab, PlayerPrefab, BoulderPrefab, GemPrefab, BreakablePrefab, ListingPrefab;
    static TileTheme[] Themes;

    public static void Register()
    {
        TilePrefab = Prefab<Tile>("Tile");
        PlayerPrefab = Prefab<Player>("Player");
        BoulderPrefab = Prefab<Boulder>("Boulder");
        GemPrefab = Prefab<Gem>("Gem");
        BreakablePrefab = Prefab<Breakable>("Breakable");
        // Each public field of TileTheme gets a Sprite named after that field, which is the name
        // Host's Glyph looks up.
        Themes = new TileTheme[] { Theme("Theme 0"), Theme("Theme 1") };
        ListingPrefab = new GameObject("Listing", typeof(RectTransform)) { isPrefab = true };
        ListingPrefab.GetComponent<RectTransform>().sizeDelta = new Vector2(400, 80);
        Listing listing = ListingPrefab.AddComponent<Listing>();
        listing.LevelImage = ListingPrefab.AddComponent<Image>();
        listing.NameText = Child(ListingPrefab, "Text").AddComponent<Text>();
        // AddScene replaces a scene of the same name, so Register can run again. LoadScene by
        // number matches these build indices.
        SceneManager.AddScene("Menu", 0, BuildMenu);
        SceneManager.AddScene("Play", 1, BuildPlay);
        SceneManager.AddScene("Editor", 2, BuildEditor);
    }

    static GameObject Prefab<T>(string name) where T : Component
    {
        // isPrefab is set before any component is added, so no Awake runs, and the engine never
        // starts or updates these templates.
        GameObject prefab = new GameObject(name) { isPrefab = true };
        prefab.AddComponent<T>();
        prefab.AddComponent<SpriteRenderer>();
        return prefab;
    }

    static TileTheme Theme(string name)
    {
        TileTheme theme = new TileTheme { name = name };
        foreach (FieldInfo field in typeof(TileTheme).GetFields())
            field.SetValue(theme, new Sprite { name = field.Name });
        return theme;
    }

    static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name, typeof(RectTransform));
        // With a null parent the object stays at the root. Passing false keeps its local position
        // at zero, so it sits on its parent.
        if (parent)
            child.transform.SetParent(parent.transform, false);
        return child;
    }

    static GameObject Panel(string name, GameObject parent = null)
    {
        GameObject panel = Child(parent, name);
        Panels.Add(panel);
        return panel;
    }

    static GameObject Button(GameObject parent, string name, string label)
    {
        GameObject button = Child(parent, name);
        // The label lives in a child named Text, so Show prints it under the button's name.
        Child(button, "Text").AddComponent<Text>().text = label;
        return button;
    }

    static Lister Lister(GameObject panel, string folder, int columns)
    {
        Lister lister = Child(panel, "Lister").AddComponent<Lister>();
        lister.Folder = folder;
        lister.Columns = columns;
        lister.ListingPrefab = ListingPrefab;
        // Content is a child of the lister's own object and is handed over as ListingParent, next
        // to the shared ListingPrefab.
        lister.ListingParent = (RectTransform)Child(lister.gameObject, "Content").transform;
        return lister;
    }

    static void BuildMenu()
    {
        // The load has already marked the previous scene's objects destroyed, and clearing drops
        // their panels from the list.
        Panels.Clear();
        // AddComponent runs Awake at once, so fields assigned after it, here and below, are set by
        // the time Start runs but not during Awake.
        StaticHolder holder = new GameObject("StaticHolder").AddComponent<StaticHolder>();
        holder.TilePrefabToSet = TilePrefab;
        holder.PlayerPrefabToSet = PlayerPrefab;
        holder.BoulderPrefabToSet = BoulderPrefab;
        holder.GemPrefabToSet = GemPrefab;
        holder.BreakablePrefabToSet = BreakablePrefab;
        holder.ThemesToSet = Themes;
        MenuMaster menu = new GameObject("MenuMaster").AddComponent<MenuMaster>();
        menu.BaseMenu = Panel("BaseMenu");
        menu.EditMenu = Panel("EditMenu");
        menu.EditLister = Lister(menu.EditMenu, "EditorLevels", 1);
        menu.CampaignMenu = Panel("CampaignMenu");
        menu.CampaignLister = Lister(menu.CampaignMenu, "CampaignLevels", 2);
        VERYTEMP buttons = new GameObject("VERYTEMP").AddComponent<VERYTEMP>();
        buttons.FolderButton = Button(menu.BaseMenu, "FolderButton", "Open level folder");
        // Hidden, so the button and its label stay out of Find and Show.
        buttons.FolderButton.SetActive(false);
        buttons.QuitButton = Button(menu.BaseMenu, "QuitButton", "Quit");
    }

    static void BuildPlay()
    {
        Panels.Clear();
        // Play passes true for DoGameLogic, and the Editor scene passes false.
        Game(true);
        MainCamera();
    }

    static void BuildEditor()
    {
        Panels.Clear();
        Game(false);
        Camera camera = MainCamera();
        Editor editor = new GameObject("Editor").AddComponent<Editor>();
        editor.EditorCamPoint = new GameObject("EditorCamPoint").transform;
        // The editor camera point starts where the camera stands, at (0, 0, -10).
        editor.EditorCamPoint.position = camera.transform.position;
        editor.FileMenu = Panel("FileMenu");
        editor.EditMenu = Panel("EditMenu");
        editor.SaveMenu = Panel("SaveMenu");
        editor.SaveNameField = Child(editor.SaveMenu, "SaveNameField").AddComponent<InputField>();
        // The validator's list holds just the save field it sits on.
        editor.SaveNameField.gameObject.AddComponent<LevelNameValidator>().NameFields = new InputField[] { editor.SaveNameField };
        editor.lister = Lister(editor.SaveMenu, "EditorLevels", 1);
        new GameObject("EventSystem").AddComponent<EventSystem>();
    }

    static void Game(bool doGameLogic)
    {
        GameMaster master = new GameObject("GameMaster").AddComponent<GameMaster>();
        master.DoGameLogic = doGameLogic;
        // Entities starts as an empty array, not null, and tiles is left unset.
        master.Entities = new TileEntity[0];
        master.PlayUI = Panel("PlayUI");
        master.PauseMenu = Panel("PauseMenu");
        master.WinMenu = Panel("WinMenu");
        master.popup = Child(null, "TextPopup").AddComponent<TextPopup>();
        master.popup.BackGround = master.popup.gameObject.AddComponent<Image>();
        master.popup.textComponent = Child(master.popup.gameObject, "Text").AddComponent<Text>();
        // Both popup parts start disabled, so Show skips the popup's text until its Text is
        // enabled.
        master.popup.BackGround.enabled = master.popup.textComponent.enabled = false;
    }

    static Camera MainCamera()
    {
        GameObject camera = new GameObject("Main Camera");
        // ScreenToWorldPoint adds a screen point's z to this -10.
        camera.transform.position = new Vector3(0, 0, -10);
        camera.AddComponent<Follow>();
        return camera.AddComponent<Camera>();
    }
}
