/*
 * Serializable records describing a level's content. Each IXNode type keeps a Vector2 position,
 * exposed as a Vector3 Position so generators can read x, plus data of its own kind. PatternNode
 * groups lists of these records, while Sprite and Collider capture tk2d sprite and 2D collider
 * settings from scene components. Most Clone methods are shallow MemberwiseClone copies.
 * ObjectNode, EnemyNode, PatternNode and ScrapsDynamicSettings build new objects and lists, though
 * nested references such as sprites and collider vertex lists can still be shared.
 * PositionComparer orders several node types by x.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using Lorvizo.Utilities;

namespace GameNode
{
	[System.Serializable]
	public class GroundNode : IXNode
	{
		public Vector2 P1, P2, P3;
		public int elementNumber;
		public float segmentHeight;

		public Vector2 position;

		public GroundNode() { }

		/// <summary>
		/// Copies the three control points and counts from the hill node and takes the position
		/// from its transform in world space.
		/// </summary>
		public GroundNode(EasyHill2DNode node)
		{
			P1 = node.p1;
			P2 = node.p2;
			P3 = node.p3;
			elementNumber = node.elementNumber;
			segmentHeight = node.segmentHeight;
			position = node.transform.position;
		}
		/// <summary>
		/// The setter converts the Vector3 to a Vector2, dropping z: setting (3, 4, 7) stores (3,
		/// 4).
		/// </summary>
		public Vector3 Position
		{
			get { return position; }
			set { position = value; }
		}

		/// <summary>
		/// All fields are structs or values, so the shallow copy does not share any object with the
		/// original.
		/// </summary>
		public GroundNode Clone() { return (GroundNode)MemberwiseClone(); }
	}

	[System.Serializable]
	public class Sprite
	{
		public string collection;
		public int id;
		public string sortingLayer;
		public int sortingOrder;
		public Vector2 scale = Vector2.one;

		public Sprite() { }

		public Sprite(tk2dSprite sp)
		{
			id = sp.spriteId;
			collection = sp.Collection.assetName;
			// Logs when the collection has no asset name but still copies the remaining values.
			if (collection == string.Empty)
			{
				Debug.LogError(sp.Collection.spriteCollectionName + " collection is not loadable. Sprites would not be shown in game.");
			}
			sortingLayer = sp.GetComponent<Renderer>().sortingLayerName;
			sortingOrder = sp.GetComponent<Renderer>().sortingOrder;
			scale = sp.scale;
		}
		public Sprite Clone() { return (Sprite)MemberwiseClone(); }
	}
	[System.Serializable]
	public class Collider
	{
		public string colliderType;
		public List<Vector2> vertices;
		public bool isTrigger;
		public Collider() { }

		/// <summary>
		/// Vertices are encoded by type name: a box gives [offset, size], a circle gives [offset,
		/// (radius, 0)], and polygon and edge colliders give their points; any other type leaves
		/// the list empty but still records the name.
		/// </summary>
		public Collider(UnityEngine.Collider2D collider)
		{
			vertices = new List<Vector2>();
			colliderType = collider.GetType().Name;

			switch (colliderType)
			{
				case "BoxCollider2D":
					vertices.Add(((BoxCollider2D)collider).offset);
					vertices.Add(((BoxCollider2D)collider).size);
					break;
				case "CircleCollider2D":
					vertices.Add(((CircleCollider2D)collider).offset);
					vertices.Add(new Vector2(((CircleCollider2D)collider).radius, 0));
					break;
				case "PolygonCollider2D":
					vertices.AddRange(((PolygonCollider2D)collider).points);
					break;
				case "EdgeCollider2D":
					vertices.AddRange(((EdgeCollider2D)collider).points);
					break;
			}
			isTrigger = collider.isTrigger;
		}
		/// <summary>
		/// The shallow copy shares the vertices list with the original.
		/// </summary>
		public Collider Clone() { return (Collider)MemberwiseClone(); }
	}

	[System.Serializable]
	public class DecorNode : IXNode
	{
		public Vector2 position;
		public float rotation;

		public Sprite sprite;

		public string prefabName;

		public Vector3 Position
		{
			get { return position; }
			set { position = value; }
		}

		/// <summary>
		/// The copy shares the Sprite object with the original.
		/// </summary>
		public DecorNode Clone() { return (DecorNode)MemberwiseClone(); }
	}

	[System.Serializable]
	public class ObjectNode : IXNode
	{
		public Vector2 position;
		public float rotation;
		public Collider collider;
		public float rigidBodyMass;

		public bool isKinematic;
		public bool immortal;

		public List<DecorNode> decors;
		public string prefabName;

		public string tag = "Untagged";
		public Audio.Action destroySound;
		public string layer = "Default";

		public Pool.Particles particle;

		public float damage;
		public float health;
		public float explosionForce;
		public float explosionRadius;

		public List<string> scraps = new List<string>();

		public Vector3 Position
		{
			get { return position; }
			set { position = value; }
		}

		/// <summary>
		/// Builds new decor and scrap lists with cloned decors; collider, decors and scraps must be
		/// non-null, and the cloned collider still shares its vertex list.
		/// </summary>
		public ObjectNode Clone()
		{
			ObjectNode o = new ObjectNode();
			o.position = position;
			o.rotation = rotation;
			o.collider = collider.Clone();
			o.rigidBodyMass = rigidBodyMass;
			o.decors = new List<DecorNode>();

			o.prefabName = prefabName;
			foreach (DecorNode d in decors)
			{
				o.decors.Add(d.Clone());
			}

			o.scraps = new List<string>();
			foreach (string s in scraps)
			{
				o.scraps.Add(s);
			}

			o.isKinematic = isKinematic;
			o.immortal = immortal;
			o.damage = damage;
			o.health = health;
			o.tag = tag;

			// destroySound and particle are copied by plain assignment.
			o.destroySound = destroySound;
			o.layer = layer;
			o.particle = particle;
			o.explosionForce = explosionForce;
			o.explosionRadius = explosionRadius;
			return o;
		}
	}

	[System.Serializable]
	public class CollectibleNode : IXNode
	{
		public CollectibleItem.Type collectibleType;
		public int amount;
		public Sprite sprite;
		public Collider collider;
		public Vector2 position;
		public float rotation;

		public string prefabName;

		public string clipName;

		public Vector3 Position
		{
			get { return position; }
			set { position = value; }
		}

		/// <summary>
		/// The copy shares its Sprite and Collider objects with the original.
		/// </summary>
		public CollectibleNode Clone() { return (CollectibleNode)MemberwiseClone(); }
	}

	[System.Serializable]
	public class EnemyNode : IXNode
	{
		public Vector2 position;
		public float rotation;
		public string name = string.Empty;

		/// <summary>
		/// Defaults of 1 are passed as-is by EnemyGenerator.SpawnNode to the controller's
		/// multipliers.
		/// </summary>
		public float healthMultipl = 1f;
		public float damageMultipl = 1f;

		public Vector3 Position
		{
			get { return position; }
			set { position = value; }
		}

		/// <summary>
		/// Copies all five fields explicitly into a new node.
		/// </summary>
		public EnemyNode Clone()
		{
			return new EnemyNode()
			{
				name = this.name,
				position = this.position,
				rotation = this.rotation,
				healthMultipl = this.healthMultipl,
				damageMultipl = this.damageMultipl
			};
		}
	}

	[System.Serializable]
	public class TriggerNode : IXNode
	{
		public Vector2 position;
		public Collider collider;

		public string method;

		public string tag = "Untagged";

		public Vector3 Position
		{
			get { return position; }
			set { position = value; }
		}

		public TriggerNode Clone() { return (TriggerNode)MemberwiseClone(); }
	}

	[System.Serializable]
	public class OtherPrefabNode : IXNode
	{
		public string name;
		public Vector2 position;

		public Vector3 Position
		{
			get { return position; }
			set { position = value; }
		}

		public OtherPrefabNode Clone() { return (OtherPrefabNode)MemberwiseClone(); }
	}

	[System.Serializable]
	public class PatternNode
	{
		public bool isRandom;
		public string name = string.Empty;

		public List<GroundNode> grounds = new List<GroundNode>();
		public List<DecorNode> decors = new List<DecorNode>();
		public List<ObjectNode> objects = new List<ObjectNode>();
		public List<CollectibleNode> collectibles = new List<CollectibleNode>();
		public List<EnemyNode> enemies = new List<EnemyNode>();
		public List<TriggerNode> triggers = new List<TriggerNode>();
		public List<OtherPrefabNode> otherPrefabs = new List<OtherPrefabNode>();

		public List<string> randomNames = new List<string>();

		public PatternNode() { }

		/// <summary>
		/// Each list gets fresh per-element clones, but each element's clone is only as deep as its
		/// own Clone method.
		/// </summary>
		public PatternNode Clone()
		{
			PatternNode p = new PatternNode();
			p.name = name;
			p.isRandom = isRandom;

			foreach (string s in randomNames)
			{
				// string.Clone returns the same instance, so this copies the reference.
				p.randomNames.Add((string)s.Clone());
			}

			foreach (GroundNode g in grounds)
			{
				p.grounds.Add(g.Clone());
			}

			foreach (DecorNode d in decors)
			{
				p.decors.Add(d.Clone());
			}

			foreach (ObjectNode o in objects)
			{
				p.objects.Add(o.Clone());
			}

			foreach (CollectibleNode c in collectibles)
			{
				p.collectibles.Add(c.Clone());
			}

			foreach (EnemyNode e in enemies)
			{
				p.enemies.Add(e.Clone());
			}

			foreach (TriggerNode t in triggers)
			{
				p.triggers.Add(t.Clone());
			}

			foreach (OtherPrefabNode o in otherPrefabs)
			{
				p.otherPrefabs.Add(o.Clone());
			}

			return p;
		}
	}

	[System.Serializable]
	public class LevelNode
	{
		/// <summary>
		/// All patterns, that need to be loaded at runtime
		/// </summary>
		public List<string> patternNames = new List<string>();
	}

	[System.Serializable]
	public class ScrapDynamic
	{
		public string name;
		public Collider collider;
		public Sprite sprite;

		public ScrapDynamic() { }

		public ScrapDynamic Clone() { return (ScrapDynamic)MemberwiseClone(); }
	}

	[System.Serializable]
	public class ScrapsDynamicSettings
	{
		public List<ScrapDynamic> list = new List<ScrapDynamic>();

		public ScrapsDynamicSettings() { }

		public ScrapsDynamicSettings Clone()
		{
			ScrapsDynamicSettings s = new ScrapsDynamicSettings();
			foreach (ScrapDynamic sd in list)
			{
				// Each ScrapDynamic copy shares its Collider and Sprite with the original.
				s.list.Add(sd.Clone());
			}
			return s;
		}
	}

	[System.Serializable]
	public class EndlessAISettings
	{
		public string AIName = "Name";
		public Vector2 Area = Vector2.zero;

		public float HealthMultiplier = 1.0f;
		public float DamageMultiplier = 1.0f;
		public float AppearenceProbability = 0.5f;

		public EndlessAISettings() { }
	}

	[System.Serializable]
	public class EndlessAIMaxPerDistance
	{
		public Vector2 Area = Vector2.zero;
		public int MaxCount = 1;

		public EndlessAIMaxPerDistance() { }
	}

	[System.Serializable]
	public class EndlessAIs
	{
		public List<EndlessAISettings> settings = new List<EndlessAISettings>();
		public List<EndlessAIMaxPerDistance> maxPerDistance = new List<EndlessAIMaxPerDistance>();

		public EndlessAIs() { }
	}

	#region Comparers

	/// <summary>
	/// One comparer for several node types, ordering them by ascending x.
	/// </summary>
	public class PositionComparer : IComparer<GroundNode>, IComparer<DecorNode>, IComparer<ObjectNode>, IComparer<PatternNode>, IComparer<EnemyNode>, IComparer<TriggerNode>
	{
		public int Compare(GroundNode t1, GroundNode t2)
		{
			return t1.position.x.CompareTo(t2.position.x);
		}

		public int Compare(DecorNode d1, DecorNode d2)
		{
			return d1.position.x.CompareTo(d2.position.x);
		}

		public int Compare(ObjectNode o1, ObjectNode o2)
		{
			return o1.position.x.CompareTo(o2.position.x);
		}

		public int Compare(PatternNode p1, PatternNode p2)
		{
			// Patterns compare by their first ground's x, so each pattern needs at least one
			// ground or the indexer throws.
			return p1.grounds[0].position.x.CompareTo(p2.grounds[0].position.x);
		}

		public int Compare(EnemyNode e1, EnemyNode e2)
		{
			return e1.position.x.CompareTo(e2.position.x);
		}

		public int Compare(TriggerNode t1, TriggerNode t2)
		{
			return t1.position.x.CompareTo(t2.position.x);
		}

	}
	#endregion
}
