/*
 * Builds a flat ring or ring-arc mesh in the XZ plane and keeps it on the object's MeshFilter,
 * also in edit mode. The mesh holds an inner and an outer row of vertices, sidesGenerated+1 each,
 * joined by two triangles per segment, with the color stored as vertex colors. The radius and
 * thickness setters only move existing vertices once the change reaches threshold. The fraction
 * and color setters rebuild the whole mesh through Init. OnEnable switches the component off after
 * setup, so it does no per-frame work.
 */
using UnityEngine;


[ExecuteInEditMode]
[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]

public class CGeo2D_Cricle : CGeo2D {
	[SerializeField]private float _radius 		= 1f;
	[SerializeField]private float _thickness 	= 0.2f;
	[SerializeField][Range(0f,1f)]private float _fraction 	= 0.5f;
	[SerializeField]private Color _color 		= Color.white;
	
	/// <summary>
	/// These hold the last values the mesh was built or moved with; the setters compare against
	/// them to skip small or unchanged edits.
	/// </summary>
	private float _radiusOld 	= 1f;
	private float _thicknessOld = 0.2f;
	private float _fractionOld 	= 0.5f;
	/// <summary>
	/// Only the m_color setter updates this value, so the first assigned color that differs from
	/// black triggers a rebuild.
	/// </summary>
	private Color _colorOld 	= Color.black;

	/// <summary>
	/// Segments actually built, ceil(full count × fraction); _sidesOfCircle is the segment count
	/// for a full turn.
	/// </summary>
	private int _sidesGenerated = 8;

	private int _sidesOfCircle 	= 8;
	
	[Header("Constant Setting")]
	public MeshFilter meshFilter;
	/// <summary>
	/// Minimum change in radius or thickness before the vertices are moved.
	/// </summary>
	public float threshold = 0.02f;
	/// <summary>
	/// Segments per full circle; 0 makes Init derive the count from the radius.
	/// </summary>
	public int sides = 8;
	/// <summary>
	/// While true, the radius and thickness setters only store the value and leave the mesh as it
	/// is.
	/// </summary>
	public bool readOnly = true;

	public float m_radius{
		get
		{
			return _radius;
		}
	
		set
		{
			_radius = value;
			// Smaller changes are still kept in _radius and take effect at the next vertex update
			// or rebuild.
			if(!readOnly && Mathf.Abs(_radiusOld - _radius ) >= threshold)
			{
				_radiusOld = _radius;
				
				// With an automatic side count, the count depends on the radius, so the mesh is
				// rebuilt instead of its vertices being moved.
				if(sides==0 || meshFilter.sharedMesh == null){
					Init(_radius,_thickness,_fraction, _color);
					return;
				}
				
				// Reading vertices returns a copy, which must be assigned back for the mesh to
				// change.
				Vector3[] newVertices = meshFilter.sharedMesh.vertices;
				setRadius(newVertices);
				meshFilter.sharedMesh.vertices = newVertices;
			}

		}
	}
	
	public float m_thickness{
		get
		{
			return _thickness;
		}
		
		set
		{
			_thickness = value;
			// Thickness only affects the inner row, but setRadius rewrites both rows.
			if(!readOnly && Mathf.Abs(_thicknessOld - _thickness ) >= threshold)
			{
				_thicknessOld = _thickness;
				
				if(sides==0 || meshFilter.sharedMesh == null){
					Init(_radius,_thickness,_fraction,_color);
					return;
				}
				
				Vector3[] newVertices = meshFilter.sharedMesh.vertices;
				setRadius(newVertices);
				meshFilter.sharedMesh.vertices = newVertices;
				
			}
			
		}
	}
	
	public float m_fraction{
		get
		{
			return _fraction;
		}
		
		set
		{
			// The clamped value is compared with the last built fraction; readOnly does not block
			// this, and any change rebuilds because the segment count may change.
			if(_fractionOld != Mathf.Clamp01( value ))
			{
				_fraction = Mathf.Clamp01( value );
				_fractionOld = _fraction;
				Init(_radius,_thickness,_fraction,_color);
			}
			
		}
	}
	
	public override Color m_color{
		get
		{
			return _color;
		}
		
		set
		{
			// The color lives in vertex colors, so changing it requires a full rebuild.
			if(_colorOld != value)
			{
				_color = value;
				_colorOld = value;
				Init(_radius,_thickness,_fraction,_color);
			}
			
		}
	}
	
	void Start () {
		Init(m_radius,m_thickness,m_fraction, _color);
	}
	
	/// <summary>
	/// Unity calls Reset when the component is added or reset in the Inspector; it wires the
	/// MeshFilter, builds the mesh and turns shadows off for the flat shape.
	/// </summary>
	void Reset(){
		meshFilter = GetComponent<MeshFilter>();
		Init(m_radius,m_thickness,m_fraction, _color);
		
		MeshRenderer meshRender = GetComponent<MeshRenderer> ();
		if (meshRender != null) {
			meshRender.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
			meshRender.receiveShadows = false;
		}
	}
	
	void OnEnable () {
		if(meshFilter == null){
			meshFilter = GetComponent<MeshFilter>();
			Init(m_radius,m_thickness,m_fraction, _color);
		}
		// The mesh stays on the MeshFilter after the component is switched off; later edits arrive
		// through the property setters.
		enabled = false;
	}

	public void Init(float radius, float thickness, float fraction, Color color) {


		_radius = radius;
		_radiusOld = radius;
		_thickness = thickness;
		_thicknessOld = thickness;
		_fraction = fraction;
		_fractionOld = fraction;
		_color =color;

		
		if (sides == 0) {
			// Picks the number of sides whose chord is about 0.1 long. Example: radius 1 gives
			// asin(0.1) ≈ 0.1002 and 2π / 0.1002 ≈ 62.7, so 62 sides, with a minimum of 3.
			_sidesOfCircle = Mathf.FloorToInt (  (Mathf.PI *2) / Mathf.Asin(0.1f/radius));
			_sidesOfCircle = Mathf.Max (_sidesOfCircle, 3);
			// Example: 8 sides and fraction 0.3 give ceil(2.4) = 3 segments; setRadius later
			// shortens the last one.
			_sidesGenerated = Mathf.CeilToInt( _sidesOfCircle * _fraction);
		} else {
			_sidesOfCircle = sides;
			_sidesGenerated = Mathf.CeilToInt( sides * _fraction);
		}
		
		Mesh mesh = new Mesh ();
		
		// Indices 0..sidesGenerated hold the inner row, and the next sidesGenerated+1 hold the
		// outer row.
		Vector3[] vertices = new Vector3[2 * (_sidesGenerated + 1)];
		Vector2[] uvs = new Vector2[2 * (_sidesGenerated + 1)];
		Color[] colors = new Color[2 * (_sidesGenerated + 1)];
		
		int[] triangles = new int[6 * _sidesGenerated];

		setRadius(vertices);

		for (int i = 0; i < vertices.Length; i++) {
			colors[i] = color;
		}

		for (int i = 0; i < _sidesGenerated + 1; i++) {
			float t = (2 * Mathf.PI / _sidesOfCircle) * i;

			// Inner vertices all map to the UV center and outer vertices to a circle of radius 0.5
			// around it, so the texture runs from its center out to its edge across the ring's
			// width.
			uvs[i] = new Vector2 (0.5f, 0.5f);
			uvs[i+_sidesGenerated+1] = new Vector2 (0.5f * (Mathf.Sin(t)+1), 0.5f*(Mathf.Cos(t)+1));
		}
		
		for (int i = 0; i < _sidesGenerated; ++i) {


			
			// Segment i uses inner i, outer i and outer i+1, then inner i+1, inner i and outer
			// i+1.
			triangles[6 * i] = i;
			triangles[6 * i + 1] = i + _sidesGenerated + 1;
			triangles[6 * i + 2] = i + _sidesGenerated + 1 + 1;

			triangles[6 * i + 3] = i + 1;
			triangles[6 * i + 4] = i;
			triangles[6 * i + 5] = i + _sidesGenerated + 1 + 1;
		}
		
		mesh.vertices = vertices;
		mesh.uv = uvs;
		mesh.triangles = triangles;
		mesh.colors = colors;

		MeshFilter meshFilter = GetComponent<MeshFilter> ();
		// The previous mesh is destroyed before the new one is assigned, so repeated rebuilds do
		// not pile up meshes.
		DestroyImmediate(meshFilter.sharedMesh);
		meshFilter.sharedMesh = mesh;

	}

	private void setRadius(Vector3[] vertices){
		// Reads the current property values, so for example radius 1 and thickness 0.2 give an
		// inner radius of 0.8.
		float innerRadius = m_radius - m_thickness;
		float outerRadius = m_radius;
		
		int iEnd = _sidesGenerated + 1;
		
		for (int i = 0; i < iEnd; i++) {
			float t =(2 * Mathf.PI / _sidesOfCircle) * i;
			
			vertices[i] = new Vector3(innerRadius * Mathf.Sin(t), 0 , innerRadius*Mathf.Cos(t));

			vertices[i+_sidesGenerated+1] = new Vector3(outerRadius*Mathf.Sin(t) , 0, outerRadius*Mathf.Cos(t));
			

		}

		// Share of the last segment that the fraction actually covers. Example: with 8 sides and
		// fraction 0.3, a segment is 0.125, 0.3 % 0.125 = 0.05, and the share is 0.4.
		float lastSegmentShare = _fraction % (1f / _sidesOfCircle );
		lastSegmentShare = lastSegmentShare / (1f / _sidesOfCircle );

		// For a full circle the share is set to 1, which leaves the final vertices at their
		// full-segment positions.
		if (_fraction == 1) {
			lastSegmentShare = 1;
		}
		if (lastSegmentShare != 0) {
			// Pulls the last inner vertex back toward its neighbour by the share, for example 40%
			// of the way along the segment.
			vertices [iEnd - 1] = Vector3.Lerp (vertices [iEnd - 2], vertices [iEnd - 1], lastSegmentShare);
			// iEnd + sidesGenerated is the last outer index, and the index just before it is that
			// vertex's neighbour.
			vertices [iEnd + _sidesGenerated] = Vector3.Lerp (vertices [(iEnd - 1) + _sidesGenerated], vertices [iEnd + _sidesGenerated], lastSegmentShare);
		}

	}
}
