/*
 * Turret that looks for a Player or Car within Radius once a second, rotates toward it within
 * angle limits, and fires pooled projectiles at a set rate until its clip empties, then waits
 * ReloadTime before refilling. Projectiles are registered with RocketsPool in Init and fetched in
 * Shoot under the same key, built from the parent enemy's name and the bullet prefab name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EnemyGun : MonoBehaviour 
{
	public delegate void DelayDelegate(float delay);
	public static event DelayDelegate DelayEvent;
	public float Frequency;
	public float Damage;
	public int Ammo = 10;
	public float ReloadTime = 3f;
	public float ExplosionForce;
	public float ExplosionRadius;
	public float Radius;
	public float FlyTime = 3f;
	public float BulletSpeed = 25f;
	public Vector2 startImpuls = Vector2.zero;
	public Transform shootPoint;
	public GameObject bullet;
	public float BulletAngular;
	public float AngularSpeed = 5f;
	public bool isTurn = true;
	public Audio.Action ShootSound;
	float angle;
	Vector3 dir = new Vector3 (1f, 0f, 0f);
	float ForvardAngle = 180f;
	float BackAngle = 180f;
	Transform Target;
	int CurrentAmmo;
	float CurrentReload;
	Vector3 targetLeft = Vector3.left;

	string enemyName;
	float time;
	IItemBase go;
	/// <summary>
	/// Forward keeps a positive y scale and rear a negative one, so Turn can flip the gun
	/// vertically when it aims left.
	/// </summary>
	public void Start ()
	{
		forvard = new Vector3(transform.localScale.x, Mathf.Abs(transform.localScale.y), transform.localScale.z);
		rear = new Vector3(transform.localScale.x, -Mathf.Abs(transform.localScale.y), transform.localScale.z);
		Init ();
	}

	int _layerCast = -1;
	public void Init()
	{
		enemyName = gameObject.GetComponentInParent<EnemyController>().gameObject.name;
		RocketsPool.instance.Init(FlyTime, BulletAngular, BulletSpeed, Damage, ExplosionForce, ExplosionRadius, bullet.name, enemyName + "_" + bullet.name);
	}

	void OnEnable ()
	{
		CurrentAmmo = Ammo;
		StartCoroutine(CheckTarget());
	}
	Vector3 forvard;
	Vector3 rear;

	float delay;
	/// <summary>
	/// While reloading, the gun neither turns nor aims, and no delay is reported.
	/// </summary>
	void Update ()
	{
		delay = Time.realtimeSinceStartup;
		if (CurrentReload > 0)
		{
			Reload();
			return;
		}
		if (isTurn)
			Turn (Mathf.Sign(dir.x));
		Aim ();
		if (DelayEvent != null)
			DelayEvent(Time.realtimeSinceStartup - delay);
	}

	int layerCast
	{
		get
		{
			// -1 marks the mask as not yet built.
			if (_layerCast == -1)
				_layerCast = 1 << LayerMask.NameToLayer ("Player") | 1 << LayerMask.NameToLayer ("Car");
			return _layerCast;
		}
	}

	Collider2D hitCollider;

	IEnumerator CheckTarget()
	{
		while(gameObject.activeSelf)
		{
			hitCollider = Physics2D.OverlapCircle (transform.position, Radius, layerCast);
			if (hitCollider)
			{
				Target = hitCollider.transform;
			}
			// Drops the target once it is farther than Radius or has been deactivated.
			if(Target != null && Mathf.Abs((Target.transform.position - transform.position).magnitude) > Radius || Target != null && !Target.gameObject.activeSelf)
				Target = null;
			yield return new WaitForSeconds(1);
		}
	}

	void Aim ()
	{
		if (Target != null)
		{
			dir = Target.position - transform.position;
			if (CurrentAmmo > 0)
				Shoot ();
			else if (CurrentReload <= 0)
				CurrentReload = ReloadTime;
		} 
		else 
		{
			dir = targetLeft;
		}

		// The aim angle is refreshed only every 0.2 seconds, while the rotation eases toward it
		// every frame.
		t += Time.deltaTime;
		if (t > 0.2f)
		{
			angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
			t = 0;
		}

		// Angles facing right are clamped to plus or minus ForvardAngle/2, those facing left to a
		// magnitude between 180-BackAngle/2 and 180; with both at 180, an angle of 135 clamps to
		// 135, so there is no limit.
		transform.rotation = Quaternion.Slerp (transform.rotation, Quaternion.AngleAxis (angle < 90 && angle > -90 ? Mathf.Clamp (angle, -ForvardAngle / 2f, ForvardAngle / 2f) : Mathf.Sign (angle) * Mathf.Clamp (Mathf.Abs (angle), 180 - BackAngle / 2f, 180), Vector3.forward), Time.deltaTime * AngularSpeed);
	}
	float t;
	void Turn (float _dir)
	{
		if (_dir > 0)
		{
			if (transform.localScale != forvard)
				transform.localScale = forvard;
		}
		else if (transform.localScale != rear)
			transform.localScale = rear;
	}

	public void Shoot ()
	{
	
		// The fire cooldown is 1/Frequency seconds, e.g. 0.5 at Frequency 2.
		if (time > 0)
		{
			time -= Time.deltaTime;
			return;
		}
		go = RocketsPool.instance.GetRocket(enemyName + "_" + bullet.name);
		if (go == null || shootPoint == null)
			return;
		go.transform.position = shootPoint.transform.position;
		go.transform.rotation = transform.rotation;
		go.transform.gameObject.SetActive (true);
		go.Go (Target);
		time = 1f /Frequency;
		CurrentAmmo --;
		Audio.PlayAction (ShootSound);
	}

	public void Reload ()
	{
		CurrentReload -= Time.deltaTime;
		if (CurrentReload <= 0)
			CurrentAmmo = Ammo;
	}
}
