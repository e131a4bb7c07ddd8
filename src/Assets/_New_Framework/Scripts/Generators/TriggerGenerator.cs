/*
 * Pools trigger objects that carry a GameTrigger script and four 2D colliders, and places them
 * from TriggerNode data. Init fills the pool with disabled clones, and GetFreeObject pops one or
 * creates a new clone when the pool is empty. SpawnNode sets position, method name, tag and
 * collider shape, then activates the object. RemoveObject and PushToRight disable the object and
 * its colliders and return it to the pool, and PushToRight also pushes its node back onto rStack.
 */
using System.Collections.Generic;
using UnityEngine;

public class TriggerGenerator : GeneratorBase<GameNode.TriggerNode, TriggerGenerator.TriggerObject>
{
    /// <summary>
    /// Caches the collider and GameTrigger components. The constructor deactivates the object, so a
    /// new TriggerObject stays idle until it is spawned.
    /// </summary>
    public class TriggerObject : IANode
    {
        public GameObject gameObject { get; set; }
        public CircleCollider2D circle;
        public BoxCollider2D box;
        public EdgeCollider2D edge;
        public PolygonCollider2D poly;
        public GameNode.TriggerNode node;
        public GameTrigger script;

        public TriggerObject(GameObject gameObject, GameNode.TriggerNode node)
        {
            this.gameObject = gameObject;
            this.node = node;

            circle = gameObject.GetComponent<CircleCollider2D>();
            box = gameObject.GetComponent<BoxCollider2D>();
            edge = gameObject.GetComponent<EdgeCollider2D>();
            poly = gameObject.GetComponent<PolygonCollider2D>();

            script = gameObject.GetComponent<GameTrigger>();

            this.gameObject.SetActive(false);
        }
    }

    public TriggerGenerator()
    {

    }

    public override void Init(Transform parent, UnityEngine.Object instance, Camera followCamera, float distance, int stackLength)
    {
        this.followCamera = followCamera;
        this.instanceObject = instance;
        this.parentTransform = parent;
        this.distance = distance;

        for (int i = 0; i < stackLength; ++i)
        {
            GameObject o = (UnityEngine.Object.Instantiate(this.instanceObject) as GameObject);
            o.transform.parent = parent;
            o.name = o.name.Replace("(Clone)", string.Empty);
            o.SetActive(false);
            this.stackNodes.Push(new TriggerObject(o, null));
        }
    }

    protected override TriggerObject GetFreeObject()
    {
        // When the pool is empty, one new clone is pushed and then popped at once, so a trigger is
        // still returned.
        if (stackNodes.Count == 0)
        {
            Debug.LogWarning("No free trigger objects in stack!!! Create new one");
            GameObject o = UnityEngine.Object.Instantiate(this.instanceObject) as GameObject;
            o.transform.parent = this.parentTransform;
            o.name = o.name.Replace("(Clone)", string.Empty);
            o.gameObject.SetActive(false);
            this.stackNodes.Push(new TriggerObject(o, null));
        }
        return stackNodes.Pop();
    }

    protected override TriggerObject SpawnNode(GameNode.TriggerNode xml)
    {
        TriggerObject triggerObject = GetFreeObject();

        triggerObject.gameObject.transform.position = new Vector3(xml.position.x, xml.position.y);
        triggerObject.node = xml;
        // The node's method string is handed to the GameTrigger script on every spawn.
        triggerObject.script.methodName = xml.method;
        // A null or empty tag becomes "Untagged".
        triggerObject.gameObject.tag = string.IsNullOrEmpty(xml.tag) ? "Untagged" : xml.tag;

        // Polygon and edge use every vertex; circle uses vertices[0] as offset and vertices[1].x
        // as radius; box uses vertices[0] as offset and vertices[1] as size. Any other type string
        // enables no collider.
        switch (xml.collider.colliderType)
        {
            case "PolygonCollider2D":
                triggerObject.poly.points = xml.collider.vertices.ToArray();
                triggerObject.poly.enabled = true;
                triggerObject.poly.isTrigger = xml.collider.isTrigger;
                break;

            case "CircleCollider2D":
                triggerObject.circle.offset = xml.collider.vertices[0];
                triggerObject.circle.radius = xml.collider.vertices[1].x;
                triggerObject.circle.enabled = true;
                triggerObject.circle.isTrigger = xml.collider.isTrigger;
                break;

            case "EdgeCollider2D":
                triggerObject.edge.points = xml.collider.vertices.ToArray();
                triggerObject.edge.enabled = true;
                triggerObject.edge.isTrigger = xml.collider.isTrigger;
                break;

            case "BoxCollider2D":
                triggerObject.box.offset = xml.collider.vertices[0];
                triggerObject.box.size = xml.collider.vertices[1];
                triggerObject.box.enabled = true;
                triggerObject.box.isTrigger = xml.collider.isTrigger;
                break;
        }

        triggerObject.gameObject.SetActive(true);
        return triggerObject;
    }

    /// <summary>
    /// RemoveObject drops each entry from activeNodes, which ends the loop. The list is then pushed
    /// in reverse so list[0] is popped first.
    /// </summary>
    public override void Restart(List<GameNode.TriggerNode> list)
    {
        this.rStack.Clear();
        while (activeNodes.Count > 0)
        {
            RemoveObject(activeNodes[0]);
        }
        for (var i = list.Count - 1; i >= 0; --i)
        {
            this.rStack.Push(list[i]);
        }
    }

    /// <summary>
    /// All colliders are disabled so the next spawn enables only the shape its node names.
    /// </summary>
    protected override void RemoveObject(TriggerObject node)
    {
        node.gameObject.SetActive(false);
        node.box.enabled = node.poly.enabled = node.circle.enabled = node.edge.enabled = false;
        this.stackNodes.Push(node);
        this.activeNodes.Remove(node);
    }

    /// <summary>
    /// Recycles the trigger the same way as RemoveObject, then pushes its node back onto rStack so
    /// it can be spawned again.
    /// </summary>
    protected override void PushToRight(TriggerObject node)
    {
        node.gameObject.SetActive(false);
        node.box.enabled = node.poly.enabled = node.circle.enabled = node.edge.enabled = false;
        this.activeNodes.Remove(node);
        this.stackNodes.Push(node);
        this.rStack.Push(node.node);
    }
}
