/*
 * Switches the main menu's panels and starts editing or quitting. Start stores the static instance
 * and opens the base panel. Menu activates only the panel whose name matches and rebuilds that
 * panel's lister. EditNew marks a string-defined level and loads build index 2. Quit calls
 * Application.Quit and then the native redirect.
 */
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuMaster : MonoBehaviour
{
	public static MenuMaster menuMaster;
	public GameObject BaseMenu;
	public GameObject EditMenu;
	public Lister EditLister;
	public GameObject CampaignMenu;
	public Lister CampaignLister;

	[DllImport("__Internal")]
	private static extern void redirect();

	// Start is called before the first frame update
	public void Start() 
    {
		menuMaster = this;
		Menu("Base");
    }

	public void Menu(string menu = "Base") 
    {
		// A name matching no panel hides all three panels.
		BaseMenu.SetActive(menu == "Base");
		EditMenu.SetActive(menu == "Edit");
		if (menu == "Edit")
		{
			EditLister.list();
		}

		CampaignMenu.SetActive(menu == "Campaign");
		if (menu == "Campaign")
		{
			CampaignLister.list();
		}
	}

	public void EditNew()
	{
		// LevelFromString set to true makes the loading scene build the level from LevelString
		// instead of StaticHolder.level.
		StaticHolder.LevelFromString = true;
		StaticHolder.LevelString = "Theme[LSS2]1[LSS1]Size[LSS2]50,50[LSS1]TileData[LSS2]2";
        SceneManager.LoadScene(2);
    }
	public void Quit()
	{
		Application.Quit();
		redirect();
	}

}
