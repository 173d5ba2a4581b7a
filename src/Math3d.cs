/*
 * Projects a vector onto a plane by removing its part along the plane's normal; the result is
 * exact only when that normal has unit length.
 */
using UnityEngine;

public static class Math3d {
	public static Vector3 ProjectVectorOnPlane(Vector3 planeNormal, Vector3 vector) {
		return vector - Vector3.Dot(vector, planeNormal) * planeNormal;
	}
}
