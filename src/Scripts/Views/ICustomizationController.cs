public interface ICustomizationController
{
    void OnHatsClick();
    void OnJacketsClick();
    void OnStrapsClick();
    void OnPantsClick();
    void OnShoesClick();
    void OnHatItemClick(string index);
    void OnJacketItemClick(string index);
    void OnStrapItemClick(string index);
    void OnPantsItemClick(string index);
    void OnShoesItemClick(string index);
    void OnShowHatsClick(string index);
    void OnShowJacketClick(string index);
    void OnShowStrapsClick(string index);
    void OnShowPantsClick(string index);
    void OnShowShoesClick(string index);
}
