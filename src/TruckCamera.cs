using UnityEngine;

/// <summary>
/// Follows its target at an offset.
/// </summary>
public class TruckCamera : MonoBehaviour
{
	public Transform target;
	public Vector3 offset;
	
	void LateUpdate()
	{
		if (target) {
			transform.position = target.position + offset;
		}
	}
}
