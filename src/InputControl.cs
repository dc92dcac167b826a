using UnityEngine;

/// <summary>
/// The player's fire control: the fire button calls Fire, and the soldiers shoot back once
/// isFire is set.
/// </summary>
public class InputControl : MonoBehaviour {
	public static bool isFire;

	public void Fire()
	{
		isFire = true;
	}
}
