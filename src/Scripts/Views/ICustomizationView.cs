public interface ICustomizationView
{
    void Init(ICustomizationController controller);
    void SetMainCustomPanel(bool enable);
    void SetCustomItemsPanel(CustomizationModel.CustomType type, bool[] bouthItems, int activeLevel, bool playAnim = true);
    void SetPrices(CustomizationModel.CustomType type, bool[] bouthItems, int[] prices);
    void HideAllItems(bool playAnim = true);
    void SetUnequipItem(CustomizationModel.CustomType type, int current, bool unequip);
    void SetBobSkin(CustomizationModel.CustomType type, int level);
    void ShowHatItem(int index, int disable = -1);
    void ShowJacketItem(int index, int disable = -1);
    void ShowStrapItem(int index, int disable = -1);
    void ShowPantsItem(int index, int disable = -1);
    void ShowShoesItem(int index, int disable = -1);
    void HideItem(CustomizationModel.CustomType type, int current);
    bool IsAnimPlaying();
}
