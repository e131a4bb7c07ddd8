/*
 * Pools GameObjects for collectible entries the same way the decor pool does. On spawn it also
 * copies the entry's type and amount to its CollectibleItem, sets up one 2D collider from the
 * entry's collider data, and plays a sprite animation clip when the entry names one. Restart
 * returns all active objects to the pool and refills rStack from the list. RemoveObject and
 * PushToRight both return objects to the pool with every collider disabled, and PushToRight also
 * puts the entry back on rStack. Each Collectible holds its components, which are looked up once
 * when it is created.
 */
using Lorvizo.InAppPurchases;
using System.Collections.Generic;
using UnityEngine;

public class CollectibleGenerator : GeneratorBase<GameNode.CollectibleNode, CollectibleGenerator.Collectible> {
    /// <summary>
    /// Sprite collections cached by asset name, so each one is loaded only once and shared by all
    /// collectibles.
    /// </summary>
    Dictionary<string, tk2dSpriteCollectionData> spriteCollectionData = new Dictionary<string, tk2dSpriteCollectionData>();

    public override void Init(Transform parent, Object instance, Camera followCamera, float distance, int stackLength) {
        this.followCamera = followCamera;
        instanceObject = instance;
        parentTransform = parent;
        this.distance = distance;

        for (int i = 0; i < stackLength; i++) {
            GameObject go = Instantiate(instanceObject) as GameObject;
            go.transform.parent = parent;
            go.name = go.name.Replace("(Clone)", string.Empty);
            go.SetActive(false);
            stackNodes.Push(new Collectible(go, null));
        }
    }

    protected override Collectible GetFreeObject() {
        // When the pool is empty, a warning is logged and one object is added, so the Pop below
        // always has something to return.
        if (stackNodes.Count == 0) {
            Debug.LogWarning("No free collectibles in stack!!! Create new one");
            GameObject go = Instantiate(instanceObject) as GameObject;
            go.transform.parent = parentTransform;
            go.name = go.name.Replace("(Clone)", string.Empty);
            go.gameObject.SetActive(false);
            stackNodes.Push(new Collectible(go, null));
        }
        return stackNodes.Pop();
    }

    protected override Collectible SpawnNode(GameNode.CollectibleNode xml) {
        Collectible sn = GetFreeObject();
        // Only x and y are copied, so the spawned object's z is always 0.
        sn.gameObject.transform.position = new Vector3(xml.position.x, xml.position.y);
        sn.gameObject.transform.eulerAngles = Vector3.forward * xml.rotation;

        if (!spriteCollectionData.ContainsKey(xml.sprite.collection) && xml.sprite.collection != string.Empty) {
            tk2dSpriteCollectionData data = tk2dSystem.LoadResourceByName<tk2dSpriteCollectionData>(xml.sprite.collection);
            spriteCollectionData.Add(data.assetName, data);
        }
        sn.sprite.SetSprite(spriteCollectionData[xml.sprite.collection], xml.sprite.id);
        sn.sprite.GetComponent<Renderer>().sortingLayerName = xml.sprite.sortingLayer;
        sn.sprite.GetComponent<Renderer>().sortingOrder  = xml.sprite.sortingOrder;

        sn.sprite.scale = xml.sprite.scale;

        sn.node = xml;
        sn.script.objectType = xml.collectibleType;
        sn.script.amount = xml.amount;

        // What vertices means depends on the collider type. Polygon and edge colliders use the
        // whole list as points. Circle and box colliders use entry 0 as the offset, and entry 1 as
        // the radius (its x only) or the size. An unknown type leaves every collider disabled.
        switch (xml.collider.colliderType) {
            case "PolygonCollider2D":
                sn.poly.points = xml.collider.vertices.ToArray();
                sn.poly.enabled = true;
                break;
            case "CircleCollider2D":
                // Example: vertices (0.5, 0) and (0.3, 0) give a circle offset by (0.5, 0) with
                // radius 0.3.
                sn.circle.offset = xml.collider.vertices[0];
                sn.circle.radius = xml.collider.vertices[1].x;
                sn.circle.enabled = true;
                break;
            case "EdgeCollider2D":
                sn.edge.points = xml.collider.vertices.ToArray();
                sn.edge.enabled = true;
                break;
            case "BoxCollider2D":
                sn.box.offset = xml.collider.vertices[0];
                sn.box.size = xml.collider.vertices[1];
                sn.box.enabled = true;
                break;
        }
        // The animator runs only for entries that name a clip. Otherwise it is disabled, which
        // also stops any clip left over from the object's previous use.
        sn.animator.enabled = (sn.node.clipName != null);
        if (sn.node.clipName != null)
            sn.animator.Play(sn.node.clipName);

        sn.gameObject.SetActive(true);

        return sn;
    }

    public override void Restart(List<GameNode.CollectibleNode> list) {
        rStack.Clear();
        // The loop ends because RemoveObject takes each object out of activeNodes.
        while (activeNodes.Count > 0) {
            RemoveObject(activeNodes[0]);
        }
        // The reverse walk leaves the list's first entry on top of rStack, so it pops first.
        for (int i = list.Count - 1; i >= 0; i--) {
            if (!spriteCollectionData.ContainsKey(list[i].sprite.collection) && list[i].sprite.collection != string.Empty) {
                tk2dSpriteCollectionData data = tk2dSystem.LoadResourceByName<tk2dSpriteCollectionData>(list[i].sprite.collection);
                spriteCollectionData.Add(data.assetName, data);
            }

            // Entries with an empty collection name are logged and never pushed, so they are never
            // spawned.
            if (list[i].sprite.collection != string.Empty) {
                rStack.Push(list[i]);
            }
            else {
                Debug.LogError("Some sprite in static/decor collection is not loadable!");
            }
        }
    }

    protected override void RemoveObject(Collectible node) {
        node.gameObject.SetActive(false);
        // All four colliders are switched off, so when the object is reused only the collider its
        // next entry enables is active.
        node.box.enabled = node.edge.enabled = node.circle.enabled = node.poly.enabled = false;
        stackNodes.Push(node);
        activeNodes.Remove(node);
    }

    protected override void PushToRight(Collectible node) {
        node.gameObject.SetActive(false);
        node.box.enabled = node.edge.enabled = node.circle.enabled = node.poly.enabled = false;
        activeNodes.Remove(node);
        stackNodes.Push(node);
        // The entry goes back on rStack so it can be spawned again; RemoveObject does not do this.
        rStack.Push(node.node);
    }

    /// <summary>
    /// Pool item. node is null while the object is pooled. Each component reference is looked up
    /// once in the constructor, so a prefab without that component leaves the field null.
    /// </summary>
    public class Collectible : IANode {
        public tk2dSprite sprite;
        public CircleCollider2D circle;
        public BoxCollider2D box;
        public EdgeCollider2D edge;
        public PolygonCollider2D poly;
        public GameNode.CollectibleNode node;
        public CollectibleItem script;
        public tk2dSpriteAnimator animator;

        public Collectible(GameObject go, GameNode.CollectibleNode p_node) {
            node = p_node;
            gameObject = go;
            sprite = go.GetComponent<tk2dSprite>();
            circle = go.GetComponent<CircleCollider2D>();
            box = go.GetComponent<BoxCollider2D>();
            edge = go.GetComponent<EdgeCollider2D>();
            poly = go.GetComponent<PolygonCollider2D>();
            script = go.GetComponent<CollectibleItem>();
            animator = go.GetComponent<tk2dSpriteAnimator>();
        }

        public GameObject gameObject { get; set; }


    }
}
