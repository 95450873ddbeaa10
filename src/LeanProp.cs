using UnityEngine;
/// <summary>
/// This funcitonality is not exposed to the developer, it merely acts as a data container
/// </summary>
public enum LeanProp {
	/// <summary>
	/// Values follow declared order, position 0 to color 9, so stored or compared integers depend
	/// on it.
	/// </summary>
	position, localPosition, x, y, z, localX, localY, localZ, scale, color
}
