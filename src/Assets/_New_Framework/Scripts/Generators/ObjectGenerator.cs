/*
 * Pools and places physics objects described by ObjectNode data, each with optional decor sprites.
 * Init pre-creates disabled clones of the object prefab, plus three times as many decor clones
 * from the Object_Decor resource. GetFreeObject and GetFreeDecor pop from those pools and add one
 * clone when a pool is empty. SpawnNode copies a node's transform, physics, actor stats, collider
 * shape and decors onto a pooled object and activates it. RemoveObject and PushToRight return the
 * object and its decors to the pools, and PushToRight also puts the node back onto rStack so it
 * can spawn again.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ObjectGenerator : GeneratorBase<GameNode.ObjectNode, ObjectGenerator.SimpleObject>
{
    /// <summary>
    /// Wraps one pooled object and caches its four 2D colliders, Rigidbody2D and ObjectActor, so
    /// spawning needs no component lookups; SpawnNode enables only the collider its node names.
    /// </summary>
    public class SimpleObject : IANode
    {
        public GameObject gameObject { get; set; }
        public CircleCollider2D circle;
        public BoxCollider2D box;
        public EdgeCollider2D edge;
        public PolygonCollider2D poly;
        public GameNode.ObjectNode node;
        public Rigidbody2D rigidBody2D;
        public ObjectActor actor;
        /// <summary>
        /// Decor instances currently parented to this object; RemoveObject and PushToRight drain
        /// the list back into decorStack.
        /// </summary>
        public List<Decor> decors = new List<Decor>();

        /// <summary>
        /// Pooling passes a null node, and SpawnNode sets the real one later. Components the prefab
        /// lacks are cached as null.
        /// </summary>
        public SimpleObject(GameObject go, GameNode.ObjectNode p_node)
        {
            node = p_node;
            gameObject = go;
            circle = go.GetComponent<CircleCollider2D>();
            box = go.GetComponent<BoxCollider2D>();
            edge = go.GetComponent<EdgeCollider2D>();
            poly = go.GetComponent<PolygonCollider2D>();
            rigidBody2D = go.GetComponent<Rigidbody2D>();
            actor = go.GetComponent<ObjectActor>();
        }
    }

    /// <summary>
    /// A pooled sprite child whose cached tk2dSprite is reconfigured for each decor node in
    /// SpawnNode.
    /// </summary>
    public class Decor
    {
        public GameObject gameObject;
        public tk2dSprite sprite;


        public Decor() { }

        public Decor(GameObject go, GameNode.DecorNode p_node)
        {
            gameObject = go;
            sprite = go.GetComponent<tk2dSprite>();
        }
    }

    /// <summary>
    /// Loaded sprite collections keyed by asset name, filled by Restart ahead of time and by
    /// SpawnNode on demand.
    /// </summary>
    private Dictionary<string, tk2dSpriteCollectionData> spriteCollectionData = new Dictionary<string, tk2dSpriteCollectionData>();
    /// <summary>
    /// Inactive decor clones, parented to parentTransform while idle.
    /// </summary>
    private Stack<Decor> decorStack = new Stack<Decor>();
    private GameObject decorInstance;

    public ObjectGenerator()
    {

    }

    public override void Init(Transform parent, UnityEngine.Object instance, Camera followCamera, float distance, int stackLength)
    {
        this.followCamera = followCamera;
        this.instanceObject = instance;
        this.parentTransform = parent;
        this.distance = distance;

        // Each clone has "(Clone)" stripped from its name and starts inactive, so only SpawnNode
        // makes it visible.
        for (int i = 0; i < stackLength; ++i)
        {
            GameObject go = (UnityEngine.Object.Instantiate(this.instanceObject) as GameObject);
            go.transform.parent = parent;
            go.name = go.name.Replace("(Clone)", string.Empty);
            go.SetActive(false);
            this.stackNodes.Push(new SimpleObject(go, null));
        }

        decorInstance = Resources.Load("Object_Decor") as GameObject;
        // The decor pool holds three per object, so a stackLength of 20 gives 60 decor clones;
        // GetFreeDecor adds more when needed.
        for (int i = 0; i < stackLength * 3; ++i)
        {
            GameObject go = UnityEngine.Object.Instantiate(decorInstance);
            go.transform.parent = parent;
            go.name = go.name.Replace("(Clone)", string.Empty);
            go.SetActive(false);
            decorStack.Push(new Decor(go, null));
        }
    }

    protected override SimpleObject GetFreeObject()
    {
        // When the pool is empty, one new clone is pushed and then popped at once, so this method
        // still returns an object.
        if (stackNodes.Count == 0)
        {
            Debug.LogWarning("No free objects in stack!!! Create new one");
            GameObject o = UnityEngine.Object.Instantiate(this.instanceObject) as GameObject;
            o.transform.parent = this.parentTransform;
            o.name = o.name.Replace("(Clone)", string.Empty);
            o.gameObject.SetActive(false);
            this.stackNodes.Push(new SimpleObject(o, null));
        }
        return stackNodes.Pop();
    }

    private Decor GetFreeDecor()
    {
        if (decorStack.Count == 0)
        {
            Debug.LogWarning("No free decors in objects in stack!!! Create new one");
            GameObject go = UnityEngine.Object.Instantiate(decorInstance);
            go.transform.parent = parentTransform;
            go.name = go.name.Replace("(Clone)", string.Empty);
            go.gameObject.SetActive(false);
            decorStack.Push(new Decor(go, null));
        }
        return decorStack.Pop();
    }

    protected override SimpleObject SpawnNode(GameNode.ObjectNode xml)
    {
        SimpleObject simple = GetFreeObject();

        // Only x and y come from the node, so z becomes 0; rotation is about the z axis only.
        simple.gameObject.transform.position = new Vector3(xml.position.x, xml.position.y);
        simple.gameObject.transform.eulerAngles = Vector3.forward * xml.rotation;
        simple.rigidBody2D.mass = xml.rigidBodyMass;
        simple.node = xml;
        simple.rigidBody2D.isKinematic = xml.isKinematic;
        // The actor runs only on non-kinematic objects.
        simple.actor.enabled = xml.isKinematic == false;
        simple.actor.immortal = xml.immortal;
        simple.gameObject.tag = xml.tag;
        simple.gameObject.layer = LayerMask.NameToLayer(xml.layer);
        simple.actor.Health = xml.health;
        simple.actor.onDestroySound = xml.destroySound;
        simple.actor._Particles = xml.particle;
        simple.actor.Damage = (int)xml.damage;
        simple.actor.ExplosionForce = xml.explosionForce;
        simple.actor.ExplosionRadius = xml.explosionRadius;

        
        // Vertex layout depends on the shape. Polygon and edge use every vertex; circle uses
        // vertices[0] as offset and vertices[1].x as radius; box uses vertices[0] as offset and
        // vertices[1] as size. Any other type string changes no collider.
        switch (xml.collider.colliderType)
        {
            case "PolygonCollider2D":
                simple.poly.points = xml.collider.vertices.ToArray();
                simple.poly.enabled = true;
                simple.poly.isTrigger = xml.collider.isTrigger;
                break;

            case "CircleCollider2D":
                simple.circle.offset = xml.collider.vertices[0];
                simple.circle.radius = xml.collider.vertices[1].x;
                simple.circle.enabled = true;
                simple.circle.isTrigger = xml.collider.isTrigger;
                break;

            case "EdgeCollider2D":
                simple.edge.points = xml.collider.vertices.ToArray();
                simple.edge.enabled = true;
                simple.edge.isTrigger = xml.collider.isTrigger;
                break;

            case "BoxCollider2D":
                simple.box.offset = xml.collider.vertices[0];
                simple.box.size = xml.collider.vertices[1];
                simple.box.enabled = true;
                simple.box.isTrigger = xml.collider.isTrigger;
                break;
        }

        // Each decor node takes one pooled decor, and its sprite collection is loaded and cached
        // here if it is not already in spriteCollectionData.
        for (int i = 0; i < simple.node.decors.Count; ++i)
        {
            Decor decor = GetFreeDecor();
            if (!spriteCollectionData.ContainsKey(simple.node.decors[i].sprite.collection))
            {
                tk2dSpriteCollectionData collectionData = tk2dSystem.LoadResourceByName<tk2dSpriteCollectionData>(simple.node.decors[i].sprite.collection);
                spriteCollectionData.Add(collectionData.assetName, collectionData);
            }
            decor.sprite.SetSprite(spriteCollectionData[simple.node.decors[i].sprite.collection], simple.node.decors[i].sprite.id);
            decor.sprite.GetComponent<Renderer>().sortingLayerName = simple.node.decors[i].sprite.sortingLayer;
            decor.sprite.GetComponent<Renderer>().sortingOrder = simple.node.decors[i].sprite.sortingOrder;
            decor.sprite.scale = simple.node.decors[i].sprite.scale;
            // World position and rotation are set before reparenting, so the decor keeps them once
            // it is under the object.
            decor.gameObject.transform.position = simple.node.decors[i].position;
            decor.gameObject.transform.eulerAngles = Vector3.forward * simple.node.decors[i].rotation;
            decor.gameObject.transform.parent = simple.gameObject.transform;
            simple.decors.Add(decor);
            decor.gameObject.SetActive(true);
        }

        // The actor is reused across spawns, so its scrap list is replaced rather than appended
        // to.
        simple.actor.scraps.Clear();
        simple.actor.scraps.AddRange(xml.scraps.ToArray());
        simple.gameObject.SetActive(true);
        return simple;
    }

    /// <summary>
    /// Returns every active object to the pool, preloads each decor's sprite collection, and pushes
    /// the list in reverse so list[0] ends up on top of rStack. A decor with an empty collection
    /// name is logged and skipped.
    /// </summary>
    public override void Restart(List<GameNode.ObjectNode> list)
    {
        this.rStack.Clear();
        // RemoveObject drops the entry from activeNodes, so this loop ends once every active
        // object is returned.
        while (activeNodes.Count > 0)
        {
            RemoveObject(activeNodes[0]);
        }

        for (var i = list.Count - 1; i >= 0; --i)
        {
            foreach (GameNode.DecorNode node in list[i].decors)
            {
                if (string.IsNullOrEmpty(node.sprite.collection))
                {
                    Debug.LogError("Some sprite in static/decor collection is not loadable!");
                }
                else
                {
                    if (!spriteCollectionData.ContainsKey(node.sprite.collection))
                    {
                        tk2dSpriteCollectionData collectionData = tk2dSystem.LoadResourceByName<tk2dSpriteCollectionData>(node.sprite.collection);
                        spriteCollectionData.Add(collectionData.assetName, collectionData);
                    }
                }
            }
            this.rStack.Push(list[i]);
        }
    }

    /// <summary>
    /// Decors are deactivated and reparented to parentTransform before being pooled, so they stop
    /// following this object. All four colliders are disabled so the next spawn enables only its
    /// own shape.
    /// </summary>
    protected override void RemoveObject(SimpleObject node)
    {
        node.gameObject.SetActive(false);
        while (node.decors.Count > 0)
        {
            node.decors[0].gameObject.SetActive(false);
            node.decors[0].gameObject.transform.parent = parentTransform;
            decorStack.Push(node.decors[0]);
            node.decors.RemoveAt(0);
        }
        node.box.enabled = node.poly.enabled = node.circle.enabled = node.edge.enabled = false;
        this.stackNodes.Push(node);
        this.activeNodes.Remove(node);
    }

    /// <summary>
    /// Recycles the object the same way as RemoveObject, then pushes its node data back onto
    /// rStack.
    /// </summary>
    protected override void PushToRight(SimpleObject node)
    {
        node.gameObject.SetActive(false);
        while (node.decors.Count > 0)
        {
            node.decors[0].gameObject.SetActive(false);
            node.decors[0].gameObject.transform.parent = parentTransform;
            decorStack.Push(node.decors[0]);
            node.decors.RemoveAt(0);
        }
        node.box.enabled = node.poly.enabled = node.circle.enabled = node.edge.enabled = false;
        this.activeNodes.Remove(node);
        this.stackNodes.Push(node);
        this.rStack.Push(node.node);
    }

}
