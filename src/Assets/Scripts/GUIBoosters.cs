using System;
using UnityEngine;
using UnityEngine.UI;

public class GUIBoosters : MonoBehaviour
{
    [SerializeField]
    Button _repairBtn;
    [SerializeField]
    Button _berserkBtn;
    [SerializeField]
    Button _reviveBtn;
    [SerializeField]
    Text _repairText;
    [SerializeField]
    Text _berserkText;
    [SerializeField]
    Text _reviveText;

    public void Init(int repair, int berserk, int revive, Action repairAction, Action berserkAction, Action reviveAction)
    {
        SetCount(_repairBtn, _repairText, repair);
        SetCount(_berserkBtn, _berserkText, berserk);
        SetCount(_reviveBtn, _reviveText, revive);

        _repairBtn.onClick.AddListener(() =>
        {
            if (Progress.game.boostRepair <= 0) return;
            Progress.game.boostRepair--;
            SetCount(_repairBtn, _repairText, Progress.game.boostRepair);
            repairAction();
        });
        _berserkBtn.onClick.AddListener(() =>
        {
            if (Progress.game.boostBerserk <= 0) return;
            Progress.game.boostBerserk--;
            SetCount(_berserkBtn, _berserkText, Progress.game.boostBerserk);
            berserkAction();
        });
        _reviveBtn.onClick.AddListener(() =>
        {
            if (Progress.game.boostRevive <= 0) return;
            Progress.game.boostRevive--;
            SetCount(_reviveBtn, _reviveText, Progress.game.boostRevive);
            reviveAction();
        });
    }

    void SetCount(Button btn, Text text, int count)
    {
        text.text = count.ToString();
        btn.interactable = count > 0;
    }
}
