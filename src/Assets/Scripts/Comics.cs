/*
 * Fades in comic panels one at a time, each finishing before the next begins, then shows a play
 * button. Its click handler records the comics as seen and loads the garage, unless the tutorial
 * takes the click.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Comics : MonoBehaviour
{
	[SerializeField]
	List<Image> _images = new List<Image> ();
	[SerializeField]
	float _speed = 0.02f;

	[SerializeField]
	Button _playBtn;

	IEnumerator Start ()
    {
		Audio.PlayAction (Audio.Action.OnStartComixMusic);

		yield return new WaitForSeconds (0.5f);

		foreach (var image in _images)
        {
			yield return StartCoroutine (ShowImage (image));
		}

        SetPlayBtn();
	}

    IEnumerator ShowImage(Image image)
    {
	    // Raises alpha by _speed each frame until opaque: from 0 at 0.02 that takes about 50
	    // frames.
	    while (image.color.a < 1f)
        {
		    image.color = new Color (1f, 1f, 1f, image.color.a + _speed);
		    yield return null;
	    }

	    yield break;
    }

    private void SetPlayBtn()
    {
        _playBtn.onClick.AddListener(() =>
                                     {
                                         Audio.PlayAction(Audio.Action.OnClick);

                                         Progress.game.isComicsShowed = true;

                                         if (TutorialLogic.OnMenuPlayClick()) return;

                                         Game.LoadLevel(Game.Scene.Garage);
                                     });
        _playBtn.gameObject.SetActive(true);
    }
}
