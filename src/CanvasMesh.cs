/*
 * Renders a 3D mesh inside a UI canvas. Start copies the assigned mesh into a private UI mesh that
 * is flattened onto the X/Y plane, centred and scaled to fit the RectTransform, then hands it to
 * the CanvasRenderer. Assigning Mesh rebuilds it at once, and in edit mode Update rebuilds it
 * every frame.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

[ExecuteInEditMode]
public class CanvasMesh : MaskableGraphic {

	[SerializeField]
	private Mesh _mesh;

	private Mesh _uiMesh;

	public Mesh Mesh
	{
		get{ return _mesh; }
		set
		{
			_mesh=value;
			Start();
		}
	}

	public RectTransform rectTransform {
		get {
			return (RectTransform)transform;
		}
	} 

	// Update is called once per frame
	private void Update () {
		if (Application.isPlaying)
			return;
		Start ();
	}

	private void Start()
	{
		if(!Mesh)
			return;
		
		var canvasRenderer = GetComponent<CanvasRenderer>();
		var rt = GetComponent<RectTransform>();
		
		// if no rect transform, rescue values from transform
		if (rt == null) {
			var position = transform.localPosition;
			var rotation = transform.localRotation;
			var scale = transform.localScale;
			rt.localPosition = position;
			rt.localRotation = rotation;
			rt.localScale = scale;
		}
		
		if (_uiMesh == null)
			_uiMesh = new Mesh();
		var m = _uiMesh;
		m.Clear();
		
		var vs = Mesh.vertices;
		var l = new List<Vector3>();
		// The mesh's full size is twice its extents, so this scale fits it into the rect: a
		// 200x100 rect with extents (2, _, 1) gives min(100, 100)/2 = 50, which makes the 4x2 mesh
		// 200x100.
		var f = Mathf.Min(rt.rect.size.x / Mesh.bounds.extents.x, rt.rect.size.y / Mesh.bounds.extents.z) / 2;
		var t = new Vector3(
			-Mesh.bounds.center.x, 
			Mesh.bounds.center.z
			);
		for (int i = 0; i < vs.Length; i++) {
			// Mesh X/Z becomes UI X/Y and Z is dropped; adding t before scaling centres the bounds
			// on the pivot.
			l.Add ((new Vector3(vs[i].x, -vs[i].z, vs[i].y * 0f) + t) * f);
		}
		m.SetVertices(l);
		
		// flip normals
		m.SetNormals(Mesh.normals.Select(e => -e).ToList());
		
		var v = new List<Vector2>();
		Mesh.GetUVs(0,v);
		m.SetUVs(0, v);
		// flip front face winding
		var ts = Mesh.GetTriangles(0);
		for (int i = 0; i < ts.Length; i += 3) {
			var tmp=ts[i];
			ts[i]=ts[i+2];
			ts[i+2]=tmp;
		}
		m.SetTriangles(ts, 0);
		
		canvasRenderer.Clear();
		canvasRenderer.SetMaterial(material ?? defaultMaterial, null);
		canvasRenderer.SetMesh(m);
	}
}
