using UnityEngine;

/// <summary>
/// Layer, parenting and camera view helpers.
/// </summary>
public static class Utility
{
	public static bool IsInLayer(int layer, LayerMask mask)
	{
		return (mask.value & (1 << layer)) != 0;
	}

	/// <summary>
	/// Sets collisionLayer to the member named like the layer, or None when no member is.
	/// </summary>
	public static void SetCollisionLayer(int layer, ref CollisionLayers collisionLayer)
	{
		string layerName = LayerMask.LayerToName(layer);
		collisionLayer = CollisionLayers.None;
		foreach (CollisionLayers value in System.Enum.GetValues(typeof(CollisionLayers)))
		{
			if (value.ToString() == layerName)
			{
				collisionLayer = value;
			}
		}
	}

	/// <summary>
	/// Moves each child under parent, keeping its world pose.
	/// </summary>
	public static void SetParentToChilds(Transform[] children, Transform parent)
	{
		foreach (Transform child in children)
		{
			child.parent = parent;
		}
	}

	/// <summary>
	/// True when the collider's bounds are at least partly in the main camera's view.
	/// </summary>
	public static bool IsWithinCameraBounds(Collider collider)
	{
		return GeometryUtility.TestPlanesAABB(GeometryUtility.CalculateFrustumPlanes(Camera.main), collider.bounds);
	}
}
