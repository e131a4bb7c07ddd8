using UnityEngine;

public interface IGarageView
{
    void Init(IGarageController controller);
    void SetCurrencyText(int currency);
    void SetFuelText(int fuel);
    void SetButtonPointer(int current);
    void SetCustomCamera(bool enable);
    bool IsCameraMoving();
    bool IsCustCamera();
    void ShowConnectionWindow(bool isConnected);
    void UpdateMail();
    void SetCar(int id, GameObject referenceGO);
    void ShowCar(int current);
    GameObject GetCurrentCar(int current);
}
