/*
 * Straight-flying projectile: after Go starts its lifetime, it moves along its local right each
 * frame and checks the path covered since the last frame against ground, player and car layers. It
 * wounds what it hits and explodes, or explodes when its time runs out; the explosion deactivates
 * it, plays a laser effect and pushes nearby rigidbodies.
 */
using UnityEngine;

public class LaserBullet : MonoBehaviour, IItemBase {
	Transform _transform;
	/// <summary>
	/// Hides Component.transform behind a cached reference.
	/// </summary>
	public Transform transform
	{
		get
		{
			if(_transform == null)
				_transform = gameObject.transform;
			return _transform;
		}
		set
		{
			_transform = value;
		}
	}
	public float flyTime;
	public float FlyTime{ get{ return flyTime; } set{ flyTime = value;}}
	public float angularSpeed;
	public float AngularSpeed{ get{ return angularSpeed; } set{ angularSpeed = value;}}
	public float bodySpeed;
	public float BodySpeed{ get{ return bodySpeed; } set{ bodySpeed = value;}}
	public float speed;
	public float Speed { get{ return speed; } set{ speed = value;}}
	public float damage;
	public float Damage { get{ return damage; } set{ damage = value;}}
	public float force;
	public float Force { get{ return force; } set{ force = value;}}
	public float radius;
	public float Radius { get{ return radius; } set{ radius = value;}}

	Rigidbody2D _body;
	Rigidbody2D Body
	{
		get
		{
			if (_body == null)
				_body = gameObject.GetComponent<Rigidbody2D> ();
			return _body;
		}
	}

	float localTime;
	Transform target;
	int _layerCast = -1;
	int layerCast
	{
		get
		{
			if (_layerCast == -1)
				_layerCast = 1 << LayerMask.NameToLayer ("Ground") | 1 << LayerMask.NameToLayer ("Player") | 1 << LayerMask.NameToLayer ("Car");
			return _layerCast;
		}
	}
	public void Go (Transform dir = null)
	{
		localTime = FlyTime;
		target = dir;
	}

	Vector3 farPos = new Vector3(25, -5, 0);
	public void Update ()
	{
		Move ();
	}

	RaycastHit2D hit;
	public void Move()
	{
		localTime -= Time.deltaTime;
		if (localTime <= 0)
		{
			Explosion ();
			return;
		}
		transform.position += transform.right * Speed * Time.deltaTime;
		// Linecasting from the previous position catches colliders the bullet would otherwise pass
		// between frames at high speed.
		hit = Physics2D.Linecast(previosPosition, transform.position, layerCast);
		if (hit.collider && hit.collider.gameObject.activeSelf)
		{
			hit.transform.SendMessageUpwards("Wound", -Damage, SendMessageOptions.DontRequireReceiver);
			Explosion();
		}
		previosPosition = transform.position;
	}


	Vector3 previosPosition = new Vector3(0, 0);
	public void OnEnable()
	{
		// Resets the start of the path so a reused bullet does not cast from where its last flight
		// ended.
		previosPosition = transform.position;
	}
	Vector3 vectorToTarget = new Vector3();
	public void Explosion ()
	{
		// Unity's overloaded == makes this true once the object has been destroyed.
		if (this == null)
			return;
		gameObject.SetActive(false);
		Pool.Animate (Pool.Particles.lasereffect, transform.position);
		AddForce ();
	}

	Collider2D[] hitColliders;
	public void AddForce()
	{
		hitColliders = Physics2D.OverlapCircleAll (transform.position, Radius);
		for(int i = 0; i < hitColliders.Length; i++)
		{
			// Impulse is scaled by mass so every body gets the same velocity change: Force 10 on
			// mass 2 is an impulse of 20, a change of 10.
			if (hitColliders [i].attachedRigidbody != null)
				hitColliders [i].attachedRigidbody.AddForce ((hitColliders [i].transform.position - transform.position).normalized * Force * hitColliders [i].attachedRigidbody.mass, ForceMode2D.Impulse);
		}
	}
}
