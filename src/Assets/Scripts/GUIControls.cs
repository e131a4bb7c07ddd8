using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GUIControls : MonoBehaviour
{
    [SerializeField]
    Button _fireBtn;
    [SerializeField]
    Button _jumpBtn;

    Action _offFire;

    public void InitControlls(Action onFire, Action offFire, Action onJump)
    {
        _offFire = offFire;

        _fireBtn.onClick.AddListener(() =>
        {
            onFire();
            TutorialLogic.OnFire();
            StartCoroutine(ReleaseFire());
        });
        _jumpBtn.onClick.AddListener(() =>
        {
            onJump();
            TutorialLogic.OnJump();
        });
    }

    IEnumerator ReleaseFire()
    {
        yield return null;
        _offFire();
    }
}
