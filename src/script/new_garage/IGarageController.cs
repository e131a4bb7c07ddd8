public interface IGarageController
{
    void OnUpgradesClick();
    void OnCustomizationClick();
    void OnPremiumClick();
    void OnAddCurrencyClick();
    void OnAddFuelClick();
    void OnGoClick();
    void OnBackClick();
    void OnAchClick();
    void OnScoreClick();
    void OnMailClick();
}
