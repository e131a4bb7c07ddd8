/*
 * Explosive that does not move itself: it explodes when the FlyTime given by Go runs out, or when
 * the car or player touches it, wounding only what touched it. The explosion deactivates it, plays
 * a blue effect and pushes away only rigidbodies tagged Object or CarMain.
 */
using UnityEngine;

public class Mine : MonoBehaviour, IItemBase
{
	Transform _transform;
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

	float localTime;
	Transform target;
	/// <summary>
	/// Arms the countdown with FlyTime seconds.
	/// </summary>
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

	public void Move()
	{
		localTime -= Time.deltaTime;
		// Explosion deactivates the mine, so Update stops calling this.
		if (localTime <= 0)
			Explosion ();
	}
		

	Vector3 vectorToTarget = new Vector3();
	public void OnCollisionEnter2D (Collision2D coll)
	{		
		// Other tags are ignored and the mine stays armed.
		if (coll.gameObject.tag != "CarMain" && coll.gameObject.tag != "Player")
			return;
		coll.gameObject.SendMessageUpwards ("Wound", -Damage, SendMessageOptions.DontRequireReceiver);
		Explosion ();
	}

	public void Explosion ()
	{
		// True once the object has been destroyed, through Unity's overloaded ==.
		if (this == null)
			return;
		gameObject.SetActive(false);
		Pool.Animate (Pool.Particles.explosionBlue, transform.position);
		AddForce ();
	}

	Collider2D[] hitColliders;
	public void AddForce()
	{
		hitColliders = Physics2D.OverlapCircleAll (transform.position, Radius);
		for(int i = 0; i < hitColliders.Length; i++)
		{
			if (hitColliders[i].attachedRigidbody != null)
			{
				// Impulse scales with mass, giving each pushed body the same velocity change of
				// Force.
				if (hitColliders [i].attachedRigidbody.tag == "Object" || hitColliders [i].attachedRigidbody.tag == "CarMain")
					hitColliders [i].attachedRigidbody.AddForce ((hitColliders [i].transform.position - transform.position).normalized * Force * hitColliders [i].attachedRigidbody.mass, ForceMode2D.Impulse);
			}
		}
	}
}
