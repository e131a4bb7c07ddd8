/*
 * Runs the garage upgrade shop for five upgrades: one is on the player (gun) and four are on the
 * car (armor, launcher, recharger, ram). Clicks come in from the view; a purchase spends currency,
 * raises one level, and pushes the new price, progress and skin to the view and the car or player
 * models. Every purchase handler runs the same steps in the same order: check funds at the current
 * level, play sounds, deduct, notify the game callback, increment, refresh the UI, swap the skin,
 * close the item, then record statistics and analytics. Preview toggling keeps track of the open
 * item in _prev and shows next-level skins while that item is open.
 */
using UnityEngine;
using System;
using Lorvizo.Analytics;

/// <summary>
/// Модель магазина
/// </summary>
public class UpgradesModel: IUpgradesController {
	/// <summary>
	/// Receives prices, progress bars and item show/hide requests. The constructor binds it to this
	/// model.
	/// </summary>
	private IUpgradesView _view;

	/// <summary>
	/// These progress objects are changed in place. Their level fields are used as indices into the
	/// _shopData price arrays.
	/// </summary>
	private Progress.Game _pGame;
	private Progress.CarUpgrades _pCarUpgrades;
	private Progress.PlayerUpgrades _pPlayerUpgrades;
	private Action<Progress.Game> _gameCallback;
	/// <summary>
	/// Each price array is indexed by the current level: the entry at level L is the cost of going
	/// from L to L+1.
	/// </summary>
	private GarageLogic.ShopData _shopData;
	private CarController _carController;
	private PlayerShopSkiner _playerController;
	private Action<Progress.CarUpgrades> _upgCallBack;
	private Action<Progress.PlayerUpgrades> _playerUpgCallBack;
	private GarageLogic _garageLogic;

	private AudioAction snd_onBuyItem = Audio.GetAction(Audio.Action.OnBuyItem);
	private AudioAction snd_onUpgradeCar = Audio.GetAction(Audio.Action.OnUpgradeCar);
	private AudioAction snd_onUpgradeGun = Audio.GetAction(Audio.Action.OnUpgradeGun);

	/// <summary>
	/// Index of the upgrade item that is currently expanded, or -1 when none is open.
	/// </summary>
	private int _prev = -1;
	/// <summary>
	/// Same as _prev, but for the separate super car panel.
	/// </summary>
	private int _superCarPrev = -1;

	/// <summary>
	/// The enum order differs from the item indices used by HideItem and SetPreview, which are gun
	/// 0, launcher 1, armor 2, recharger 3, ram 4.
	/// </summary>
	public enum UpgType {
		gun,
		armor,
		launcher,
		recharger,
		ram
	}

	public UpgradesModel (IUpgradesView view,
														GarageLogic garageLogic,
														Progress.Game pGame,
														Progress.CarUpgrades pCarUpgrades,
														Progress.PlayerUpgrades pPlayerUpgrades,
														GarageLogic.ShopData shopData,
														CarController carController,
														PlayerShopSkiner player,
														Action<Progress.Game> gameCallback,
														Action<Progress.CarUpgrades> carUpgCallback,
														Action<Progress.PlayerUpgrades> playerUpgCallback)
	{
		_view = view;
		// The view is bound before the other fields are assigned.
		_view.Init(this);
		_garageLogic = garageLogic;
		_pGame = pGame;
		_pCarUpgrades = pCarUpgrades;
		_pPlayerUpgrades = pPlayerUpgrades;
		_shopData = shopData;
		_carController = carController;
		_playerController = player;
		_gameCallback = gameCallback;
		_upgCallBack = carUpgCallback;
		_playerUpgCallBack = playerUpgCallback;
		// Runs last because it reads the progress objects and the shop data assigned above.
		RefreshUpgrades ();
	}

	public void OnGunClick () {
		// Charges the price at the current level. With gunActLev 2 the cost is gun[2]; afterwards
		// the level is 3 and the label shows gun[3], or the max label once the level reaches 5.
		if (IsEnoughCurrency (_pGame.currency, _shopData.gun [_pPlayerUpgrades.gunActLev])) {
			// Buying a regular gun upgrade unequips the super gun.
			if (Progress.premium.superGunEquiped) {
				Progress.premium.superGunEquiped = false;
			}

			snd_onBuyItem.StopAndPlay ();
			snd_onUpgradeGun.StopAndPlay ();

			_pGame.currency -= _shopData.gun [_pPlayerUpgrades.gunActLev];

			// The callback sees the reduced currency before the level is incremented.
			if (_gameCallback != null) _gameCallback (_pGame);
			_pPlayerUpgrades.gunActLev += 1;

			SetUpgradePrice (UpgType.gun, _pPlayerUpgrades.gunActLev);
			SetUpgradeProgress (UpgType.gun, _pPlayerUpgrades.gunActLev);

			_playerController.ChangeSkin (_pPlayerUpgrades.gunActLev, "GunUpgrades");
			// Closes the item and resets _prev, so the next click on it opens it again rather than
			// toggling it closed.
			HideItem (0);

			Progress.statistics.boughtUpgrades += 1;
			GameCenter.Instance.CheckMechanic (Progress.statistics.boughtUpgrades);
			AnalyticsManager.LogEvent (AnalyticsEvent.upgrades.gun, string.Empty);
			AnalyticsManager.LogEvent (AnalyticsEvent.upgrades_by_levels.UpgradesByLevels (AnalyticsEvent.upgrades.gun, _pPlayerUpgrades.gunActLev), string.Empty);
		} else {
			// With too little currency nothing is spent, and the window for getting coins and fuel
			// opens instead.
			_garageLogic.ShowGetCoinsAndFuelWindow (true);
		}
	}
	public void OnArmorClick () {
		// Follows the same purchase order as OnGunClick, for the armor level.
		if (IsEnoughCurrency (_pGame.currency, _shopData.armor [_pCarUpgrades.armorActLev])) {
			snd_onBuyItem.StopAndPlay ();
			snd_onUpgradeCar.StopAndPlay ();

			_pGame.currency -= _shopData.armor [_pCarUpgrades.armorActLev];

			if (_gameCallback != null) _gameCallback (_pGame);
			_pCarUpgrades.armorActLev += 1;

			SetUpgradePrice (UpgType.armor, _pCarUpgrades.armorActLev);
			SetUpgradeProgress (UpgType.armor, _pCarUpgrades.armorActLev);

			// One armor level changes two skins, the hull and the wheels.
			_carController.ChangeSkin (_pCarUpgrades.armorActLev, "HullUpgrades", "ChangeHull");
			_carController.ChangeSkin (_pCarUpgrades.armorActLev, "WheelsUpgrades");
			HideItem (2);

			Progress.statistics.boughtUpgrades += 1;
			GameCenter.Instance.CheckMechanic (Progress.statistics.boughtUpgrades);
			AnalyticsManager.LogEvent (AnalyticsEvent.upgrades.armor, string.Empty);
			AnalyticsManager.LogEvent (AnalyticsEvent.upgrades_by_levels.UpgradesByLevels (AnalyticsEvent.upgrades.armor, _pCarUpgrades.armorActLev), string.Empty);
		} else {
			_garageLogic.ShowGetCoinsAndFuelWindow (true);
		}
	}
	/// <summary>
	/// Follows the same purchase order, for the launcher level; its item index is 1.
	/// </summary>
	public void OnLauncherClick () {
		if (IsEnoughCurrency (_pGame.currency, _shopData.launcher [_pCarUpgrades.launcherActLev])) {
			snd_onBuyItem.StopAndPlay ();
			snd_onUpgradeCar.StopAndPlay ();

			_pGame.currency -= _shopData.launcher [_pCarUpgrades.launcherActLev];
			
			if (_gameCallback != null) _gameCallback (_pGame);
			_pCarUpgrades.launcherActLev += 1;

			SetUpgradePrice (UpgType.launcher, _pCarUpgrades.launcherActLev);
			SetUpgradeProgress (UpgType.launcher, _pCarUpgrades.launcherActLev);

			_carController.ChangeSkin (_pCarUpgrades.launcherActLev, "LauncherUpgrades", "ChangeLauncher");
			HideItem (1);

			Progress.statistics.boughtUpgrades += 1;
			GameCenter.Instance.CheckMechanic (Progress.statistics.boughtUpgrades);
			AnalyticsManager.LogEvent (AnalyticsEvent.upgrades.launcher, string.Empty);
			AnalyticsManager.LogEvent (AnalyticsEvent.upgrades_by_levels.UpgradesByLevels (AnalyticsEvent.upgrades.launcher, _pCarUpgrades.launcherActLev), string.Empty);
		} else {
			_garageLogic.ShowGetCoinsAndFuelWindow (true);
		}
	}
	/// <summary>
	/// Follows the same purchase order, for the recharger level; its item index is 3.
	/// </summary>
	public void OnRechargerClick () {
		if (IsEnoughCurrency (_pGame.currency, _shopData.recharger [_pCarUpgrades.rechargerActLev])) {
			snd_onBuyItem.StopAndPlay ();
			snd_onUpgradeCar.StopAndPlay ();

			_pGame.currency -= _shopData.recharger [_pCarUpgrades.rechargerActLev];
			
			if (_gameCallback != null) _gameCallback (_pGame);
			_pCarUpgrades.rechargerActLev += 1;

			SetUpgradePrice (UpgType.recharger, _pCarUpgrades.rechargerActLev);
			SetUpgradeProgress (UpgType.recharger, _pCarUpgrades.rechargerActLev);

			_carController.ChangeSkin (_pCarUpgrades.rechargerActLev, "RechargerUpgrades", "ChangeRecharger");
			HideItem (3);

			Progress.statistics.boughtUpgrades += 1;
			GameCenter.Instance.CheckMechanic (Progress.statistics.boughtUpgrades);
			AnalyticsManager.LogEvent (AnalyticsEvent.upgrades.recharger, string.Empty);
			AnalyticsManager.LogEvent (AnalyticsEvent.upgrades_by_levels.UpgradesByLevels (AnalyticsEvent.upgrades.recharger, _pCarUpgrades.rechargerActLev), string.Empty);
		} else {
			_garageLogic.ShowGetCoinsAndFuelWindow (true);
		}
	}
	/// <summary>
	/// Follows the same purchase order, for the ram level; its item index is 4.
	/// </summary>
	public void OnRamClick () {
		if (IsEnoughCurrency (_pGame.currency, _shopData.ram [_pCarUpgrades.ramActLev])) {
			snd_onBuyItem.StopAndPlay ();
			snd_onUpgradeCar.StopAndPlay ();

			_pGame.currency -= _shopData.ram [_pCarUpgrades.ramActLev];

			if (_gameCallback != null) _gameCallback (_pGame);
			_pCarUpgrades.ramActLev += 1;

			SetUpgradePrice (UpgType.ram, _pCarUpgrades.ramActLev);
			SetUpgradeProgress (UpgType.ram, _pCarUpgrades.ramActLev);

			_carController.ChangeSkin (_pCarUpgrades.ramActLev, "RamUpgrades", "ChangeRam");
			HideItem (4);

			Progress.statistics.boughtUpgrades += 1;
			GameCenter.Instance.CheckMechanic (Progress.statistics.boughtUpgrades);
			AnalyticsManager.LogEvent (AnalyticsEvent.upgrades.ram, string.Empty);
			AnalyticsManager.LogEvent (AnalyticsEvent.upgrades_by_levels.UpgradesByLevels (AnalyticsEvent.upgrades.ram, _pCarUpgrades.ramActLev), string.Empty);
		} else {
			_garageLogic.ShowGetCoinsAndFuelWindow (true);
		}
	}

	/// <summary>
	/// The view passes a 1-based string, so "1" becomes 0 (the gun). All previews are reset first
	/// so that at most one item shows a next-level skin.
	/// </summary>
	public void OnShowUpgrade (string index) {
		var _index = int.Parse (index) - 1;
		ResetPreview ();

		if (_prev != _index) {
			SetPreview (_index);
			_view.ShowItem (_index, _prev);
			_prev = _index;
			// The custom garage camera is used only while the gun item is open.
			if (_index == 0) {
				_garageLogic.SetCustomCamera (true);
			} else {
				_garageLogic.SetCustomCamera (false);
			}
		} else {
			// Clicking the open item again closes it: the preview is reverted and _prev goes back
			// to -1.
			SetPreview (_index, false);
			_view.ShowItem (_index, _prev);
			_prev = -1;
			_garageLogic.SetCustomCamera (false);
		}
	}

	/// <summary>
	/// Uses the same toggle as OnShowUpgrade, but changes no previews or camera.
	/// </summary>
	public void OnShowSuperCarUpgrade (string index) {
		var _index = int.Parse (index) - 1;
		if (_superCarPrev != _index) {
			_view.ShowSuperCarItem (_index, _superCarPrev);
			_superCarPrev = _index;
		} else {
			_view.ShowSuperCarItem (_index, _superCarPrev);
			_superCarPrev = -1;
		}
	}

	public void ResetPreview () {
		// Reverts all five items to their current-level skins.
		for (int i = 0; i < 5; i++) SetPreview (i, false);
	}

	/// <summary>
	/// Does nothing when no player controller is set.
	/// </summary>
	public void SetGunLevel (int level) {
		if (_playerController != null) _playerController.ChangeSkin (level, "GunUpgrades");
	}
	/// <summary>
	/// With show true it displays the next level's skin; with show false it restores the current
	/// one.
	/// </summary>
	private void SetPreview (int index, bool show = true) {
		switch (index) {
			case 0:
				// When hiding the gun preview while the super gun is equipped, the super gun is
				// restored instead of the regular gun skin.
				if (!show && Progress.premium.superGunEquiped) {
					_garageLogic.SetSuperGun (true);
				} else {
					// Clamped so the preview never goes past 5: at gunActLev 5 it shows 5.
					_playerController.ChangeSkin (show ? Mathf.Clamp(_pPlayerUpgrades.gunActLev + 1, 0, 5) : _pPlayerUpgrades.gunActLev, "GunUpgrades");
	    		}
	    		break;
			case 1:
				_carController.ChangeSkin (show ? _pCarUpgrades.launcherActLev + 1 : _pCarUpgrades.launcherActLev, "LauncherUpgrades"); 
	    		break;
			case 2:
				// At armor level 5 both skins are left unchanged, whether showing or hiding.
				if (_pCarUpgrades.armorActLev != 5) {
				    _carController.ChangeSkin (show ? _pCarUpgrades.armorActLev + 1 : _pCarUpgrades.armorActLev, "HullUpgrades");
				    _carController.ChangeSkin (show ? _pCarUpgrades.armorActLev + 1 : _pCarUpgrades.armorActLev, "WheelsUpgrades");
			    } else {
	    			return;
	    		}
				break;
			case 3:
				_carController.ChangeSkin (show ? _pCarUpgrades.rechargerActLev + 1 : _pCarUpgrades.rechargerActLev, "RechargerUpgrades");
	    		break;
			case 4:
				_carController.ChangeSkin (show ? _pCarUpgrades.ramActLev + 1 : _pCarUpgrades.ramActLev, "RamUpgrades");
	    		break;
		}
	}

	/// <summary>
	/// Later skin changes go to the new car. Prices and progress are not refreshed here.
	/// </summary>
	public void ChangeCar (CarController c) {
		_carController = c;
	}

	private void RefreshUpgrades () {
		RefreshAllPrices ();
		RefreshAllProgress ();
	}

	/// <summary>
	/// Clears the open item so that the first click after opening or closing the panel expands the
	/// item.
	/// </summary>
	public void SetUpgradesPanel (bool enable) {
		_prev = -1;
		_view.SetUpgradesPanel (enable);
	}

	public void SetSuperCarUpgrades (bool enable) {
		_superCarPrev = -1;
		_view.SetSuperCarUpgradesPanel (enable);
	}

	/// <summary>
	/// A level of 5 or more shows the max label and reads no array entry. Below that, for example
	/// ram level 4 shows ram[4].
	/// </summary>
	private void SetUpgradePrice (UpgType type, int upgLevel) {
		if (upgLevel >= 5) {
			_view.SetMaxPrice (type);
			return;
		}

		switch (type) {
			case UpgType.gun: _view.SetGunPrice (_shopData.gun [upgLevel]); break;
			case UpgType.armor: _view.SetArmorPrice (_shopData.armor [upgLevel]); break;
			case UpgType.launcher: _view.SetLauncherPrice (_shopData.launcher [upgLevel]); break;
			case UpgType.recharger: _view.SetRechargerPrice (_shopData.recharger [upgLevel]); break;
			case UpgType.ram: _view.SetRamPrice (_shopData.ram [upgLevel]); break;
		}
	}

	/// <summary>
	/// The displayed values are read directly from the progress objects.
	/// </summary>
	private void SetUpgradeProgress (UpgType type, int level) {
		switch (type) {
			case UpgType.gun: _view.SetGunProgress (_pPlayerUpgrades.gunActLev); break;
			case UpgType.armor: _view.SetArmorProgress (_pCarUpgrades.armorActLev); break;
			case UpgType.launcher: _view.SetLauncherProgress (_pCarUpgrades.launcherActLev); break;
			case UpgType.recharger: _view.SetRechargerProgress (_pCarUpgrades.rechargerActLev); break;
			case UpgType.ram: _view.SetRamProgress (_pCarUpgrades.ramActLev); break;
		}
	}

	/// <summary>
	/// Pushes the price for the current level of all five upgrades.
	/// </summary>
	public void RefreshAllPrices () {
		SetUpgradePrice(UpgType.gun, _pPlayerUpgrades.gunActLev);
		SetUpgradePrice(UpgType.armor, _pCarUpgrades.armorActLev);
		SetUpgradePrice(UpgType.launcher, _pCarUpgrades.launcherActLev);
		SetUpgradePrice(UpgType.recharger, _pCarUpgrades.rechargerActLev);
		SetUpgradePrice(UpgType.ram, _pCarUpgrades.ramActLev);
	}

	/// <summary>
	/// Pushes the progress of all five upgrades, from the same progress objects used for prices.
	/// </summary>
	public void RefreshAllProgress () {
		SetUpgradeProgress(UpgType.gun, _pPlayerUpgrades.gunActLev);
		SetUpgradeProgress(UpgType.armor, _pCarUpgrades.armorActLev);
		SetUpgradeProgress(UpgType.launcher, _pCarUpgrades.launcherActLev);
		SetUpgradeProgress(UpgType.recharger, _pCarUpgrades.rechargerActLev);
		SetUpgradeProgress(UpgType.ram, _pCarUpgrades.ramActLev);
	}

	/// <summary>
	/// Forwards to the view.
	/// </summary>
	public bool IsAnimPlaying
	{
		get { return _view.IsAnimPlaying(); }
	}

	/// <summary>
	/// An exact match is enough: currency 100 and price 100 gives 0, which passes.
	/// </summary>
	private bool IsEnoughCurrency (int currency, int price) {
		return currency - price >= 0;
	}

	/// <summary>
	/// Resets _prev before the view hides the given item index.
	/// </summary>
	private void HideItem (int current) {
		_prev = -1;	
		_view.HideItem (current);
	}
}
