/*
 * Makes a gem follow the mouse over surfaces in the mask and changes its mesh to match a gem
 * color.
 */
using UnityEngine;

public class HoldedGem : MonoBehaviour {
	public Mesh meshRed;
	public Mesh meshGreen;
	public Mesh meshBlue;
	public Mesh meshYellow;

	public LayerMask mask;
	public float offset;

	// Update is called once per frame
	void Update () {
		RaycastHit hit = new RaycastHit();
		// If the ray hits nothing within 1000 units, the gem keeps its last position.
		if(Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 1000.0f, mask))
		{
			Vector3 pos = hit.point;
			// Raises the gem to a fixed height and shifts it along z by 0.4 times that offset.
			pos.y = offset;
			pos.z += offset * 0.4f;
			transform.position = pos;
		}
	}

	public void setColor(GemColor color) {
		MeshFilter filter = GetComponentInChildren<MeshFilter>();

		switch(color) {
		case GemColor.Red: filter.mesh = meshRed; break;
		case GemColor.Green: filter.mesh = meshGreen; break;
		case GemColor.Blue: filter.mesh = meshBlue; break;
		case GemColor.Yellow: filter.mesh = meshYellow; break;
		// Any other color, None included, clears the mesh.
		default: filter.mesh = null; break;
		}
	}
}
