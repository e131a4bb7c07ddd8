/*
 * Streams enemies along the x axis. Level EnemyNode records wait in rStack, and each Update spawns
 * those whose x has reached the right activation point. In the same pass it sends active enemies
 * back to their pools once they are inactive or behind the left point. Pools are per-prefab stacks
 * keyed by GameObject name: InitCustom fills them, GetFreeObjectNamed drains them, and
 * RemoveObject and PushToRight refill them. GetFreeObjectNamed clones an active enemy of the same
 * name when a stack runs dry. InitCustom, not Init, sets the parent, camera and distance, and
 * Restart (or the base AddObjects/LateUpdate path) fills rStack before anything can spawn.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameNode;

public class EnemyGenerator : GeneratorBase<EnemyNode, EnemyGenerator.Enemy>
{
	/// <summary>
	/// Pools keyed by GameObject name, so every EnemyNode.name must match a pooled prefab's name;
	/// an unknown name makes the dictionary indexer throw KeyNotFoundException.
	/// </summary>
	private Dictionary<string, Stack<Enemy>> enemiesDict = new Dictionary<string, Stack<Enemy>>();

	/// <summary>
	/// Does nothing here; stackLength and the single instance are not used by this generator.
	/// </summary>
	public override void Init(Transform parent, UnityEngine.Object instance, Camera followCamera, float distance, int stackLength)
	{
	}

	/*****************************
	 * Set any Enemy prefabs and initial count, that will be reused later
	 */
	public void InitCustom(Transform parent, Camera followCamera, float distance, int stackLength, params EnemyController[] instances)
	{
		parentTransform = parent;
		this.followCamera = followCamera;
		this.distance = distance;

		// Null entries are skipped, and instances sharing a name share one stack; each is hidden
		// and reparented before it is pooled.
		for (int i = 0; i < instances.Length; i++)
		{
			if (instances[i] == null)
			{
				continue;
			}

			if (!enemiesDict.ContainsKey(instances[i].gameObject.name))
			{
				enemiesDict.Add(instances[i].gameObject.name, new Stack<Enemy>());
			}

			instances[i].transform.parent = parentTransform;
			instances[i].gameObject.SetActive(false);
			enemiesDict[instances[i].gameObject.name].Push(new Enemy(instances[i]));
		}
	}

	/// <summary>
	/// Entries must be non-null; each call subscribes Death to reviveEvent again, and Target
	/// becomes null when there is no player.
	/// </summary>
	public void EnemyesEvents(params EnemyController[] instances)
	{
		for (int i = 0; i < instances.Length; i++)
		{
			RaceLogic.instance.reviveEvent += instances[i].Death;
			instances[i].Target = RaceLogic.instance.player != null
				? RaceLogic.instance.player.transform : null;
		}
	}

	/*****************************
	 * Check for objects to activate/deactivate
	 */
	public override void Update()
	{
		// RemoveObject takes the current element out of activeNodes, so --i keeps the index on the
		// element that slid into its place.
		for (int i = 0; i < activeNodes.Count; i++)
		{
			if (!activeNodes[i].controller.gameObject.activeSelf)
			{
				RemoveObject(activeNodes[i]);
				--i;
			}
			else if (activeNodes[i].controller.gameObject.transform.position.x < leftActivationPoint)
			{
				RemoveObject(activeNodes[i]);
				--i;
			}
		}

		if (rStack.Count > 0)
		{
			// Uses <=, where the base uses <; with rStack ordered by ascending x from the top,
			// nodes at 10, 20 and 90 against a right point of 50 spawn 10 and 20 and stop at 90.
			while (rStack.Peek().Position.x <= rightActivationPoint)
			{
				activeNodes.Add(SpawnNode(rStack.Pop()));
				// The break stops Peek from being called on an empty stack, which would throw
				// InvalidOperationException.
				if (rStack.Count == 0)
				{
					break;
				}
			}
		}
	}

	protected override Enemy GetFreeObject()
	{
		// Returns null; lookups go through GetFreeObjectNamed because the pool is split by name.
		return null;
	}

	protected Enemy GetFreeObjectNamed(string name)
	{
		if (enemiesDict[name].Count == 0)
		{
			Debug.LogWarning("No free enemy \"" + name + "\" in stack!!! Create new one");
			// The clone is copied from an active enemy of that name, so at least one must be
			// active when the stack is empty.
			Enemy original = activeNodes.Find(ec => ec.gameObject.name.Equals(name));
			Enemy instance = new Enemy(Instantiate<GameObject>(original.gameObject).GetComponent<EnemyController>());
			// Instantiate appends "(Clone)" to the name; stripping it keeps the name equal to the
			// pool key, so RemoveObject returns the clone to the same stack.
			instance.gameObject.name = instance.gameObject.name.Replace("(Clone)", string.Empty);
			instance.transform.parent = parentTransform;
			instance.gameObject.SetActive(false);

			enemiesDict[name].Push(instance);
		}

		return enemiesDict[name].Pop();
	}

	protected override Enemy SpawnNode(EnemyNode xml)
	{
		Enemy node = GetFreeObjectNamed(xml.name);
		// Kept so PushToRight can re-queue the same record.
		node.enemyNode = xml;
		node.transform.position = xml.position;
		// Rotation is applied about the z axis, in degrees.
		node.transform.eulerAngles = Vector3.forward * xml.rotation;

		node.controller.HealthMultiplier = xml.healthMultipl;
		node.controller.DamageMultiplier = xml.damageMultipl;

		// Activated last, so the enemy appears already placed and configured.
		node.gameObject.SetActive(true);
		return node;
	}

	/*****************************
	 * Restart function. Call when "loosing" player. Clear current stack and add level node list to stack again
	 */
	public override void Restart(List<EnemyNode> list)
	{
		rStack.Clear();
		// Always removes index 0, because RemoveObject shrinks the list on each call.
		while (activeNodes.Count > 0)
		{
			RemoveObject(activeNodes[0]);
		}

		// Pushed in reverse so list[0] ends on top; the list should be sorted by ascending x,
		// which PositionComparer can do.
		for (int i = list.Count - 1; i >= 0; i--)
		{
			rStack.Push(list[i]);
		}
	}

	/*****************************
	 * Deactivate object and add it to stack
	 */
	protected override void RemoveObject(Enemy node)
	{
		node.gameObject.SetActive(false);
		activeNodes.Remove(node);
		// The stack is looked up by the current GameObject name, so renaming a pooled object would
		// break its return.
		enemiesDict[node.gameObject.name].Push(node);
	}

	protected override void PushToRight(Enemy node)
	{
		node.gameObject.SetActive(false);
		// Puts the record back on top of rStack so it can spawn again when the activation point
		// reaches it.
		rStack.Push(node.enemyNode);
		enemiesDict[node.gameObject.name].Push(node);
		activeNodes.Remove(node);
	}

	/// <summary>
	/// Caches one pooled object's controller, GameObject and Transform; enemyNode is the record it
	/// was last spawned from.
	/// </summary>
	public class Enemy : IANode
	{
		public GameObject gameObject { get; set; }
		public Transform transform;
		public EnemyController controller;
		public EnemyNode enemyNode;

		public Enemy(EnemyController c)
		{
			controller = c;
			gameObject = c.gameObject;
			transform = c.transform;
		}
	}
}
