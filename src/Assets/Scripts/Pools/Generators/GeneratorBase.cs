/*
 * Abstract base for streaming pooled objects along x. Level records (xmlNode) sit in rStack until
 * they come within the camera's half-width plus distance, when the subclass's SpawnNode turns them
 * into scene objects (goNode). Active objects go to RemoveObject once inactive or left behind.
 * AddObjects collects new records in needToAddNodes, and LateUpdate moves them to rStack only once
 * it is empty, so a new batch never mixes with an older one. followCamera must be set before
 * Update runs, since both activation points read it.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using System;
using Lorvizo.Utilities;
using GameNode;

public abstract class GeneratorBase<xmlNode, goNode> : MonoBehaviour
	where xmlNode : IXNode
	where goNode : IANode
{
	#region Init
	protected List<xmlNode> needToAddNodes = new List<xmlNode>();
	/// <summary>
	/// Pending records, expected with the lowest x on top; Update only ever inspects the top.
	/// </summary>
	protected Stack<xmlNode> rStack = new Stack<xmlNode>();
	protected Stack<goNode> stackNodes = new Stack<goNode>();
	protected List<goNode> activeNodes = new List<goNode>();

	protected UnityEngine.Object instanceObject;
	protected Camera followCamera;
	protected Transform parentTransform;
	protected float distance;

	public abstract void Init(Transform parent, UnityEngine.Object instance, Camera followCamera, float distance, int stackLength);
	#endregion

	#region Update
	public virtual void Update()
	{
		// RemoveObject drops the current element from activeNodes, so --i revisits the index that
		// now holds the next element.
		for (int i = 0; i < activeNodes.Count; ++i)
		{
			goNode currentObject = activeNodes[i];

			if (!currentObject.gameObject.activeSelf)
			{
                RemoveObject(currentObject);
                --i;
			}
			else if (currentObject.gameObject.transform.position.x < leftActivationPoint)
            {
                RemoveObject(currentObject);
                --i;
            }
		}

		if (rStack.Count > 0)
		{
			// The check is strict here, so a node exactly at the right point waits a frame; the
			// break avoids Peek on an empty stack.
			while (rStack.Peek().Position.x < rightActivationPoint)
			{
				activeNodes.Add(SpawnNode(rStack.Pop()));
				if(rStack.Count == 0)
				{
					break;
				}
			}
		}
	}

	public virtual void LateUpdate()
	{
		if (rStack.Count == 0)
		{
			lock (needToAddNodes)
			{
				// Pushed from the end so needToAddNodes[0] lands on top of rStack.
				for (int i = needToAddNodes.Count - 1; i >= 0; i--)
				{
					rStack.Push(needToAddNodes[i]);
				}
				needToAddNodes.Clear();
			}
		}
	}
	#endregion

	#region Abstract functions
	protected abstract goNode GetFreeObject();
	protected abstract goNode SpawnNode(xmlNode xml);
	public abstract void Restart(List<xmlNode> list);
	protected abstract void RemoveObject(goNode node);
	protected abstract void PushToRight(goNode node);
	#endregion

	#region Point activate and deactivate functions
	/// <summary>
	/// Example: camera x 100, aspect 1.5, orthographicSize 10, distance 5 gives half-width 15 plus
	/// 5, so the left point is 80 and the right point is 120.
	/// </summary>
	protected virtual float leftActivationPoint
	{
		get 
		{ 
			return followCamera.transform.position.x - (followCamera.aspect * followCamera.orthographicSize + distance); 
		}
	}

	protected virtual float rightActivationPoint
	{
		get 
		{
			return followCamera.transform.position.x + (followCamera.aspect * followCamera.orthographicSize + distance); 
		}
	}
	#endregion

	public void AddObjects(List<xmlNode> list)
	{
		needToAddNodes.AddRange(list);
	}
}
