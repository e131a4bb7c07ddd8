/*
 * Plays the ending comic: fades in five panels, then shows a garage button. Its click records the
 * final comics as seen, has the race logic show the end-game screen and hides this comic. The
 * third and fourth panels fade in together, because the third fade is started without waiting for
 * it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FinalComics : MonoBehaviour
{
    [SerializeField]
    List<Image> _images = new List<Image> ();
    [SerializeField]
    float _speed = 0.02f;

    [SerializeField]
    Button _garageBtn;

    [SerializeField]
    GameObject thisComics;

    IEnumerator Start ()
    {
        // WaitForSeconds counts scaled time, so the time scale is reset to 1 for the wait below to
        // end.
        Time.timeScale = 1f;

        Audio.PlayAction (Audio.Action.OnStartComixMusic);

        yield return new WaitForSeconds (0.5f);

        yield return StartCoroutine (ShowImage (_images [0]));

        yield return StartCoroutine (ShowImage (_images [1]));
        StartCoroutine (ShowImage (_images [2]));

        yield return StartCoroutine (ShowImage (_images [3]));
        yield return StartCoroutine (ShowImage (_images [4]));
        SetGarageBtn();
    }

    IEnumerator ShowImage(Image image)
    {
        while (image.color.a < 1f)
        {
            image.color = new Color (1f, 1f, 1f, image.color.a + _speed);
            yield return null;
        }

        yield break;
    }

    private void SetGarageBtn()
    {
        _garageBtn.onClick.AddListener(() =>
            {
                Audio.PlayAction(Audio.Action.OnClick);

                Progress.game.isFinalComicsShowed = true;

                RaceLogic.instance.ShowEndGame();

                thisComics.SetActive(false);
            });
        _garageBtn.gameObject.SetActive(true);
    }
}
