using UnityEngine;

public interface IGUIView
{
    void Init(IGUIController controller);
    void SetHealthBar(bool car);
    void SetHealthBar(float value, bool car);
    void SetRefreshBar(float value);
    void SetBerserkerBar(float value);
    void SetTripleRocketsBar(float value);
    void SetCurrencyText(string text);
    void SetPlayerProgress(float value);
    void SetBestThumb(float bestDistance, float finishPosition);
    void SetEndlessProgress(int currentScore, int bestScore);
    void SetCandy(Vector2 pos);
    void SetBerserk(Vector2 pos);
    void SetRefresh(Vector2 pos);
    void SetRockets(Vector2 pos);
    void SetBoosterPanel(bool show);
    void SetRevivePanel(bool show, int price);
    void SetPausePanel(bool show);
    void SetMusicBtn(bool toggle);
    void SetSoundBtn(bool toggle);
    void SetPauseBtnDisable();
    void SetResultPayment(int enemy, int distance, int collected, int days, float timeToShow);
    void SetResultPanel(bool show, float timeToShow);
    void SetResultDistanceSlider(float distance, float finishPosition);
    void SetFriendsThumb(float finishPosition);
    void SetPlayerThumb(float previousDistance, float bestDistance, float finishPosition);
    void SetEndlessResult(int bestDistance);
    void ShowDialogWindow(DialogWindowModel.DialogType type);
    void ShowGetCoinsAndFuelWindow(bool isShowCurrency);
}
