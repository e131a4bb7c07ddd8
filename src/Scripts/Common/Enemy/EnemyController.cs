/*
 * Runs one enemy: per-frame movement, health with a pooled health bar, contact damage to the car
 * or player, and the rewards, statistics and achievement checks on death, after which it
 * deactivates itself. Bosses differ throughout: they put the level generator in loop mode while
 * enabled, trail the target by position instead of velocity, and survive contact.
 */
using UnityEngine;

public class EnemyController : MonoBehaviour
{
	public delegate void OnDeathDelegate();
	public delegate void DelayDelegate(float delay);
	public event OnDeathDelegate OnDeath;
	public enum enemyType
	{
		none,
		staticEnemy,
		moveEnemy,
		flyEnemy,
		animalEnemy,
		bossEnemy
	}
	public static event DelayDelegate DelayEvent;
	public enemyType Type;
	public int BossLevel;
	public int Price;
	public float maxHealth;
	public float Speed;
	public Audio.Action DestroySound;
	public bool isHealthBar = true;
	public float Health = 100f;
	[HideInInspector] public float HealthMultiplier = 1f;
	public float Damage = 100f;
	[HideInInspector] public float DamageMultiplier = 1f;

	Rigidbody2D _body;
	public Transform Target;

	Renderer[] allRenderers;

	Bar healthBar;
	public Rigidbody2D Body
	{
		get
		{
			if (_body == null)
				_body = gameObject.GetComponent<Rigidbody2D> ();
			return _body;
		}
	}

	/// <summary>
	/// Built from Pool on first use, only once the pool is initialised and isHealthBar is set, and
	/// placed above the tallest renderer at an offset of that renderer's height.
	/// </summary>
	public Bar HealthBar
	{
		get
		{
			if (healthBar == null && Pool.instance.init && isHealthBar)
			{
				Bar health = Pool.Animate(Pool.Name(Pool.Objects.Bar), gameObject.transform.position).GetComponent<Bar>();
				var bounds = GetObjectBounds();
				health._Color = Color.red;
				health.MovePoint = bounds.transform;
				health.Distance = new Vector2(0, bounds.bounds.size.y);
				healthBar = health;
			}
				
			return healthBar;
		}
	}

	/// <summary>
	/// Picks the renderer with the highest top (bounds height plus y position), preferring
	/// SpriteRenderers over MeshRenderers; the list of renderers is cached after the first call.
	/// </summary>
	Renderer GetObjectBounds()
	{
		if (allRenderers == null)
		{
			allRenderers = GetComponentsInChildren <SpriteRenderer>();
			if (allRenderers.Length == 0)
				allRenderers = GetComponentsInChildren <MeshRenderer>();
		}
		if (allRenderers.Length == 0)
			return new Renderer();
		Renderer max = allRenderers [0];
		for (int i = 1; i < allRenderers.Length; i++)
			if (allRenderers[i].bounds.size.y + allRenderers[i].transform.position.y > max.bounds.size.y + max.transform.position.y)
				max = allRenderers[i];
		return max;
	}

	/// <summary>
	/// Paired with the division in OnDisable so a pooled enemy returns to its base stats: maxHealth
	/// 100 with HealthMultiplier 1.5 is 150 while enabled and 100 again after disable.
	/// </summary>
	public void OnEnable ()
	{
		maxHealth *= HealthMultiplier;
		Damage *= DamageMultiplier;
		Health = maxHealth;
		if (HealthBar != null)
			HealthBar.Value = Health / maxHealth;

		if (Type == enemyType.bossEnemy)
			LevelGenerator.SetLoopPattern(true);
	}

	void OnDisable()
	{
		maxHealth /= HealthMultiplier;
		Damage /= DamageMultiplier;
		if (Type == enemyType.bossEnemy)
			LevelGenerator.SetLoopPattern(false);
	}

	float delay;
	void Update ()
	{
		delay = Time.realtimeSinceStartup;
		Move ();
		if (DelayEvent != null)
			DelayEvent(Time.realtimeSinceStartup - delay);
	}

	#region Move

	public void Move()
	{
		if (Body == null)
			return;
		if (Type == enemyType.bossEnemy)
		{
			if (Target == null)
				return;
			// A boss waits until it is no more than 75 units ahead of the target on x; isCatch
			// then latches so it keeps following.
			if(transform.position.x - Target.transform.position.x > 75.0f && !isCatch)
				return;
			if(transform.position.x - Target.transform.position.x <= 75.0f && !isCatch)
			{
				isCatch = true;
				lastPos = Target.transform.position.x;
			}
			// The boss copies 90% of the target's x travel since the last frame: the target moves
			// 10, the boss moves 9, so the gap shrinks by 1.
			Speed = Target.transform.position.x - lastPos;
			transform.position += new Vector3(Speed * 0.9f, 0);
			lastPos = Target.transform.position.x;
		}
		else
			Body.velocity = new Vector2 (Speed, Body.velocity.y);
	}
	#endregion

	public void Death()
	{
		if (OnDeath != null)
			OnDeath();
		// Clearing the field makes HealthBar take a fresh bar from the pool on the next enable.
		if(healthBar != null)
		{
			healthBar.gameObject.SetActive(false);
			healthBar = null;
		}
		BoostersManager.instance.CheckNumbers(Type);
		gameObject.SetActive (false);
		RaceLogic.Collect (CollectibleItem.Type.EnemyCoins, Price);
		Audio.PlayAction (DestroySound);

		if (Type == enemyType.bossEnemy)
		{
			// Keeps the highest boss level reached, then re-checks the achievement for each level
			// from 1 up to it.
			if(Progress.statistics.bossesKilled < BossLevel)
				Progress.statistics.bossesKilled = BossLevel;
			for(int i = 1; i <= Progress.statistics.bossesKilled; i++)
				GameCenter.Instance.CheckJuggernaut(i);	
			Audio.PlayAction(Audio.Action.OnBobKillBoss);
		}
		 
	}

	public void AddDamage(DamageInfo info)
	{
		Health -= info.dmg;
		if (HealthBar != null)
			HealthBar.Value = Health / maxHealth;
		if(Health <= 0)
		{
			// Only bullet and rocket kills are counted.
			switch(info._type)
			{
				case DamageInfo.Type.bullet:
					Progress.statistics.gunKills ++;
					GameCenter.Instance.CheckExterminator(Progress.statistics.gunKills);
				break;
				case DamageInfo.Type.rocket:
					Progress.statistics.rocketsKill ++;
					GameCenter.Instance.CheckGunner(Progress.statistics.rocketsKill);
				break;
			}
			
			Death();
		}
	}
	//when car or player collision with enemy
	void OnCollisionEnter2D (Collision2D coll)
	{
		if (coll.gameObject.CompareTag ("CarMain") || coll.gameObject.CompareTag("Player")) 
		{
			// Bosses hand themselves to the receiver and survive; other enemies send Damage as a
			// negative Wound value and die.
			if (Type == enemyType.bossEnemy) 
			{
				coll.gameObject.SendMessageUpwards ("BossCollision", this, SendMessageOptions.DontRequireReceiver);
			} else 
			{
				coll.gameObject.SendMessageUpwards ("Wound", -Damage, SendMessageOptions.DontRequireReceiver); //message to car to take a damage
				Death();
			}
		}
	}
	bool isCatch = false;
	float lastPos = 0.0f;
}
