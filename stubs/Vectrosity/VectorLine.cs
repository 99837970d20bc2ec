// Stand-in for the Vectrosity line renderer: a line keeps its points, colour and width; nothing is drawn.
using System;
using UnityEngine;

namespace Vectrosity
{
	public enum Joins { None, Fill, Weld }
	public enum EndCap { None, Front, Back, Both, Mirror }

	public class VectorLine
	{
		public Vector3[] points3;
		public Color color = Color.white;
		public float lineWidth;
		public bool active = true;
		public string endCap;
		public int depth;
		public Joins joins;
		public GameObject vectorObject;

		public VectorLine(string name, Vector3[] points, Material material, float width) : this(name, points, Color.white, material, width) { }

		public VectorLine(string name, Vector3[] points, Color color, Material material, float width)
		{
			points3 = points;
			this.color = color;
			lineWidth = width;
			vectorObject = new GameObject(name);
		}

		/// <summary>Puts the points evenly on a circle around origin, in the plane facing up.</summary>
		public void MakeCircle(Vector3 origin, Vector3 up, float radius)
		{
			Vector3 a = Vector3.Cross(up, Vector3.forward);
			if (a == Vector3.zero) a = Vector3.Cross(up, Vector3.right);
			a = a.normalized;
			Vector3 b = Vector3.Cross(up.normalized, a);
			for (int i = 0; i < points3.Length; i++)
			{
				double angle = 2 * Math.PI * i / points3.Length;
				points3[i] = origin + (a * (float)Math.Cos(angle) + b * (float)Math.Sin(angle)) * radius;
			}
		}

		public void ZeroPoints()
		{
			for (int i = 0; i < points3.Length; i++) points3[i] = Vector3.zero;
		}

		public void SetColor(Color c) { color = c; }
		public void Draw3D() { }
		/// <summary>
		/// Registers nothing, unlike Vectrosity, which stores the cap under this name for lines
		/// whose endCap names it; here endCap is only kept as a string.
		/// </summary>
		public static void SetEndCap(string name, EndCap capType, Material material, Texture2D endTexture, Texture2D frontTexture) { }
	}
}
