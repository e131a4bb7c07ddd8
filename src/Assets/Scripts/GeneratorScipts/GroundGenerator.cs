/*
 * Streams terrain segments along x from pending node descriptions into a pool of reusable hill
 * objects. Init fills stackNodes with inactive instances, and Restart loads rStack with
 * descriptions so the first one is on top. Each Update returns segments whose right end has passed
 * leftActivationPoint to the pool, then spawns pending ones whose start has reached
 * rightActivationPoint. SpawnNode takes a pooled Ground, applies the description's position and
 * curve points, and rebuilds its mesh. RemoveObject and PushToRight both return it to the pool,
 * but PushToRight also puts its description back on rStack so it can spawn again.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using GameNode;

public class GroundGenerator : GeneratorBase<GameNode.GroundNode ,GroundGenerator.Ground> {
    
    /// <summary>
    /// Pairs a pooled hill node with its description. decor is the first EasyHill2DNode below node
    /// other than node itself, since GetComponentsInChildren also returns the component on the
    /// object itself. gameObject is assigned only when such a child exists.
    /// </summary>
    public class Ground : IANode{
        public EasyHill2DNode node;
        public EasyHill2DNode decor;
        public GameNode.GroundNode gNode;

        public Ground(){}
        public Ground(EasyHill2DNode p_node, GameNode.GroundNode p_gNode=null ){
            node = p_node;
            var decors = p_node.GetComponentsInChildren<EasyHill2DNode>();
            foreach(var d in decors){
                if(d!=p_node){
                    decor = d;
                    gameObject = p_node.gameObject;
                    break;
                }
            }
            
            gNode = p_gNode;
        }
        public GameObject gameObject{get; set;}
    }

    public GroundGenerator(){}

    public override void Update(){
        for(int i=0;i<activeNodes.Count;i++){
            var node = activeNodes[i];
            // left
            if(node.node.transform.position.x+node.node.p3.x < leftActivationPoint){
                RemoveObject(node);
                // RemoveObject takes the node out of activeNodes, so the index steps back to visit
                // the element that shifted into slot i.
                i--;
            }/*remove left*/else{
            }
        }

        //add right
        if(rStack.Count > 0){
            // rStack holds descriptions with the nearest on top, so spawning stops at the first
            // one still beyond rightActivationPoint.
            while(rStack.Peek().position.x <= rightActivationPoint){
                activeNodes.Add( SpawnNode(rStack.Pop()) );
                // Peek on an empty Stack throws, so the loop ends as soon as the last description
                // is used.
                if(rStack.Count == 0)
                    break;
            }
        }/*add right*/
    }

    public override void Init(Transform parent, UnityEngine.Object instance, Camera followCamera, float distance, int stackLength){
        this.followCamera = followCamera;
        instanceObject = instance;
        parentTransform = parent;
        this.distance = distance;
        //init stack nodes
        for (int i = 0; i < stackLength; i++) {
            var go = UnityEngine.Object.Instantiate(instanceObject) as GameObject;
            var node = go.GetComponent<EasyHill2DNode>();
            node.transform.parent = parentTransform;
            node.gameObject.name = node.gameObject.name.Replace("(Clone)",string.Empty);
            var meshes = node.gameObject.GetComponentsInChildren<MeshFilter>();
            foreach(var m in meshes){
                // Each MeshFilter gets its own new Mesh, so pooled copies never share a mesh.
                m.mesh = new Mesh();
            }
            node.gameObject.SetActive(false);
            stackNodes.Push(new Ground(node));
        }
    }

    public override void Restart(List<GameNode.GroundNode> list){
        rStack.Clear();
        while(activeNodes.Count>0){
            // RemoveObject removes the node from activeNodes, so the list shrinks until it is
            // empty.
            RemoveObject(activeNodes[0]);
        }

        // Pushed in reverse so list[0] ends up on top and is the first one Update spawns.
        for(int i = list.Count-1; i>=0;i--){
            rStack.Push(list[i]);
        }
    }

    #region STACK

    protected override Ground GetFreeObject(){
        // The pool grows by one instance on demand, prepared the same way as in Init.
        if(stackNodes.Count == 0){
            Debug.LogWarning("Stack of ground nodes is empty!!! Instantiate new one.");
            var go = UnityEngine.Object.Instantiate(instanceObject) as GameObject;
            var node = go.GetComponent<EasyHill2DNode>();
            node.transform.parent = parentTransform;
            node.gameObject.name = node.gameObject.name.Replace("(Clone)",string.Empty);
            var meshes = node.gameObject.GetComponentsInChildren<MeshFilter>();
            foreach(var m in meshes){
                m.mesh = new Mesh();
            }
            node.gameObject.SetActive(false);
            stackNodes.Push(new Ground(node));
        }

        return stackNodes.Pop();
    }

    #endregion

    #region SPAWN/REMOVE

    //SPAWN
    protected override Ground SpawnNode(GameNode.GroundNode xml){
        var node = GetFreeObject();
        node.node.transform.position = xml.position;
        node.node.p1 = xml.P1;
        node.node.p2 = xml.P2;
        node.node.p3 = xml.P3;
        // Every segment uses 3 elements and a segment height of -80, whatever the description
        // says.
        node.node.elementNumber = 3;
        node.node.segmentHeight = -80;

        node.node.gameObject.SetActive(true);  
        node.node.calculateMesh();
        node.node.SnapChildren();
        node.gNode = xml;
        return node;
    }

    //REMOVE
    protected override void RemoveObject(Ground node){
        node.node.gameObject.SetActive(false);
        stackNodes.Push(node);
        activeNodes.Remove(node);
    }

    protected override void PushToRight(Ground node){
        node.node.gameObject.SetActive(false);
        activeNodes.Remove(node);
        stackNodes.Push(node);
        // Unlike RemoveObject, this puts the description back on rStack, so the segment respawns
        // when it comes back into range.
        rStack.Push(node.gNode);
    }
    #endregion
}
