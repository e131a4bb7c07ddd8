public interface IGetCoinsAndFuelView
{
    void Init(IGetCoinsAndFuelController controller);
    void SetMainPanel(bool enable);
    void SetCurrencyContent(bool enable);
    void SetFuelContent(bool enable);
    void SetCurrencyText(int currency);
    void SetFuelText(int fuel);
    void SetCurrencyPricesAndValues();
    void SetFuelPricesAndValues();
    void SetNoVideoPanel(bool enable);
    void SetInfinityFuelIcon();
}
