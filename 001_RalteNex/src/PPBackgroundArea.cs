using UnityEngine;

/// <summary>
/// A background quad of size world units around its position, showing the uvArea part of its
/// texture; opacity fades it and zero hides it.
/// </summary>
[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
public class PPBackgroundArea : MonoBehaviour
{
	public Rect uvArea = new Rect(0, 0, 1, 1);
	public Vector2 size;

	Mesh _mesh;
	float _opacity = 1f;

	public bool unloadRequired { get; private set; }

	public float opacity
	{
		get { return _opacity; }
		set
		{
			_opacity = value;
			GetComponent<MeshRenderer>().enabled = value > 0f;
			if (_mesh != null)
				_mesh.colors32 = Colors();
		}
	}

	void Start()
	{
		_mesh = new Mesh();
		_mesh.hideFlags = HideFlags.HideAndDontSave;
		var x = 0.5f * size.x;
		var y = 0.5f * size.y;
		_mesh.vertices = new[] { new Vector3(-x, -y, 0), new Vector3(x, -y, 0), new Vector3(x, y, 0), new Vector3(-x, y, 0) };
		_mesh.colors32 = Colors();
		_mesh.triangles = new[] { 0, 1, 2, 0, 2, 3 };
		GetComponent<MeshFilter>().sharedMesh = _mesh;
		UpdateUV();
	}

	void OnDestroy()
	{
		if (_mesh)
			Destroy(_mesh);
	}

	/// <summary>
	/// Shows the part of the texture uvArea now names.
	/// </summary>
	public void UpdateUV()
	{
		if (_mesh != null)
			_mesh.uv = new[] { new Vector2(uvArea.xMin, uvArea.yMin), new Vector2(uvArea.xMax, uvArea.yMin), new Vector2(uvArea.xMax, uvArea.yMax), new Vector2(uvArea.xMin, uvArea.yMax) };
	}

	public void RequireUnload()
	{
		unloadRequired = true;
	}

	Color32[] Colors()
	{
		var c = (Color32)new Color(1f, 1f, 1f, _opacity);
		return new[] { c, c, c, c };
	}
}
