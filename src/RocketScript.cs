/*
 * Flies a homing rocket that turns toward its target and speeds up as its time runs out. It
 * explodes on contact or when the time is up. Go arms it with the flight time, an optional target
 * and the damage info. Each frame Move steers, advances and line-casts from the previous position
 * to catch hits, sending AddDamage up from whatever it hits. Explosion disables the rocket and
 * pushes nearby bodies tagged Object or CarMain away with an impulse scaled by their mass.
 */
using UnityEngine;

public class RocketScript : MonoBehaviour, IItemBase {

	public Transform SmokeTransform;
	private Transform _transform;
	/// <summary>
	/// Hides the inherited transform with a cached copy; the setter replaces the cached reference.
	/// </summary>
	public Transform transform {
		get 
		{
			if (_transform == null) 
			{
				_transform = gameObject.transform;
			}
			return _transform;
		}
		set {
			_transform = value;
		}
	}

    public float flyTime;
    public float FlyTime
    {
        get { return flyTime; }
        set { flyTime = value; }
    }

    public float angularSpeed;
    public float AngularSpeed
    {
        get { return angularSpeed; }
        set { angularSpeed = value; }
    }

    public float bodySpeed;
    public float BodySpeed
    {
        get { return bodySpeed; }
        set { bodySpeed = value; }
    }

    public float speed;
    public float Speed
    {
        get { return speed; }
        set { speed = value; }
    }

    public float damage;
    public float Damage
    {
        get { return damage; }
        set { damage = value; }
    }
    public float force;
    public float Force
    {
        get { return force; }
        set { force = value; }
    }

    public float radius;
    public float Radius
    {
        get { return radius; }
        set { radius = value; }
    }

    Rigidbody2D _body;
    Rigidbody2D Body
    {
        get
        {
            if (_body == null)
            {
                _body = gameObject.GetComponent<Rigidbody2D>();
            }
            return _body;
        }
    }

    float localTime;

    Transform target;

    RaycastHit2D hit;

    Collider2D[] hitColliders;

    Vector3 vectorToTarget = new Vector3();

    Vector3 farPos = new Vector3(25, 0, 0);

    Vector3 previosPosition = new Vector3(0.0f, 0.0f, 0.0f);

    /// <summary>
    /// The value -1 means the mask is not built yet; it is then built once from the Ground,
    /// OnlyWheezbangs, Object and Enemy layers.
    /// </summary>
    int _layerCast = -1;
    int layerCast
    {
        get
        {
            if (_layerCast == -1)
            {
                _layerCast =
                    (1 << LayerMask.NameToLayer("Ground")) |
                    (1 << LayerMask.NameToLayer("OnlyWheezbangs")) |
                    (1 << LayerMask.NameToLayer("Object")) |
                    (1 << LayerMask.NameToLayer("Enemy"));
            }

            return _layerCast;
        }
    }
    DamageInfo Info = new DamageInfo();

    public void Go(Transform dir = null)
    {
        localTime = FlyTime;
        target = dir;
        Info.dmg = Damage;
        Info._type = DamageInfo.Type.rocket;
        // The two position terms cancel, leaving farPos, so without a target the rocket turns
        // toward +x.
        vectorToTarget = transform.position + farPos - transform.position;
    }

    public void OnEnable()
    {
        // Seeds the previous position, so the first linecast covers only this frame's movement.
        previosPosition = transform.position;
    }
    public void Update()
    {
        Move();
    }
    public void Move()
    {
        localTime -= Time.deltaTime;
        if (localTime <= 0)
        {
            Explosion();
            return;
        }

        // When the target is missing or inactive, the last direction is kept and the rocket keeps
        // flying that way.
        if (target != null && target.gameObject.activeInHierarchy)
        {
            vectorToTarget = target.position - transform.position;
        }

        transform.rotation = Quaternion.Slerp(transform.rotation,
            Quaternion.AngleAxis(Mathf.Atan2(vectorToTarget.y, vectorToTarget.x) * Mathf.Rad2Deg, Vector3.forward),
            Time.deltaTime * AngularSpeed);

        // The factor FlyTime/localTime grows as time runs down: with half the time left the speed
        // doubles, and with a tenth left it is ten times.
        transform.position += transform.right * (Speed + BodySpeed) * (FlyTime/localTime) * Time.deltaTime;

        // The cast runs from last frame's position, so colliders crossed between two frames are
        // still hit.
        hit = Physics2D.Linecast(previosPosition, transform.position, layerCast);
        if (hit.collider && hit.collider.gameObject.activeSelf)
        {
			hit.transform.SendMessageUpwards("AddDamage", Info, SendMessageOptions.DontRequireReceiver);
            Pool.Animate(Pool.Particles.rocketExplosion, transform.position);
            Explosion();
        }

        previosPosition = transform.position;
    }

    public void Explosion()
    {
        if (this == null) return;
        gameObject.SetActive(false);
        Audio.PlayAction(Audio.Action.OnRocketExplosion);
        AddForce();
    }
    public void AddForce()
    {
        hitColliders = Physics2D.OverlapCircleAll(transform.position, Radius);
        for (int i = 0; i < hitColliders.Length; i++)
        {
            if (hitColliders[i].attachedRigidbody != null)
            {
                if (hitColliders[i].attachedRigidbody.CompareTag("Object") || hitColliders[i].attachedRigidbody.CompareTag("CarMain"))
                {
                    // The impulse is multiplied by mass, so every pushed body gains the same
                    // velocity change, Force, along the direction away from the blast.
                    hitColliders[i].attachedRigidbody.AddForce((hitColliders[i].transform.position - transform.position).normalized * Force * hitColliders[i].attachedRigidbody.mass, ForceMode2D.Impulse);
                }
            }
        }
    }
}
