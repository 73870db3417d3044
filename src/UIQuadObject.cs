/*
 * Builds a single mesh from a list of quads. CalcQuadArrays gives each enabled quad four corners
 * around its centre, sized by m_RenderedSize times the quad's scale, and UVs from the atlas rect
 * or the full texture. Rebuild then rotates the corners, converts screen-style positions to
 * centred world ones, packs four vertices, UVs and colours and six indices per enabled quad, and
 * uploads them. m_Dirty gates this work: geometry setters set it, Rebuild clears it, and
 * RebuildQuad runs both steps in order only while it is set.
 */
using UnityEngine;

#pragma warning disable 219, 168

[System.Serializable]

public class UIQuadObject
{
    public GameObject m_GameObject;
    /// <summary>
    /// Zero vector used to reset the scratch positions at the start of each rebuild.
    /// </summary>
    private Vector3 m_BlankVector = Vector3.zero;
    /// <summary>
    /// Packed mesh arrays, allocated anew on every rebuild and dropped by Clear.
    /// </summary>
    private Vector3[] m_Vertices;
    private Vector2[] m_UV;
    private Color[] m_Colours;
    private int[] m_Indices;

    /// <summary>
    /// When set, each quad takes its colour from the override array at its quad index, with alpha
    /// from m_Colour.
    /// </summary>
    private bool m_ColourOverride;
    /// <summary>
    /// Sine and cosine of the rotation, computed once per rebuild and shared by every corner.
    /// </summary>
    private float m_Sin;
    private float m_Cos;
    private Color[] m_ColourOverrideArray;
    /// <summary>
    /// Z of every vertex position the rebuild writes, before the quad's own offset is added.
    /// </summary>
    [HideInInspector]
    public float m_ZOverride;

    public MeshFilter m_Filter;
    public MeshRenderer m_Renderer;
    /// <summary>
    /// Mesh held by the filter; kept so later rebuilds reuse it rather than making a new one.
    /// </summary>
    public Mesh m_SharedMesh;

    [HideInInspector]
    public float m_RotationAngle = 0f;
    [HideInInspector]
    public float m_RotationOffset = 0f;
    /// <summary>
    /// Rebuild returns at once while this is false.
    /// </summary>
    [HideInInspector]
    public bool m_Dirty = true;
    [HideInInspector]
    public Color m_Colour = Color.white;
    /// <summary>
    /// Read by RebuildQuad: false skips recomputing UVs from the atlas for one rebuild, after which
    /// RebuildQuad sets it back to true.
    /// </summary>
    [HideInInspector]
    public bool m_UpdateUV = true;
    /// <summary>
    /// Per-side UV adjustment applied only to the mesh's copy: x is added to one side's U and z is
    /// taken from the other's; y and w do the same for V.
    /// </summary>
    [HideInInspector]
    public Vector4 m_UVPadding = Vector4.zero;

    /// <summary>
    /// Screen-style position with x growing right and y growing down; the rebuild converts it so
    /// the screen centre maps to the origin.
    /// </summary>
    public Vector3 m_Position = Vector3.zero;
    /// <summary>
    /// Added after that conversion, so it is in world units with y up.
    /// </summary>
    public Vector3 m_Offset = Vector3.zero;
    private Vector3 m_QuadPos = Vector3.zero;
    private Vector3 m_TempPos = Vector3.zero;
    private Vector3 m_ScrOffset = Vector3.zero;
    [HideInInspector]
    public float m_GlobalScale = 1f;
    /// <summary>
    /// m_RenderedSize sizes the corners, while m_OriginalSize is the unscaled size that the scaling
    /// calls multiply.
    /// </summary>
    public Vector2 m_RenderedSize = new Vector2(32, 32);
    public Vector2 m_OriginalSize = new Vector2(32, 32);

    /// <summary>
    /// Supplies the UV rect used by CalcQuadArrays when its sheet has a material.
    /// </summary>
    public fenrolio.CImageData m_AtlasData;

    /// <summary>
    /// When false, no centre shift is applied and m_Position is used with only its y negated.
    /// </summary>
    [HideInInspector]
    public bool m_AllowScreenPositionCalculation = true;

    public enums._ORIGIN m_Origin = enums._ORIGIN.Center;
    public enums._ORIGIN m_Anchor = enums._ORIGIN.ScreenPosition;

    /// <summary>
    /// Picks the real screen size over the designed size for the centre shift.
    /// </summary>
    [HideInInspector]
    public bool m_UseActualScreenSize = false;

    /// <summary>
    /// Cap on m_Colour alpha, applied at each rebuild.
    /// </summary>
    public CMaxValues m_MaxValues = new CMaxValues();

    /// <summary>
    /// Only quads with m_Enabled set are written to the mesh.
    /// </summary>
    public System.Collections.Generic.List<CSingleQuadData> m_Quads = new System.Collections.Generic.List<CSingleQuadData>();

	public UIQuadObject() {
	}

	/************************************************************************/
    
    public void Destroy()
    {
        // Frees the mesh with DestroyImmediate so it is gone at once, then drops the arrays; the
        // GameObject itself is left in place.
        if (m_Filter != null && m_Filter.sharedMesh != null)
        {
            m_Filter.sharedMesh.Clear();
            Object.DestroyImmediate(m_Filter.sharedMesh);
            m_Filter.sharedMesh = null;
            m_SharedMesh = null;
        }
        Clear();
    }
    
    /************************************************************************/
    public void Clear()
    {
        m_Vertices = null;
        m_UV = null;
        m_Colours = null;
        m_Indices = null;
    }
    
    /************************************************************************/

    public void AddComponents(string _name, Material _material, bool _findquadbatcher)
    {
        bool _reset = true;	// not sent to a funciton at the moment

        m_GameObject = new GameObject();
        m_GameObject.name = "QuadBatch_" + _name;
        if (_findquadbatcher)
        {
            // With _findquadbatcher set, an object named UIQuadBatcher must exist in the scene, or
            // the lookup returns null and this line throws.
            m_GameObject.transform.parent = GameObject.Find("UIQuadBatcher").transform;
        }
        if (_reset)
        {
            m_GameObject.transform.position = Vector3.zero;
            m_GameObject.transform.localScale = Vector3.one;
            m_GameObject.transform.localRotation = Quaternion.identity;
        }

		// The renderer draws the shared material with shadows and probes off; the mesh filter is
		// added later, by Rebuild.
		m_Renderer = m_GameObject.GetComponent<MeshRenderer>();
        if (m_Renderer == null)
        {
            m_Renderer = m_GameObject.AddComponent<MeshRenderer>();
        }
        m_Renderer.sharedMaterial = _material;
        m_Renderer.reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;
        m_Renderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        m_Renderer.receiveShadows = false;
        m_Renderer.useLightProbes = false;
        m_Renderer.hideFlags = HideFlags.HideInInspector;
        m_GameObject.isStatic = true;
    }
    
    /************************************************************************/
    
    public void Rebuild()
    {
		// Skipped unless dirty, so changes made through setters that do not set the flag show only
		// after something else marks the object dirty.
		if (!m_Dirty) {
			return;
		}
		
        m_Vertices = null;
        m_UV = null;
        m_Indices = null;
        m_Colours = null;

		int i = 0;
		float rotangle = 0;

		m_QuadPos = m_BlankVector;
		m_TempPos = m_BlankVector;
		m_ScrOffset = m_BlankVector;

		// Alpha above the cap is clamped in m_Colour itself, so the clamp persists.
		if (m_Colour.a >= m_MaxValues.m_Alpha) {
			m_Colour.a = m_MaxValues.m_Alpha;
		}

		rotangle = m_RotationAngle + m_RotationOffset;
		// The angle is turned the other way: 90 degrees becomes 270, with sine -1 and cosine 0,
		// which moves a corner at (1, 0) to (0, -1), a clockwise turn.
		float _angle = (360 - rotangle) * Mathf.Deg2Rad;
		m_Sin = Mathf.Sin(_angle);
		m_Cos = Mathf.Cos(_angle);

		// Counted first so the arrays hold exactly four vertices and six indices per enabled quad;
		// disabled quads leave no gap.
		int _count = 0;
		int _maxcount = m_Quads.Count;
		for (int q = 0; q < _maxcount; q++) {
			if (m_Quads[q].m_Enabled) {
				_count++;
			}
		}

        m_Vertices = new Vector3[_count * 4];
        m_UV = new Vector2[_count * 4];
        m_Indices = new int[_count * 6];
        m_Colours = new Color[_count * 4];

        int acount = 0;

        Vector3 tempSV = Vector3.zero;

        for (int q = 0; q < _maxcount; q++)
        {
			if (m_Quads[q].m_Enabled) {
				if (m_AllowScreenPositionCalculation) {
					if (m_UseActualScreenSize) {
						m_ScrOffset.x = Screen.width / 2.0f;
						m_ScrOffset.y = Screen.height / 2.0f;
					} else {
						m_ScrOffset.x = Game.Instance.m_UIData.m_DesignedScreenWidth / 2.0f;
						m_ScrOffset.y = Game.Instance.m_UIData.m_DesignedScreenHeight / 2.0f;
					}
				} else {
					m_ScrOffset = m_BlankVector;
				}

				// Converts to centred coordinates, then shifts by half the rendered size: designed
				// size 1024 by 768, position (512, 384) and size 32 by 32 give (-16, -16) before
				// m_Offset is added.
				m_QuadPos.x = m_Position.x - m_ScrOffset.x;
				m_QuadPos.y = m_ScrOffset.y - m_Position.y;
				m_QuadPos.z = m_ZOverride;

				m_QuadPos.x -= m_RenderedSize.x / 2.0f;
				m_QuadPos.y -= m_RenderedSize.y / 2.0f;
				m_QuadPos += m_Offset;


				// Mesh slots 0 to 3 take corners 1, 0, 3 and 2, which with the corners from
				// CalcQuadArrays and positive sizes are top-left, top-right, bottom-right and
				// bottom-left. If building a vertex throws, the error is logged and the slot stays
				// at zero.
				try {
					MoveAroundPointWithAngle(ref m_TempPos, m_Quads[q].m_SingleVerts[1], rotangle, m_Sin, m_Cos);
					m_Vertices[acount * 4] = m_TempPos + m_QuadPos + m_Quads[q].m_Position + tempSV;
					
					MoveAroundPointWithAngle(ref m_TempPos, m_Quads[q].m_SingleVerts[0], rotangle, m_Sin, m_Cos);
					m_Vertices[acount * 4 + 1] = m_TempPos + m_QuadPos + m_Quads[q].m_Position + tempSV;
					
					MoveAroundPointWithAngle(ref m_TempPos, m_Quads[q].m_SingleVerts[3], rotangle, m_Sin, m_Cos);
					m_Vertices[acount * 4 + 2] = m_TempPos + m_QuadPos + m_Quads[q].m_Position + tempSV;
					
					MoveAroundPointWithAngle(ref m_TempPos, m_Quads[q].m_SingleVerts[2], rotangle, m_Sin, m_Cos);
					m_Vertices[acount * 4 + 3] = m_TempPos + m_QuadPos + m_Quads[q].m_Position + tempSV;
				} catch (System.Exception e) {
					if (e != null) {
						Util.Log(this, "Error Added Vert");
					}
				}

				if (!m_ColourOverride) {
					m_Colours[acount * 4] = m_Colour;
					m_Colours[acount * 4 + 1] = m_Colour;
					m_Colours[acount * 4 + 2] = m_Colour;
					m_Colours[acount * 4 + 3] = m_Colour;
				} else {
					// The override array is indexed by the quad's position in m_Quads, not by its
					// packed index, so it needs an entry for every quad up to the last enabled
					// one.
					m_Colours[acount * 4] = m_ColourOverrideArray[q]; m_Colours[acount * 4].a = m_Colour.a;
					m_Colours[acount * 4 + 1] = m_ColourOverrideArray[q]; m_Colours[acount * 4 + 1].a = m_Colour.a;
					m_Colours[acount * 4 + 2] = m_ColourOverrideArray[q]; m_Colours[acount * 4 + 2].a = m_Colour.a;
					m_Colours[acount * 4 + 3] = m_ColourOverrideArray[q]; m_Colours[acount * 4 + 3].a = m_Colour.a;
				}

				// UVs are copied slot for slot without the vertex reordering above, so mesh slot j
				// gets the quad's UV j.
				for (int j = 0, len = m_Quads[q].m_SingleUVs.Length; j < len; j++) {
					m_UV[acount * 4 + j] = m_Quads[q].m_SingleUVs[j];
				}

				// Padding insets the mesh's copy of the UVs, so the quad's own UVs stay as set and a
				// rebuild without a UV update does not pad them again.
				m_UV[acount * 4 + 3].x += m_UVPadding.x;
				m_UV[acount * 4 + 3].y += m_UVPadding.y;

				m_UV[acount * 4 + 2].x -= m_UVPadding.z;
				m_UV[acount * 4 + 2].y += m_UVPadding.y;

				m_UV[acount * 4 + 1].x -= m_UVPadding.z;
				m_UV[acount * 4 + 1].y -= m_UVPadding.w;

				m_UV[acount * 4].x += m_UVPadding.x;
				m_UV[acount * 4].y -= m_UVPadding.w;

				// Two triangles per quad, (0, 1, 3) and (1, 2, 3), offset by i, the quad's first
				// packed vertex; the second enabled quad uses 4, 5, 7, 5, 6, 7.
				m_Indices[acount * 6] = i;
				m_Indices[acount * 6 + 1] = 1 + i;
				m_Indices[acount * 6 + 2] = 3 + i;
				m_Indices[acount * 6 + 3] = 1 + i;
				m_Indices[acount * 6 + 4] = 2 + i;
				m_Indices[acount * 6 + 5] = 3 + i;
				i += 4;
				acount++;
			}
        }

        // With no quads the mesh is written empty, so nothing of the previous geometry stays
        // visible.
        if (m_GameObject != null)
        {
			// Without a GameObject only the arrays are built; with one, the filter and mesh are
			// found or created on first use and then reused.
			if (m_Filter == null) {
				m_Filter = m_GameObject.GetComponent<MeshFilter>();
				if (m_Filter == null) {
					m_Filter = m_GameObject.AddComponent<MeshFilter>();
				}
			}
            m_Filter.hideFlags = HideFlags.HideInInspector;

            if (m_SharedMesh == null)
            {
                if (m_Filter.sharedMesh == null)
                {
                    m_Filter.sharedMesh = new Mesh();
                }
                m_SharedMesh = m_Filter.sharedMesh;
            }

            if (m_SharedMesh != null)
            {
                // Clearing first lets the new vertex array be shorter than the old one without the
                // old triangles pointing past its end, which is also why triangles are set after
                // vertices.
                m_SharedMesh.Clear();
                m_SharedMesh.vertices = m_Vertices;
                m_SharedMesh.uv = m_UV;
                m_SharedMesh.colors = m_Colours;
                m_SharedMesh.triangles = m_Indices;
                m_SharedMesh.RecalculateBounds();
            }
        }
        // Cleared even when there was no GameObject to upload to.
        m_Dirty = false;
    }
    
    /************************************************************************/
    
    public void EnableColourOverride(bool _value, int _amount)
    {
        // Every call replaces the array, so earlier override colours are lost; _amount must cover
        // every quad index the rebuild reads.
        m_ColourOverride = _value;
        m_ColourOverrideArray = null;
        if (_value)
        {
            m_ColourOverrideArray = new Color[_amount];
        }
        else
        {
            m_ColourOverrideArray = null;
        }
    }
    
    /************************************************************************/
    
    public void UpdateQuadColour(int _id, Color _colour)
    {
        // Needs the override enabled and _id within the array; the colour is used from the next
        // rebuild on, which this does not trigger.
        m_ColourOverrideArray[_id] = _colour;
        m_ColourOverrideArray[_id] = _colour;
        m_ColourOverrideArray[_id] = _colour;
        m_ColourOverrideArray[_id] = _colour;
    }
    
    /************************************************************************/

    void MoveAroundPointWithAngle(ref Vector3 _newposition, Vector3 _point, float _angle, float _sin, float _cos)
    {
		// Zero rotation copies the corner unchanged. Otherwise the sine and cosine passed in,
		// already computed for 360 minus the angle, rotate it about the origin. z is set to 0, so
		// depth comes only from m_ZOverride and the quad offset.
		if (_angle == 0) {
			_newposition = _point;
			
			return;
		}
		
        _angle = 360 - _angle;
        _angle *= Mathf.Deg2Rad;

        m_Sin = _sin;
        m_Cos = _cos;

        _newposition.x = m_Cos * _point.x - m_Sin * _point.y;
        _newposition.y = m_Sin * _point.x + m_Cos * _point.y;
        _newposition.z = 0;
    }

    #region Public

    #region Control

    /// <summary>
    /// Position, Offset, GlobalScale and OriginalSize mark the object dirty; ZOverride,
    /// RenderedSize and the flag properties do not, so their changes wait for another call that
    /// does.
    /// </summary>
    public bool Dirty { get { return m_Dirty; } set { m_Dirty = value; } }

    public float ZOverride { get { return m_ZOverride; } set { m_ZOverride = value; } }

    public Vector3 Position { get { return m_Position; } set { m_Dirty = true; m_Position = value; } }

    /// <summary>
    /// False when no GameObject exists yet; reports activeSelf, not whether the parents are active.
    /// </summary>
    public bool isVisible { get { if (m_GameObject != null) { return m_GameObject.activeSelf; } else { return false; } } }

    public Vector3 Offset { get { return m_Offset; } set { m_Offset = value; m_Dirty = true; } }

    /// <summary>
    /// Changing scale recomputes the rendered size from the original size, so a rendered size set
    /// on its own is lost; flips set both sizes and are kept.
    /// </summary>
    public float GlobalScale { get { return m_GlobalScale; } set { m_Dirty = true; m_GlobalScale = value; m_RenderedSize = m_OriginalSize * m_GlobalScale; } }

    public Vector2 RenderedSize { get { return m_RenderedSize; } set { m_RenderedSize = value; } }

    public Vector2 OriginalSize { get { return m_OriginalSize; } set { m_OriginalSize = value; m_Dirty = true; } }

    public bool AllowScreenPositionCalculation { get { return m_AllowScreenPositionCalculation; } set { m_AllowScreenPositionCalculation = value; } }

    public enums._ORIGIN Origin { get { return m_Origin; } set { m_Origin = value; } }

    public enums._ORIGIN Anchor { get { return m_Anchor; } set { m_Anchor = value; } }

    public bool UseActualScreenSize { get { return m_UseActualScreenSize; } set { m_UseActualScreenSize = value; } }

    #endregion
    #region Quad Control

    public void AddQuadData()
    {
        m_Quads.Add(new CSingleQuadData());
    }

    public void AddQuads(int _count)
    {
        for (int i = 0; i < _count; i++)
        {
            m_Quads.Add(new CSingleQuadData());
        }
    }

    public void ClearQuads()
    {
        m_Quads.Clear();
    }

    public void SetQuadPosition(int _id, Vector2 _position)
    {
        // The quad's own offset, added after rotation, so it is not rotated; its z becomes 0.
        m_Quads[_id].m_Position = _position;
    }

    public void SetQuadSize(int _id, float _width, float _height)
    {
        // Corners span x from 0 to twice _width and y from -_height to _height. CalcQuadArrays
        // overwrites the corners of enabled quads, so these survive only through paths that skip
        // it, such as RebuildMeshViaFont.
        m_Quads[_id].m_SingleVerts[0].x = _width * 2f;
        m_Quads[_id].m_SingleVerts[0].y = -_height;

        m_Quads[_id].m_SingleVerts[1].x = 0f;
        m_Quads[_id].m_SingleVerts[1].y = -_height;

        m_Quads[_id].m_SingleVerts[2].x = 0f;
        m_Quads[_id].m_SingleVerts[2].y = _height;

        m_Quads[_id].m_SingleVerts[3].x = _width * 2f;
        m_Quads[_id].m_SingleVerts[3].y = _height;
    }

    public void SetQuadScale(int _id, float _scale)
    {
        // Multiplies the corner offsets in CalcQuadArrays; nothing is marked dirty.
        m_Quads[_id].m_QuadScale = _scale;
    }

    #endregion

    #endregion

    /// <summary>
    /// Also writes the atlas rect when there is one, so a later CalcQuadArrays with UV updates
    /// applies the same rect to every enabled quad. Slots take 3 = (left, top), 2 = (right, top), 1
    /// = (right, bottom) and 0 = (left, bottom). A bad _id is logged, and the object is still
    /// marked dirty.
    /// </summary>
    public void SetUV(int _id, float _left, float _top, float _right, float _bottom) {
        if (m_AtlasData != null && m_AtlasData.m_MetaData != null) {
            m_AtlasData.m_MetaData.m_UV.x = _left;
            m_AtlasData.m_MetaData.m_UV.z = _right;
            m_AtlasData.m_MetaData.m_UV.y = _top;
            m_AtlasData.m_MetaData.m_UV.w = _bottom;
        }

        try {
            m_Quads [_id].m_SingleUVs [3].x = _left;
            m_Quads [_id].m_SingleUVs [3].y = _top;
            
            m_Quads [_id].m_SingleUVs [2].x = _right;
            m_Quads [_id].m_SingleUVs [2].y = _top;
            
            m_Quads [_id].m_SingleUVs [1].x = _right;
            m_Quads [_id].m_SingleUVs [1].y = _bottom;
            
            m_Quads [_id].m_SingleUVs [0].x = _left;
            m_Quads [_id].m_SingleUVs [0].y = _bottom;
        } catch (System.Exception e) {
            if (e != null) {
                Util.Log(this, "Error: " + m_GameObject.name);
            }
        }
        
        m_Dirty = true;
    }
    
    /************************************************************************/

    public void SetUV(Rect _rect) {
        // Needs m_AtlasData and its metadata; the rect's minimum becomes left and top, its maximum
        // right and bottom, and the result is applied to quad 0.
        m_AtlasData.m_MetaData.m_UV.x = _rect.xMin;
        m_AtlasData.m_MetaData.m_UV.y = _rect.yMin;
        m_AtlasData.m_MetaData.m_UV.z = _rect.xMax;
        m_AtlasData.m_MetaData.m_UV.w = _rect.yMax;
        SetUV(0, 
              m_AtlasData.m_MetaData.m_UV.x, 
              m_AtlasData.m_MetaData.m_UV.y, 
              m_AtlasData.m_MetaData.m_UV.z, 
              m_AtlasData.m_MetaData.m_UV.w);
    }
    
    /************************************************************************/

    public void SetSize(Vector2 _size) {
        // Sets both sizes, so a later GlobalScale change scales from this size.
        m_RenderedSize = _size;
        m_OriginalSize = _size;
        m_Dirty = true;
    }
    
    /************************************************************************/

    public void SetTransform(Vector2 _position, float _rotation, float _scale, Vector2 _size) {
        // Scale goes into the rendered size only, and m_GlobalScale resets to 1: size (64, 32) at
        // scale 0.5 gives rendered (32, 16) and original (64, 32). Nothing is marked dirty.
        m_Position.x = _position.x;
        m_Position.y = _position.y;
        m_Position.z = 0;
        m_RotationAngle = _rotation;
        m_GlobalScale = 1f;
        m_OriginalSize = _size;
        m_RenderedSize = _size * _scale;
    }

	/// <summary>
	/// The point's z is moved to the bounds' centre so only x and y decide; the object must have a
	/// Renderer.
	/// </summary>
	public bool IsClickWithinArea(Vector3 _worldpoint, GameObject _object) {
        Bounds _bounds = _object.GetComponent<Renderer>().bounds;
        _worldpoint.z = _bounds.center.z;
        if (_bounds.Contains(_worldpoint)) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Same test against this quad's own renderer, so AddComponents must have run first.
    /// </summary>
    public bool IsClickWithinArea(Vector3 _worldpoint) {
        Bounds _bounds = m_GameObject.GetComponent<Renderer>().bounds;
        _worldpoint.z = _bounds.center.z;
        if (_bounds.Contains(_worldpoint)) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Padding grows the half-extents, moving each side out by it: half-size 16 with padding 4
    /// accepts points up to 20 from the centre.
    /// </summary>
    public bool IsClickWithinArea(Vector3 _worldpoint, Vector2 _boundspadding) {
        Bounds _bounds = m_GameObject.GetComponent<Renderer>().bounds;
        _worldpoint.z = _bounds.center.z;
        Vector3 _extents = _bounds.extents;
        _extents.x += _boundspadding.x;
        _extents.y += _boundspadding.y;
        _bounds.extents = _extents;
        
        if (_bounds.Contains(_worldpoint)) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Shrinks the atlas rect by _value on every side and applies it to quad 0. SetUV stores the
    /// result back, so calls add up: 0.01 twice turns (0, 0, 1, 1) into (0.02, 0.02, 0.98, 0.98).
    /// Needs m_AtlasData and its metadata.
    /// </summary>
    public void ContractUV(float _value) {
        SetUV(0, 
              m_AtlasData.m_MetaData.m_UV.x + _value, 
              m_AtlasData.m_MetaData.m_UV.y + _value, 
              m_AtlasData.m_MetaData.m_UV.z - _value, 
              m_AtlasData.m_MetaData.m_UV.w - _value);
    }

    /************************************************************************/

    public void Hide() {
		// Changes the active state only when it differs; does nothing without a GameObject.
		if (m_GameObject != null && m_GameObject.activeSelf) {
			m_GameObject.SetActive(false);
		}
    }
    
    /************************************************************************/

    public void Show() {
		if (m_GameObject != null && !m_GameObject.activeSelf) {
			m_GameObject.SetActive(true);
		}
    }
    
    /************************************************************************/
    
    public void FlipHorizontal() {
        // Negating the width mirrors the corners and, through SetSize, the original size too, so
        // later scaling keeps the flip; flipping twice restores it.
        m_RenderedSize.x = -m_RenderedSize.x;
        SetSize(m_RenderedSize);
    }
    
    /************************************************************************/
    
    public void FlipVertical() {
        m_RenderedSize.y = -m_RenderedSize.y;
        SetSize(m_RenderedSize);
    }
    
    /************************************************************************/

    public void FlipCorrect() {
        // Makes both sizes positive again and marks the object dirty.
        if (m_RenderedSize.x < 0) {
            m_RenderedSize.x = -m_RenderedSize.x;
        }
        if (m_RenderedSize.y < 0) {
            m_RenderedSize.y = -m_RenderedSize.y;
        }
        SetSize(m_RenderedSize);
    }
    
    /************************************************************************/

    public void SetParent(Transform _object) {
		// Does nothing until AddComponents has created the GameObject.
		if (m_GameObject != null) {
			m_GameObject.transform.parent = _object;
		}
    }
    
    /************************************************************************/

    public void SetScale(float _scale) {
        // Unlike GlobalScale, the factor is not stored, so m_GlobalScale keeps its old value.
        m_RenderedSize = m_OriginalSize * _scale;
        m_Dirty = true;
    }
    
    /************************************************************************/

    public void SetAlpha(float _alpha) {
        // Rebuilds at once, recomputing corners and, unless m_UpdateUV was cleared, the UVs.
        m_Colour.a = _alpha;
        m_Dirty = true;
        RebuildQuad();
    }
    
    /************************************************************************/

    public void SetColour(Color _color) {
        // Keeps the current alpha. The first four colour entries are written and sent straight to
        // the mesh without marking dirty; the array is replaced only when missing or empty.
        m_Colour.r = _color.r;
        m_Colour.g = _color.g;
        m_Colour.b = _color.b;
        if (m_Colours == null || m_Colours.Length == 0) {
            m_Colours = null;
            m_Colours = new Color[4];
        }
        m_Colours[0] = m_Colour;
        m_Colours[1] = m_Colour;
        m_Colours[2] = m_Colour;
        m_Colours[3] = m_Colour;

        if (m_SharedMesh != null) {
            m_SharedMesh.colors = m_Colours;
        }
    }
    
    /************************************************************************/

    public void RebuildQuad() {
		// Corners and UVs are recalculated before packing, so they follow the current sizes and
		// atlas rect. m_UpdateUV goes back to true only after a rebuild ran; the early return
		// leaves it as it was.
		if (!m_Dirty) {
			return;
		}
		
        if (m_Dirty) {
            CalcQuadArrays(m_UpdateUV);
            Rebuild();
            m_Dirty = false;
        }

        m_UpdateUV = true;
    }
    
    /************************************************************************/

    public void RebuildMesh(bool _updateUV, bool _dirty)
    {
        // With _dirty false, corners and UVs are still recomputed, but Rebuild returns at once and
        // the mesh stays as it was.
        m_Dirty = _dirty;
        CalcQuadArrays(_updateUV);
        Rebuild();
    }
    
    /************************************************************************/

    public void RebuildMeshViaFont()
    {
        // Skips CalcQuadArrays, so corners and UVs set per quad, for instance by SetQuadSize and
        // SetUV, reach the mesh unchanged.
        m_Dirty = true;
        UpdateIndices();
        Rebuild();
    }
    
    /************************************************************************/
    
    public void UpdateIndices()
    {
        int _maxcount = m_Quads.Count;
        for (int i = 0; i < _maxcount; i++)
        {
			m_Quads[i].m_SingleTris[0] = 0;
			m_Quads[i].m_SingleTris[1] = 1;
			m_Quads[i].m_SingleTris[2] = 3;
			m_Quads[i].m_SingleTris[3] = 1;
			m_Quads[i].m_SingleTris[4] = 2;
			m_Quads[i].m_SingleTris[5] = 3;
        }
    }
    
    /************************************************************************/

    public void CalcQuadArrays(bool _updateUV) {
        // Corner 0 is (+w, +h), 1 is (-w, +h), 2 is (-w, -h) and 3 is (+w, -h), where w and h are
        // half the rendered size times the quad's scale; size 32 by 16 at scale 1 gives (16, 8),
        // (-16, 8), (-16, -8) and (16, -8). Disabled quads keep what they had.
        int _maxcount = m_Quads.Count;
        for (int i = 0; i < _maxcount; i++) {
			if (m_Quads[i].m_Enabled) {
				float _halfwidth = m_RenderedSize.x / 2.0f;
				float _halfheight = m_RenderedSize.y / 2.0f;
				m_Position.x = _halfwidth * m_Quads[i].m_QuadScale;
				m_Position.y = _halfheight * m_Quads[i].m_QuadScale;
				m_Quads[i].m_SingleVerts[0] = m_Position;

				m_Position.x = -_halfwidth * m_Quads[i].m_QuadScale;
				m_Position.y = _halfheight * m_Quads[i].m_QuadScale;
				m_Quads[i].m_SingleVerts[1] = m_Position;

				m_Position.x = -_halfwidth * m_Quads[i].m_QuadScale;
				m_Position.y = -_halfheight * m_Quads[i].m_QuadScale;
				m_Quads[i].m_SingleVerts[2] = m_Position;

				m_Position.x = _halfwidth * m_Quads[i].m_QuadScale;
				m_Position.y = -_halfheight * m_Quads[i].m_QuadScale;
				m_Quads[i].m_SingleVerts[3] = m_Position;
				
				if (_updateUV) {
					// The atlas rect is used only when its sheet has a material; otherwise the
					// whole texture, 0 to 1, is mapped.
					if (m_AtlasData != null && m_AtlasData.m_SheetData.m_Material != null) {
						m_Quads[i].m_SingleUVs[3].x = m_AtlasData.m_MetaData.m_UV.x;
						m_Quads[i].m_SingleUVs[3].y = m_AtlasData.m_MetaData.m_UV.y;
						m_Quads[i].m_SingleUVs[2].x = m_AtlasData.m_MetaData.m_UV.z;
						m_Quads[i].m_SingleUVs[2].y = m_AtlasData.m_MetaData.m_UV.y;
						m_Quads[i].m_SingleUVs[1].x = m_AtlasData.m_MetaData.m_UV.z;
						m_Quads[i].m_SingleUVs[1].y = m_AtlasData.m_MetaData.m_UV.w;
						m_Quads[i].m_SingleUVs[0].x = m_AtlasData.m_MetaData.m_UV.x;
						m_Quads[i].m_SingleUVs[0].y = m_AtlasData.m_MetaData.m_UV.w;
					} else {
						m_Quads[i].m_SingleUVs[3].x = 0f;
						m_Quads[i].m_SingleUVs[3].y = 0f;
						m_Quads[i].m_SingleUVs[2].x = 1f;
						m_Quads[i].m_SingleUVs[2].y = 0f;
						m_Quads[i].m_SingleUVs[1].x = 1f;
						m_Quads[i].m_SingleUVs[1].y = 1f;
						m_Quads[i].m_SingleUVs[0].x = 0f;
						m_Quads[i].m_SingleUVs[0].y = 1f;
					}
				}

				m_Quads[i].m_SingleTris[0] = 0;
				m_Quads[i].m_SingleTris[1] = 1;
				m_Quads[i].m_SingleTris[2] = 3;
				m_Quads[i].m_SingleTris[3] = 1;
				m_Quads[i].m_SingleTris[4] = 2;
				m_Quads[i].m_SingleTris[5] = 3;
			}
        }
    }
}

/// <summary>
/// Cap values read by UIQuadObject; m_Alpha limits the colour alpha at each rebuild.
/// </summary>
[System.Serializable]
public class CMaxValues {
    public float m_Alpha = 1.0f;
    public CMaxValues() {
    }
}

/// <summary>
/// One quad's data: corners relative to its centre before rotation, an unrotated offset, per-corner
/// UVs, six triangle indices, a scale for its corners, and a flag that leaves it out of the mesh
/// when false.
/// </summary>
[System.Serializable]
public class CSingleQuadData {
    public bool m_Enabled = true;
    public Vector3 m_Position = Vector3.zero;
    public Vector3[] m_SingleVerts = new Vector3[4];
    public Vector2[] m_SingleUVs = new Vector2[4];
    public int[] m_SingleTris = new int[6];
    public float m_QuadScale = 1f;
    public CSingleQuadData() {
    }
}
