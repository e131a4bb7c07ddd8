/*
 * Plain data for a pattern: ground curves of three points each, and named items with position and
 * rotation.
 */
using System.Collections.Generic; 
using UnityEngine;

namespace SerializableClasses
{ 
	public class curve
	{
		public Vector2 P1;
		public Vector2 P2;
		public Vector2 P3;
	}

	public class item
	{
		public float x;
		public float y;
		public float rotation;
		public string name;
	}

	public class Pattern
	{
		public string name;
		public List<curve> ground = new List<curve>();
		public List<item> items = new List<item>();
	}
}
