using UnityEngine;

/// <summary>
/// A gear that turns with the board.
/// </summary>
public class RotatingGear : MonoBehaviour
{
	public void rotate(float angle)
	{
		transform.localRotation = Quaternion.Euler(0, angle, 0);
	}
}
