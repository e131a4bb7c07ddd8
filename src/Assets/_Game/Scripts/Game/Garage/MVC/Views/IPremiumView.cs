public interface IPremiumView {
    void Init(IPremiumController controller);
    void SetPremiumPanel(bool enable);
    void ShowPremiumItem(int index, int disable = -1);
    bool IsAnimPlaying();
    void SetLoadingGOActive(bool b);
    void SetPremiumItems(bool[] bought, int activeItem);
    void SetBtnEquip(int current);
    void SetBtnUnequip(int current);
    void HideItem(int current);
}
