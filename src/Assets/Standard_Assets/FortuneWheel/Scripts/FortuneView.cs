/*
 * Drives the fortune wheel screen around a Fortune component on the same object. A spin press
 * either opens the free-candy panel when no candy is left or, via FakeSpinning, plays the
 * candy-eating and start animations before calling DoSpin. Fortune's OnSpinStarted and OnSpinEnded
 * events take a candy off Progress and pick the prize animation. The events are subscribed in
 * OnEnable and removed in OnDisable. Each of the four prize paths ends in UpdateValues, which
 * copies Progress counts to the labels and re-enables the button. Show stores a callback that
 * OnDisable runs.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class FortuneView : MonoBehaviour
{
	public Button btnSpin;
	public Button btnClick;
	public Text txtCoins;
	public Text txtBerserk;
	public Text txtRevive;
	public Text txtRepair;
	public Text txtCandies;
	public Animation animEatCandy;
	public Animation animSpinStart;
	public Animation animEyesRotate;
	public Animation animEyesClip;
	public Animation animSmile;
	public Animation animWinShowSector;
	public Animation animWinCoins;
	public Animation animWinBerserk;
	public Animation animWinRepair;
	public Animation animWinRevive;
	public Animation animLasVegas;

    Fortune fortune;
    FreeCandyModel _freeCandyModel;

	/// <summary>
	/// Starts as an empty action so OnDisable can call it even if Show was never used.
	/// </summary>
	Action callbackClose = () => { };

	void Start()
	{
	}

    void OnEnable()
	{    
		fortune = gameObject.GetComponent<Fortune>();
		fortune.OnSpinStarted += SpinStart;
		fortune.OnSpinEnded += SpinEnd;

		if (btnSpin != null)
		{
			// Listeners are cleared first so repeated enabling does not stack handlers.
			btnSpin.onClick.RemoveAllListeners();
			btnSpin.onClick.AddListener(FakeSpin);		
		}
		if (btnClick != null)
		{
			btnClick.onClick.RemoveAllListeners();
			btnClick.onClick.AddListener(PlayClick);		
		}
		if (animEyesClip != null)
		{
			animEyesClip.Play();		
		}
		if (animSmile != null)
		{
			animSmile.Play();		
		}
		UpdateValues();
	}

	private float clickDt = 0f;
	void PlayClick ()
	{
		// Plays the click sound at most once per second of real time, which the time scale does
		// not affect.
		if (Time.realtimeSinceStartup > clickDt + 1f)
		{
			clickDt = Time.realtimeSinceStartup;
			Audio.PlayAction (Audio.Action.OnFlaffyClick);
		}
	}

    private void OnCandyBtnClick ()
    {
        if (Progress.game.candy > 0)
        {            
            return;
        }

        // The model is built on first use from the FreeCandyView found in the scene. UpdateValues
        // is its callback, so a rewarded candy refreshes the labels and the button.
        if (_freeCandyModel == null)
        {
            var obj = FindObjectOfType<FreeCandyView>().gameObject;
            var view = (IFreeCandyView)obj.GetComponent(typeof(IFreeCandyView));
            _freeCandyModel = new FreeCandyModel(view, UpdateValues);
            _freeCandyModel.SetFreeCandyPanel(true);
        }
        else
        {
            _freeCandyModel.SetFreeCandyPanel(true);
        }
    }

	void OnDisable()
	{
		if (fortune != null)
		{
			fortune.OnSpinStarted -= SpinStart;
			fortune.OnSpinEnded -= SpinEnd;
		}
		callbackClose();
	}

	public void Show(Action callbackClose)
	{
		this.callbackClose = callbackClose;
		gameObject.SetActive(true);
	}

	public void FakeSpin()
	{
        // An idle wheel with no candy opens the free-candy panel instead of spinning.
        if (!fortune.isSpinning && !fortune.isDraging && (Progress.game.candy == 0))
        {
            OnCandyBtnClick();

            return;
        }

		if (fortune.isSpinning || fortune.isDraging || !fortune.canSpin) return;
		// Greys out and disables the button for the whole animation so it cannot be pressed twice.
		fortune.canSpin = false;
		btnSpin.GetComponent<Image>().color = Color.gray;
		btnSpin.GetComponentInChildren<Animation>().enabled = false;
		btnSpin.transform.localScale = new Vector3(1,1,1);
		btnSpin.enabled = false;
		StartCoroutine(FakeSpinning());
	}

	IEnumerator FakeSpinning()
    {
		Audio.PlayAction(Audio.Action.OnPressSpin);
		// Only the label drops here, parsed from its current text; Progress.candy is decremented
		// in SpinStart when Fortune reports the spin.
		txtCandies.text = (int.Parse(txtCandies.text) - 1).ToString();

		if(animEatCandy != null)
        {
			animEatCandy.Play();
			bool snd_played = false;
			while (animEatCandy.isPlaying)
			{
				yield return null;
				// Plays the eating sound once, on the first frame the clip passes one second.
				if (animEatCandy[animEatCandy.clip.name].time > 1f && !snd_played)
				{
					Audio.PlayAction(Audio.Action.OnFlaffyEatCandy);
					snd_played = true;
				}
			}
		}

		if(animSpinStart != null)
        {
			// Only the first half of the start clip is awaited, counted in unscaled time; the rest
			// keeps playing while the wheel turns, until SpinEnd stops and rewinds it.
			float spin_animLength = animSpinStart.clip.length/2;
			animSpinStart.Play();
			while (spin_animLength > 0)
            {
				spin_animLength -= Time.unscaledDeltaTime;
				yield return null;
			}
		}

		// canSpin is restored just before DoSpin and cleared again in SpinStart.
		fortune.canSpin = true;
		fortune.DoSpin();
		animLasVegas.Play("Lamp_rotation");
	}

	void SpinStart()
    {
		fortune.canSpin = false;
		Progress.game.candy--;

		if(txtCandies) txtCandies.text = Progress.game.candy.ToString();

        btnSpin.GetComponent<Image>().color = Color.gray;
		btnSpin.GetComponentInChildren<Animation>().enabled = false;
		btnSpin.transform.localScale = new Vector3(1,1,1);
		btnSpin.enabled = false;

		if(animEyesRotate != null)
        {
			animEyesRotate.Play();
		}
	}

	void SpinEnd(int sectorNum)
    {
		if (animEyesRotate != null)
        {
			animEyesRotate.Stop();
			animEyesRotate.Rewind();
		}

		if(animSpinStart != null)
        {
			animSpinStart.Stop();
			animSpinStart.Rewind();
		}

		if(animWinShowSector != null)
        {
			animWinShowSector.Play();
		}

		animLasVegas.Play("Lamp_whill");

		// sectorNum indexes fortune.sectors. Coin wins count up the label, and the other three
		// prize types wait for their animations. A type not listed starts neither, so UpdateValues
		// is not reached and the button stays disabled.
		switch (fortune.sectors[sectorNum].sectorType)
        {
			case FortuneSector.SectorType.Coins:
				if(animWinCoins) animWinCoins.Play();
				StartCoroutine(CountWin());
				break;

			case FortuneSector.SectorType.Berserk:
				if(animWinBerserk) animWinBerserk.Play();
				StartCoroutine(WaitEndAnimation());
				break;

			case FortuneSector.SectorType.Repair:
				if(animWinRepair) animWinRepair.Play();
				StartCoroutine(WaitEndAnimation());
				break;

			case FortuneSector.SectorType.Revive:
				if(animWinRevive) animWinRevive.Play();
				StartCoroutine(WaitEndAnimation());
				break;
		}
	}

	public void UpdateValues()
    {
		if (txtCoins) txtCoins.text = Progress.game.currency.ToString();
		if (txtBerserk) txtBerserk.text = Progress.game.boostBerserk.ToString();
		if (txtRepair) txtRepair.text = Progress.game.boostRepair.ToString();	
		if (txtRevive) txtRevive.text = Progress.game.boostRevive.ToString();
		if (txtCandies) txtCandies.text = Progress.game.candy.ToString();

		// The button is re-enabled even at zero candy, because FakeSpin then opens the free-candy
		// panel rather than spinning.
		fortune.canSpin = Progress.game.candy > 0;

		btnSpin.GetComponent<Image>().color = Color.white;
		btnSpin.GetComponentInChildren<Animation>().enabled = true;
		btnSpin.GetComponentInChildren<Animation>().Play();
		btnSpin.enabled = true;
	}

	IEnumerator WaitEndAnimation()
    {
		Audio.PlayAction(Audio.Action.OnFlaffyResult);
		if(animWinShowSector)
        {
			// Waits on each assigned prize animation in turn; those not playing pass at once.
			while(animWinShowSector.isPlaying)
				yield return null;
		}
		if(animWinCoins)
        {
			while(animWinCoins.isPlaying)
				yield return null;
		}
		if(animWinBerserk)
        {
			while(animWinBerserk.isPlaying)
				yield return null;
		}
		if(animWinRepair)
        {
			while(animWinRepair.isPlaying)
				yield return null;
		}
		if(animWinRevive)
        {
			while(animWinRevive.isPlaying)
				yield return null;
		}
		UpdateValues();
	}

	void Update()
    {
        // Keeps the start and win-sector animation objects apart: each is hidden while the other
        // plays.
        if (animSpinStart && animWinShowSector)
        {
            animWinShowSector.gameObject.SetActive(!animSpinStart.isPlaying);
            animSpinStart.gameObject.SetActive(!animWinShowSector.isPlaying);
        }
    }

    IEnumerator CountWin ()
    {
        while (animWinCoins.isPlaying) yield return null;

        Audio.PlayAction (Audio.Action.OnFortuneCoins);
        Audio.PlayAction (Audio.Action.OnFortuneScore);

        int current = int.Parse (txtCoins.text);        
        int need = Progress.game.currency;
        // Counts up in about 20 steps of at least 1. For example, from 100 to 305 the step is 10,
        // and the loop reaches 310 after 21 steps; the final assignment then sets 305.
        int step = (need - current) / 20;
        if (step < 1) step = 1;

        while (current < need)
        {
            current += step;
            txtCoins.text = current.ToString();
            yield return null;

            float fps = 1 / Time.unscaledDeltaTime;

            // Between 30 and 40 fps, and above 40, each step waits one extra frame; at exactly 40,
            // or at 30 and below, it waits one frame.
            if (fps > 30 && fps < 40)
            {
                yield return null;

            }
            else if (fps > 40)
            {
                yield return null;
            }
        }

        txtCoins.text = Progress.game.currency.ToString ();
		UpdateValues();
    }
}
