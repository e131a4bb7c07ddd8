/*
 * Runs a boss made of stages that stays at a fixed horizontal offset from its target. On enable it
 * takes its stage from saved progress (unless isTest is set), resets health, turns the level loop
 * pattern on and blocks revive. SetSkin then freezes the skin clip on that stage, shows only that
 * stage's child enemy and hooks Leave to that enemy's death. Leave advances the saved boss level,
 * drifts the boss upward and disables it. Damage to the boss itself only counts from stage 3, and
 * Death ends the game. Both exits turn the loop pattern off and allow revive again.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BossController : EnemyController {

	public GameObject Shield;

	public delegate void OnDeathDelegate();
	/// <summary>
	/// Declared with new, so it hides the inherited event; only Death below raises it, Leave does
	/// not.
	/// </summary>
	public new event OnDeathDelegate OnDeath;

	public bool isTest = false;
	public int Step;

	public Animation Anim;
	Animation _skinChanging;
	Animation SkinChanging 
	{
		get {
			if (_skinChanging == null) 
			{
				_skinChanging = gameObject.GetComponent<Animation>();
			}
			return _skinChanging;
		}
	}

	bool isLeaving = false;
	public List<EnemyController> Steps = new List<EnemyController>();

	public new void OnEnable()
	{
		if (!isTest) 
		{
			Step = Progress.game.bossLevel;
		}

		Health = maxHealth;
		isLeaving = false;
        LevelGenerator.SetLoopPattern(true);
		StartCoroutine(SetSkin(Step));
		RaceLogic.instance.isMainBoss = true;
        OffRevive();
	}

	public new void OnDisable()
	{
		// Keeps Steps[Step] in range before unhooking; for example, Step 3 needs at least four
		// entries.
		if (Steps.Count >= Step+1) 
		{
			Steps[Step].OnDeath -= Leave;
		}
	}

	IEnumerator SetSkin(int num)
	{
		if (SkinChanging != null) {
			
			SkinChanging.GetComponent<Animation> () ["mainBossSkiner"].speed = 1;
			// The clip time is set to the stage number, so stage 2 shows the frame at 2 seconds;
			// setting speed to 0 after Play holds that frame.
			SkinChanging.GetComponent<Animation> () ["mainBossSkiner"].time = num;
			SkinChanging.Play ("mainBossSkiner");
			SkinChanging.GetComponent<Animation> () ["mainBossSkiner"].speed = 0;

			for (int i=0;i< Steps.Count;i++) {
				if (Steps [i] == null) continue;
				if (i == num) {
					if (Steps [i] != null) {
						Steps [i].gameObject.SetActive (true);
						Steps [i].OnDeath += Leave;
					}
				} else {
					Steps [i].gameObject.SetActive (false);
				}


                foreach (var g in Steps[i].GetComponentsInChildren<EnemyGun>()) 
                {
                    g.enabled = false;
                }
			}

			// Guns of every stage stay disabled for 5 seconds after the stage appears, then are
			// switched back on.
			yield return new WaitForSeconds (5);

			for (int i=0;i< Steps.Count;i++) {
				if (Steps [i] == null) continue;
				foreach (var g in Steps[i].GetComponentsInChildren<EnemyGun>()) 
                {
                    g.enabled = true;
                }
			}

			Anim.Play ("MainBosIdle_" + Step);

			
		}
	}	

	void Update()
	{
		Move();
	}

	public void Move()
	{
		if (Body == null || isLeaving || Target == null)
			return;

		transform.position = new Vector3(Target.transform.position.x + 65, transform.position.y);	
	}

	public void Leave()
    {
		Steps[Step].gameObject.SetActive(false);
        LevelGenerator.SetLoopPattern(false);
		// Clamped to 0..3, so once the level reaches 3 further defeats leave it at 3.
		Progress.game.bossLevel = Mathf.Clamp(Progress.game.bossLevel+1, 0, 3);
		StartCoroutine(Disable(2)); 
		isLeaving = true;
		RaceLogic.instance.isMainBoss = false;
		Audio.PlayAction (Audio.Action.OnBobKillBoss);
        OnRevive();
	}

	public IEnumerator Disable(float time)
	{
		while (time > 0) {
			time -= Time.deltaTime;
			transform.position = Vector3.Lerp(
				transform.position,
				transform.position + new Vector3(0, 25),
				Time.deltaTime
			);
			yield return null;
		}
			
		gameObject.SetActive (false);
	}

	public void AddDamage(DamageInfo info)
	{
		// At stages 0 to 2 this returns at once, so hits go only to the stage enemy; the boss's
		// own Health drops only at stage 3 while the shield is down.
		if (Step < 3)
			return;
		
		if (Shield.activeSelf)
			return;
		
		Health -= info.dmg;

		if (HealthBar != null) {
			HealthBar.Value = Health / maxHealth;
		}

		// Death runs once Health reaches zero or below.
		if (Health <= 0) {
			Death();
		}
	}

    public void OffRevive()
    {
        RaceLogic.instance.canRevive = false;
        RaceLogic.instance.CheckRevive();
    }

    public void OnRevive()
    {
        RaceLogic.instance.canRevive = true;
        RaceLogic.instance.CheckRevive();
    }

	public void Death()
	{
		Pool.Animate (Pool.Name (Pool.Objects.Flaffy), transform.position);
		RaceLogic.Collect(CollectibleItem.Type.EnemyCoins, Price);
		Audio.PlayAction (DestroySound);

		Progress.game.bossLevel = Mathf.Clamp(Progress.game.bossLevel+1, 0, 3);

		Audio.PlayAction (Audio.Action.OnBobKillBoss);

        LevelGenerator.SetLoopPattern(false);

        if (OnDeath != null)
        {
			OnDeath ();
		}
        RaceLogic.instance.isMainBoss = false;
        RaceLogic.instance.EndGame();
        OnRevive();
		gameObject.SetActive (false);
	}
}
