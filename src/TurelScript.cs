/*
 * Connects a turret model to the CarController above it. On Start it passes the shoot point to the
 * controller and subscribes to OnShoot, so the turret animation plays on each shot. Reload plays
 * the reload sound.
 */
using UnityEngine;

public class TurelScript : MonoBehaviour {

	public Transform ShootPoint;

	CarController _controller;
	CarController Controller {
		get {
			if(_controller == null)
			{
				// Looked up through the parent hierarchy on first use and then cached.
				_controller = gameObject.GetComponentInParent(typeof(CarController)) as CarController;
			}
			return _controller;
		}
	}

	float ForvardAngle = 180;
	float BackAngle = 180;

	Animation _anim;
	Animation Anim {
		get {

			if (_anim == null) 
			{
				_anim = gameObject.GetComponent<Animation>();
			}
			return _anim;
		}
	}

	float AngularSpeed = 5;

	float angle;

	Vector3 dir = new Vector3(1, 0, 0);

	void Start()
	{
		Controller.OnShoot += Shoot;

		Controller.ShootPoint = ShootPoint;
	}

	void Shoot()
	{
		if (Anim != null) 
		{
			Anim.Play();
		}
	}
	public void Reload()
	{
		Audio.PlayAction(Audio.Action.OnReloadRocket);
	}
}
