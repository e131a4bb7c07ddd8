/*
 * Shows the player's bought outfit in the shop. It gets the Car2DAnimatorSkiner on this object,
 * adding one if missing, initializes it on Start, and sets each clothing skin stage from the saved
 * upgrade levels.
 */
using UnityEngine;

public class PlayerShopSkiner : MonoBehaviour
{
    [HideInInspector]
    private Car2DAnimatorSkiner _skinerModule;
    private Car2DAnimatorSkiner SkinerModule
    {
        get {
            if (_skinerModule == null)
            {
                _skinerModule = gameObject.GetComponent<Car2DAnimatorSkiner>();
                if(_skinerModule == null)
                    _skinerModule = gameObject.AddComponent<Car2DAnimatorSkiner>();
            }
            return _skinerModule;
        }
    }

    public void Start()
    {
        SkinerModule.Init();
        UpdatePlayerSettings();
    }


    public void UpdatePlayerSettings()
    {
        Progress.PlayerUpgrades pl = Progress.Player;
        SerializableClasses.PlayerData player = Config.Load<SerializableClasses.PlayerData>("PlayerSettings");

        
        // Clothing stages are offset by one, so level 0 still shows stage 1, the default outfit.
        SkinerModule.ChangeProgres(pl.hatActLev + 1, "HatUpgrades");
        SkinerModule.ChangeProgres(pl.jacketActLev + 1, "BodyUpgrades");
        SkinerModule.ChangeProgres(pl.strapActLev + 1, "BeltUpgrades");
        SkinerModule.ChangeProgres(pl.pantsActLev + 1, "PantsUpgrades");

        SkinerModule.ChangeProgres(pl.shoesActLev + 1, "ShoesUpgrades");

        

        // The gun has no offset and is set only once bought, so level 2 shows gun stage 2 and
        // level 0 leaves the gun skin unchanged.
        if (pl.gunActLev != 0)
        {
            SkinerModule.ChangeProgres(pl.gunActLev , "GunUpgrades");
        }
    }

    public void ChangeSkin(int progres, string name)
    {
        SkinerModule.ChangeProgres(progres, name);
    }
}
