/*
 * Keeps a public, serialized list of EnemyController components.
 */
using UnityEngine;
using System.Collections.Generic;
 
public class EnemyHolder : MonoBehaviour
{
	public List<EnemyController> allEnemies = new List<EnemyController>();
}
