/*
 * Drives a wheel smoke effect. Start instantiates the named particle prefab next to the wheel's
 * body, and each contact both notifies the parent CarController that the car has landed and
 * refreshes a short contact countdown. Every frame, Update lowers that countdown and adjusts
 * emission: playback speed rises with body speed, and emission stops at rest or a few frames after
 * contact ends.
 */
using UnityEngine;

public class CollisionEvent : MonoBehaviour {
    
    private ParticleSystem particle;
    private int col;
    private Vector2 pos;
    private float speed;

    public bool EnableParticels = true;
    public string ParticlesName = "WheelsSmoke";

    private Rigidbody2D body;
    public Rigidbody2D Body
    {
        get
        {
            if (body == null)
            {
                body = GetComponentInParent<Rigidbody2D>();
            }
            return body;
        }
    }

    private CarController carController;
    private CarController CarController
    {
        get
        {
            if (carController == null)
            {
                carController = gameObject.GetComponentInParent<CarController>();
            }
            return carController;
        }
    }

    void OnCollisionEnter2D(Collision2D coll)
    {
        CarController.OnCollisionStay2DChild();
        // A value of 3 keeps emission alive for about four frames after the last contact, since
        // Update lowers it each frame and emission stops once it drops below zero.
        pos = coll.contacts[0].point;
         col = 3;
    }

     void OnCollisionStay2D(Collision2D coll)
    {    
        pos =  coll.contacts[0].point;
		col = 3;
        // The smoke moves to the contact point only on the "Ground" layer; other contacts keep it
        // where it was.
        if (coll.gameObject.layer == LayerMask.NameToLayer("Ground"))
        {
            particle.transform.position = coll.contacts[0].point;
        }
    }

    public void Start()
    {
        GameObject obj = Instantiate(Resources.Load(ParticlesName)) as GameObject;
        obj.transform.parent = Body.transform.parent;
        obj.transform.localPosition = Body.transform.localPosition;
        particle = obj.GetComponent<ParticleSystem>();
        particle.GetComponent<Renderer>().sortingLayerName = "Car";
        particle.GetComponent<Renderer>().sortingOrder = 40;
    }

    public void OnEnable()
    {
        
        if(particle != null)
            particle.gameObject.SetActive(true);
    }
    // Update is called once per frame
    public void Update()
    {
        col--;
        if (EnableParticels)
        {
            EmitParticle(pos);
        }
    }

    public void EmitParticle(Vector2 pos) {
        // Speed is 1 + 1.35 × |v| / 10, so at 10 units per second playback runs at 2.35, and a
        // body at rest gives exactly 1, which turns emission off.
        speed = 1 + (1.35f * (Body.velocity.magnitude / 10));
        particle.playbackSpeed = speed;
        if (speed <= 1 || col<0)
            particle.enableEmission = false;
        else
            particle.enableEmission = true;
	}

    public void OnDisable()
    {
        
        if (particle != null)
            particle.gameObject.SetActive(false); ;
    }
   

}
