/*
 * Scales a RectTransform so its child mesh fits the rect. It also runs in the editor and
 * recalculates on enable and whenever the rect's size changes.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MeshRTScaler : MonoBehaviour {
	RectTransform _rt;
	MeshFilter _filter;

	public RectTransform RT {
		get {
			if(_rt == null) {
				_rt = GetComponent<RectTransform>();
			}
			return _rt;
		}
	}

	public MeshFilter Filter {
		get {
			if(_filter == null) {
				_filter = GetComponentInChildren<MeshFilter>();
			}
			return _filter;
		}
	}

	void OnRectTransformDimensionsChange() {
		if(RT == null || Filter == null) {
			return;
		}
		// Divides 1.25 by the mesh bounds and multiplies by the rect size. It then uses the
		// smaller of x and y for both axes to keep the mesh's proportions, while z is only
		// normalized by mesh depth.
		Vector3 newScale = Vector3.one * 1.25f;
		newScale.x /= Filter.sharedMesh.bounds.size.x;
		newScale.y /= Filter.sharedMesh.bounds.size.y;
		newScale.z /= Filter.sharedMesh.bounds.size.z;

		newScale.x *= RT.rect.size.x;
		newScale.y *= RT.rect.size.y;
		if(newScale.x > newScale.y) {
			newScale.x = newScale.y;
		} else {
			newScale.y = newScale.x;
		}
		RT.localScale = newScale;
	}

	void OnEnable() {
		OnRectTransformDimensionsChange();
	}
}
