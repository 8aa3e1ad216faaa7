/*
 * Switches between menus and shows one at a time. _menus is indexed by MenuType ordinal, so its
 * order must match the enum.
 */
using UnityEngine;

public class OS1MenuContext : MonoBehaviour {

	public OS1Menu[] _menus;

	private MenuType _currentMenu;
	public enum MenuType{
		Title,
		Main,
		Deliveries,
		Staging,
		Results,
		Inventory,
		Shop,
		Options,
		Credits,
		Texting
	}

	void Start(){
		RM.menuContext = this;
		Setup();
		// _currentMenu starts at its default, Title, so this first call exits Title again before
		// entering it.
		GoToMenu(MenuType.Title);
	}

	public OS1Menu GetMenu(MenuType type){
		return _menus[(int)type];
	}

	void Setup(){
		for(int i = 0; i<_menus.Length; i++){
			_menus[i].gameObject.SetActive(true);
			_menus[i].ExitMenu();
		}
	}

	public void GoToMenu(MenuType newMenu){
		_menus[(int)_currentMenu].ExitMenu();
		_currentMenu = newMenu;
		_menus[(int)_currentMenu].EnterMenu();
	}

}
