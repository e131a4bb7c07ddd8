public interface IUpgradesView
{
    void Init(IUpgradesController controller);
    void SetUpgradesPanel(bool enable);
    void SetSuperCarUpgradesPanel(bool enable);
    void SetGunPrice(int price);
    void SetArmorPrice(int price);
    void SetLauncherPrice(int price);
    void SetRechargerPrice(int price);
    void SetRamPrice(int price);
    void SetMaxPrice(UpgradesModel.UpgType type);
    void SetGunProgress(int level);
    void SetArmorProgress(int level);
    void SetLauncherProgress(int level);
    void SetRechargerProgress(int level);
    void SetRamProgress(int level);
    void ShowItem(int index, int disable = -1);
    void HideItem(int current);
    void ShowSuperCarItem(int index, int disable = -1);
    bool IsAnimPlaying();
}
