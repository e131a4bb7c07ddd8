/*
 * Builds a level step by step in a coroutine while a preloader counts up a LOADING percentage,
 * then hides the preloader and logs a trip or race start. When useSettings is true, the static
 * flags can switch off single steps for one load; afterwards they are reset to their defaults,
 * except useCar and useGUI.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class Entrance : MonoBehaviour {
	/// <summary>
	/// Kept static so a value set through SetLevelType before the scene loads is used by Start.
	/// </summary>
	static Game.Scene levelType = Game.Scene.Trip;
	public GameObject preloader;
	public LevelGenerator generator;
	public bool endlessLevel;
	public static bool useGround = true;
	public static bool useDecor = true;
	public static bool useCollectible = true;
	public static bool useObjects = true;
	public static bool useTriggers = true;
	public static bool useEnemies = true;
	public static bool usePrefabs = true;
	public static bool useCar = true;
	public static bool useGUI = true;
	public static bool useParallax = true;
	public static bool useShadows = true;
	public static bool useScraps = true;
	public static bool usePool = true;
	public static bool useRocketsPool = true;
	public static bool useSettings = false;
	public static void SetLevelType(Game.Scene t)
	{
		levelType = t;
	}

	private static bool levelLoaded = false;
	IEnumerator Start ()
	{		
		// The banner appears only for players with no purchase and is hidden once loading ends.
		if (!Progress.game.atLeastOnePurchase)
			Lorvizo.Ads.AdsManager.AdMobBannerShow(TextAnchor.UpperCenter);
		if (useSettings)
		{
			yield return StartCoroutine (RunPercentTo (5));
			float finishPosition = 0f;
			generator.Init(useGround, useDecor, useCollectible, useObjects, useTriggers, useEnemies, usePrefabs);
			yield return StartCoroutine (RunPercentTo (15));
			// The returned finish position is passed to RaceLogic.Init later.
			finishPosition = generator.BuildLevel(levelType);
			yield return StartCoroutine (RunPercentTo (40));
			if (useShadows)
				ShadowPool.Init (100);
			yield return StartCoroutine (RunPercentTo (50));
			if (useScraps)
				PoolScrapsDynamic.Init (50);
			yield return StartCoroutine (RunPercentTo (60));
			if (usePool)
				Pool.Init ();
			yield return StartCoroutine (RunPercentTo (70));
			if (useParallax)
				ParallaxSystem.Create (Camera.main.transform);
			yield return StartCoroutine (RunPercentTo (80));
			if (useRocketsPool)
				RocketsPool.instance.Init ();
			yield return StartCoroutine (RunPercentTo (90));
			RaceLogic.Init(finishPosition, useCar, useGUI);
			// Enemies come after Pool and RocketsPool are set up; EnemyController's health bar
			// waits for Pool, and EnemyGun.Init registers with RocketsPool.
			generator.InitEnemies ();
			yield return StartCoroutine (RunPercentTo (100));
			preloader.SetActive (false);
			Lorvizo.Analytics.AnalyticsManager.LogEvent(levelType == Game.Scene.Trip ? Lorvizo.Analytics.AnalyticsEvent.start_game.trip : Lorvizo.Analytics.AnalyticsEvent.start_game.race);
		}
		else
		{
			// Without useSettings, every step runs regardless of the flags.
			yield return StartCoroutine (RunPercentTo (5));
			float finishPosition = 0f;
			generator.Init(true, true, true, true, true, true, true);
			yield return StartCoroutine (RunPercentTo (15));
			finishPosition = generator.BuildLevel(levelType);
			yield return StartCoroutine (RunPercentTo (40));
			ShadowPool.Init (100);
			yield return StartCoroutine (RunPercentTo (50));
			PoolScrapsDynamic.Init (50);
			yield return StartCoroutine (RunPercentTo (60));
			Pool.Init ();
			yield return StartCoroutine (RunPercentTo (70));
			ParallaxSystem.Create (Camera.main.transform);
			yield return StartCoroutine (RunPercentTo (80));
			RocketsPool.instance.Init ();
			yield return StartCoroutine (RunPercentTo (90));
			RaceLogic.Init(finishPosition, true, true);
			generator.InitEnemies ();
			yield return StartCoroutine (RunPercentTo (100));
			preloader.SetActive (false);
			Lorvizo.Analytics.AnalyticsManager.LogEvent(levelType == Game.Scene.Trip ? Lorvizo.Analytics.AnalyticsEvent.start_game.trip : Lorvizo.Analytics.AnalyticsEvent.start_game.race);
		}

		// useCar and useGUI are left as they are.
		useSettings = false;
		useGround = useDecor = useCollectible = useObjects = useTriggers = useEnemies = usePrefabs = true;
		useParallax = useShadows = useScraps = usePool = useRocketsPool = true;
		Lorvizo.Ads.AdsManager.AdMobBannerHide();
	}
	Text preloaderText;
	int percent;
	/// <summary>
	/// Advances the shown percentage by one per frame up to k, so each call takes at least k minus
	/// the current percent frames; at 100 it waits 10 more frames, with k running from 100 to 110,
	/// before returning.
	/// </summary>
	IEnumerator RunPercentTo(int k)
	{
		if(preloaderText == null)
			preloaderText = preloader.transform.FindChild("Text").GetComponent<Text>();
		while(percent < k)
		{
			percent ++;
			preloaderText.text = string.Format("LOADING {0}%", percent);
			yield return null;
		}
		if(percent == 100)
			while(k < 110)
		{
			k ++;
			yield return null;
		}
	}
}
