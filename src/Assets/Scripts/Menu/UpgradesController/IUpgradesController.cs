public interface IUpgradesController
{
    void OnGunClick();
    void OnArmorClick();
    void OnLauncherClick();
    void OnRechargerClick();
    void OnRamClick();
    void OnShowUpgrade(string index);
    void OnShowSuperCarUpgrade(string index);
}
