/*
 * Every frame, fades the listed sprites toward blue while the parent car is airborne and toward
 * cyan otherwise, covering a fixed share of the gap each second.
 */
using UnityEngine;
using System.Collections.Generic;

public class JumpEffect : MonoBehaviour {

    public List<SpriteRenderer> Sprites = new List<SpriteRenderer>();

    private CarController _carController;
    private CarController CarController
    {
        get
        {
            if (_carController == null)
            {
                _carController = gameObject.GetComponentInParent<CarController>();
            }
            return _carController;
        }
    }
    
    public void Update()
    {
        for (int i = 0; i < Sprites.Count; i++)
        {
            // A factor of deltaTime × 4 is a smoothed fade rather than a snap, so colour changes
            // at landing and take-off blend over several frames.
            Sprites[i].color = Color32.Lerp(Sprites[i].color, CarController.isFalling ? new Color32(0, 44, 255, 255) : new Color32(96, 255, 255, 255), Time.deltaTime * 4);
        }
    }
}
