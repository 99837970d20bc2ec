using UnityEngine;

/// <summary>
/// Ground-plane helpers: a Vector2 holds x and z.
/// </summary>
public static class ExtendedMonoBehavior
{
	public static Vector2 V2(this Vector3 v) {
		return new Vector2(v.x, v.z);
	}
	
	public static Vector3 V3(this Vector2 v, float y) {
		return new Vector3(v.x, y, v.y);
	}
	
	public static Vector3 SetY(this Vector3 v, float y) {
		return new Vector3(v.x, y, v.z);
	}
}
