public interface IPremiumController {
    void OnShowItemClick(string index);
    void OnPremiumClick(string index);
    void OnSuperGunClick();
}
