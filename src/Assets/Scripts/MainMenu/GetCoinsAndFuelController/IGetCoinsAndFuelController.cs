public interface IGetCoinsAndFuelController
{
    void OnCurrenncyClick();
    void OnFuelClick();
    void OnCloseClick();
    void OnGetCurrencyClick(string index);
    void OnGetFuelClick(string index);
    void OnCloseVideoBtnClick();
}
