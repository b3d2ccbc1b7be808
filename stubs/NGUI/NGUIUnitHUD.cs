// Replacement for NGUIUnitHUD (an NGUI add-on), written from its caller in src/ (NewHealthInfo): keeps a HUD element at its target's position plus an offset.
using UnityEngine;

public class NGUIUnitHUD : MonoBehaviour
{
	public Transform target;
	public Vector3 offset;

	void LateUpdate()
	{
		if (target != null) transform.position = target.position + offset;
	}
}
