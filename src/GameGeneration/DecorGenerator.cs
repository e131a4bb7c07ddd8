/*
 * Pools sprite GameObjects for decor entries. Init creates inactive clones up front, and SpawnNode
 * takes one from the pool, places it, gives it a tk2d sprite from a collection that is loaded on
 * first use and cached, then activates it. Restart returns every active object to the pool and
 * refills rStack with the entries still to spawn. RemoveObject and PushToRight both hand an object
 * back to the pool, and PushToRight also puts its entry back on rStack so it can be spawned later.
 */
using System.Collections.Generic;
using UnityEngine;

public class DecorGenerator : GeneratorBase<GameNode.DecorNode, DecorGenerator.Decor> {
    /// <summary>
    /// Cache of loaded sprite collections, keyed by each loaded collection's asset name, so a
    /// collection is loaded once and shared by every decor object that uses it.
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
            // Unity adds a "(Clone)" suffix to instantiated objects; it is stripped here so each
            // clone keeps the prefab's name.
            go.name = go.name.Replace("(Clone)", string.Empty);
            go.SetActive(false);
            stackNodes.Push(new Decor(go, null));
        }
    }

    protected override Decor GetFreeObject() {
        // An empty pool grows by one object, so the Pop below never runs on an empty stack.
        if (stackNodes.Count == 0) {
            GameObject go = Instantiate(instanceObject) as GameObject;
            go.transform.parent = parentTransform;
            go.name = go.name.Replace("(Clone)", string.Empty);
            go.gameObject.SetActive(false);
            stackNodes.Push(new Decor(go, null));
        }
        return stackNodes.Pop();
    }

    protected override Decor SpawnNode(GameNode.DecorNode xml) {
        Decor sn = GetFreeObject();
        sn.gameObject.transform.position = xml.position;
        // Rotation is about the z axis only: a rotation of 90 gives euler angles (0, 0, 90).
        sn.gameObject.transform.eulerAngles = Vector3.forward * xml.rotation;

        if (!spriteCollectionData.ContainsKey(xml.sprite.collection) && xml.sprite.collection != string.Empty) {
            tk2dSpriteCollectionData data = tk2dSystem.LoadResourceByName<tk2dSpriteCollectionData>(xml.sprite.collection);
            spriteCollectionData.Add(data.assetName, data);
        }
        sn.sprite.SetSprite(spriteCollectionData[xml.sprite.collection], xml.sprite.id);
        sn.sprite.GetComponent<Renderer>().sortingLayerName = xml.sprite.sortingLayer;
        sn.sprite.GetComponent<Renderer>().sortingOrder = xml.sprite.sortingOrder;

        sn.sprite.scale = xml.sprite.scale;

        // Links the pooled object to its entry so that PushToRight can push the same entry back
        // onto rStack.
        sn.node = xml;

        sn.gameObject.SetActive(true);
        return sn;
    }

    public override void Restart(List<GameNode.DecorNode> list) {
        rStack.Clear();
        // RemoveObject takes the object out of activeNodes, so index 0 holds a different object on
        // each pass and the loop ends once the list is empty.
        while (activeNodes.Count > 0) {
            RemoveObject(activeNodes[0]);
        }
        // Walks the list backwards so its first entry ends up on top of rStack: for A, B, C the
        // pushes are C, B, A, so A pops first.
        for (int i = list.Count - 1; i >= 0; i--) {
            if (!spriteCollectionData.ContainsKey(list[i].sprite.collection) && list[i].sprite.collection != string.Empty) {
                tk2dSpriteCollectionData data = tk2dSystem.LoadResourceByName<tk2dSpriteCollectionData>(list[i].sprite.collection);
                spriteCollectionData.Add(data.assetName, data);
            }

            // Entries with an empty collection name are logged and left off rStack, so they are
            // never spawned.
            if (list[i].sprite.collection != string.Empty) {
                rStack.Push(list[i]);
            } else {
                Debug.LogError("Some sprite in static/decor collection is not loadable!");
            }
        }
    }

    protected override void RemoveObject(Decor node) {
        node.gameObject.SetActive(false);
        stackNodes.Push(node);
        activeNodes.Remove(node);
    }

    protected override void PushToRight(Decor node) {
        node.gameObject.SetActive(false);
        activeNodes.Remove(node);
        stackNodes.Push(node);
        // Unlike RemoveObject, this puts the entry back onto rStack so it can be spawned again.
        rStack.Push(node.node);
    }

    /// <summary>
    /// Pool item. node is null while the object waits unused in the pool, and the parameterless
    /// constructor leaves every field unset.
    /// </summary>
    public class Decor : IANode {
        public tk2dSprite sprite;
        public GameNode.DecorNode node;

        public Decor() { }
        public Decor(GameObject go, GameNode.DecorNode p_node) {
            node = p_node;
            gameObject = go;
            sprite = go.GetComponent<tk2dSprite>();
        }

        public GameObject gameObject { get; set; }
    }
}
