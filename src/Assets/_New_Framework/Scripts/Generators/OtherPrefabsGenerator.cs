/*
 * Spawns unpooled instances of named prefabs from Resources when their nodes come within reach.
 * InitCustom loads the prefabs, while Init only logs an error. Restart destroys live instances and
 * refills rStack with list[0] on top. Update pops nodes while the top one's x is at or left of
 * rightActivationPoint, and for each one instantiates the prefab whose name matches the node.
 */
using System.Collections.Generic;
using UnityEngine;

public class OtherPrefabsGenerator : GeneratorBase<GameNode.OtherPrefabNode, OtherPrefabsGenerator.OtherPrefab>
{
    public class OtherPrefab : IANode
    {
        public GameObject gameObject { get; set; }

        public OtherPrefab() { }

        public OtherPrefab(GameObject go)
        {
            gameObject = go;
        }
    }

    /// <summary>
    /// Prefab templates loaded in InitCustom and searched by name in SpawnNode.
    /// </summary>
    List<GameObject> allInstances = new List<GameObject>();

    public OtherPrefabsGenerator()
    {

    }

    public override void Init(Transform parent, UnityEngine.Object instance, Camera followCamera, float distance, int stackLength)
    {
        Debug.LogError("Don't use this initialization. Use InitCustom()");
    }

    /// <summary>
    /// Must be called instead of Init. instanceObject stays unset because each node picks its own
    /// prefab by name.
    /// </summary>
    public void InitCustom(Transform parent, Camera followCamera, float distance, int stackLength, params string[] prefabNames)
    {
        this.followCamera = followCamera;
        this.parentTransform = parent;
        this.distance = distance;
        foreach (var name in prefabNames)
        {
            allInstances.Add(Resources.Load<GameObject>(name));
        }
    }

    public override void Update()
    {
        if (this.rStack.Count > 0)
        {
            // Only the top node is checked, so a deeper node with a smaller x waits until the
            // nodes above it spawn; the count check below keeps Peek off an empty stack.
            while (this.rStack.Peek().Position.x <= this.rightActivationPoint)
            {
                this.activeNodes.Add(this.SpawnNode(this.rStack.Pop()));

                if (this.rStack.Count == 0)
                    break;
            }
        }
    }

    protected override OtherPrefab GetFreeObject()
    {
        return null;
    }

    protected override OtherPrefab SpawnNode(GameNode.OtherPrefabNode xml)
    {
        for (int i = 0; i < allInstances.Count; ++i)
        {
            // The first prefab with the node's name is used. With no match the method returns
            // null, and Update still adds that null to activeNodes.
            if (allInstances[i].name == xml.name)
            {
                GameObject go = GameObject.Instantiate(allInstances[i]);
                go.transform.parent = parentTransform;
                go.transform.position = xml.position;
                return new OtherPrefab(go);
            }
        }
        return null;
    }

    public override void Restart(List<GameNode.OtherPrefabNode> list)
    {
        //Clear all the nodes that are set to be spawned
        this.rStack.Clear();

        // Entries can be null when no prefab matched, so they are skipped before Destroy.
        activeNodes.ForEach(node => { if (node != null) Destroy(node.gameObject); });
        activeNodes.Clear();

        //Restart and refill the 'rStack' in order to later on spawn the nodes
        for (var i = list.Count - 1; i >= 0; --i)
        {
            this.rStack.Push(list[i]);
        }
    }

    protected override void RemoveObject(OtherPrefab node)
    {
    }

    protected override void PushToRight(OtherPrefab node)
    {
    }

}
