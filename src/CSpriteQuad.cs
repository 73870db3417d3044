/*
 * Builds and keeps a single textured quad for a game object, places it on screen or in the world,
 * and turns touches on it into button clicks. Start sets a countdown of five, and while it lasts
 * each FixedUpdate that has quad data tears the quad down and rebuilds it through DeleteObject,
 * BuildQuad and UpdateObjectFromInspector. BuildQuad creates the quad data from a shared file or
 * from a unique texture or material. UpdateObjectFromInspector then reloads the resource,
 * recomputes the size and calls RebuildFromQuadData to set position, rotation, colour and UVs.
 * After the countdown, FixedUpdate re-places and rebuilds whenever the quad data's m_Dirty flag is
 * set, and click handling reads touch positions from the game controller and passes hits to the
 * button data.
 */
using UnityEngine;
using System.Globalization;

[System.Serializable]
public class CSpriteColourAndMaterial
{
  /// <summary>
  /// When set, BuildQuad takes the unique-quad path and builds with this material instead of a file
  /// or texture.
  /// </summary>
  public Material m_MaterialOverride = null;
  public Color m_Colour = Color.white;
  /// <summary>
  /// Copied into the quad data's maximum alpha each time the quad is built.
  /// </summary>
  public float m_MaxAlpha = 1.0f;
}

/// <summary>
/// Helper to generate a sprite from the provided resource name.
/// You can generate a sprite with its transforms, button data, clicking, animating etc.
/// </summary>
public class CSpriteQuad : MonoBehaviour
{
  public int m_SelectedIndex = 0;

  // Is the quad intialised?
  public bool IsIntialised { get { return m_FreshInstall <= 0; } }

  [HideInInspector]
  public enums._ORIGIN m_Origin = enums._ORIGIN.Center;
  [HideInInspector]
  public enums._ORIGIN m_Anchor = enums._ORIGIN.WorldSpace;
  [HideInInspector]
  public enums._DIRECTION m_Axis = enums._DIRECTION.Billboard;

  // Transforms
  public CSpriteMisc m_Misc = new CSpriteMisc();
  public CSpriteTransforms m_Transforms = new CSpriteTransforms();
  public CSpriteUVSettings m_UVSettings = new CSpriteUVSettings();
  public CSpriteColourAndMaterial m_ColourAndMaterial = new CSpriteColourAndMaterial();
  public CQuadButton m_ButtonData = new CQuadButton();

  /// <summary>
  /// Size the quad data reports for the loaded resource; UpdateSize adds m_AddToSize to it unless
  /// the actual-size flag is set.
  /// </summary>
  private Vector2 m_OriginalSize = Vector2.zero;

  public GameObject m_ActualGameObject = null;
  public UIQuadObject m_InternalQuadData = null;

  public bool m_MiscExpanded = true;
  public bool m_TransformExpanded = true;
  public bool m_UVExpanded = true;
  public bool m_ColourMaterialExpanded = true;
  public bool m_ButtonDataExpanded = true;

  public bool m_EnableRendering = true;
  /// <summary>
  /// Countdown of rebuild passes: it starts at 1, Start raises it to 5, and each FixedUpdate that
  /// has quad data rebuilds once and lowers it by one; IsIntialised turns true when it reaches
  /// zero.
  /// </summary>
  private int m_FreshInstall = 1;

  /// <summary>
  /// Latch for button types outside the listed branches, so they fire once until ResetClick clears
  /// it.
  /// </summary>
  private bool m_Clicked = false;
  private float m_DeltaTime = 0.0f;


  #region Start / Show / Hide / Fade
void Start() {
    m_FreshInstall = 5;
  }

  /// <summary>
  /// Only the exact strings "show" and "hide" act, and any other argument changes nothing.
  /// FixedUpdate also enforces the flag each step by toggling the quad object's active state.
  /// </summary>
  public void Show(string _arguments) {
    if (_arguments == "show") {
      m_EnableRendering = true;
      m_InternalQuadData.Show();
    } else if (_arguments == "hide") {
      m_EnableRendering = false;
      m_InternalQuadData.Hide();
    }
  }

  /// <summary>
  /// The argument is not read; marking the quad data dirty makes the next FixedUpdate re-place and
  /// rebuild it.
  /// </summary>
  public void Fade(string _arguments) {
    m_InternalQuadData.Dirty = true;
  }
  #endregion

  public void ResetClick(string _arguments) {
    m_Clicked = false;
  }

  /// <summary>
  /// Tests only the first touch (index 0), shifted by the button's click offset, against the quad
  /// object, and raises the game's UI blocker flag on a hit.
  /// </summary>
  public bool UIBlockCheck() {
    // If were not active, get out
    if (gameObject.activeSelf == false)
      return false;

    CGame_Controller gameController = CGame_Controller.Instance;
    // If we are clicking inside, then return true
    if (Util.IsClickWithinArea(gameController.ConvertedPos[0] + m_ButtonData.m_ClickOffset, m_ActualGameObject)) {
      Game.Instance.m_UIBlockerPressed = true;
      return true;
    }
    return false;
  }

  /// <summary>
  /// Scans every touch and keeps the last one inside the quad, so with several hits the highest
  /// index decides. Any hit raises the UI blocker flag before the type-specific action runs.
  /// </summary>
  private void ProcessClicks(bool _doubleClicked) {
    if (m_ButtonData.m_ButtonType != _ButtonType.None) {
      int clickedIndex = -1;

      // Store which clicks are within this sprite quad
      for (int nn = 0; nn < CGame_Controller.Instance.TouchCount; ++nn) {
        if (Util.IsClickWithinArea(CGame_Controller.Instance.ConvertedPos[nn] + m_ButtonData.m_ClickOffset, m_ActualGameObject) == true) {
          clickedIndex = nn;
        }
      }

      // We have clicked the buttton
      if (clickedIndex > -1) {
        Game.Instance.m_UIBlockerPressed = true;

        // The blocker type does nothing beyond the flag already set above.
        if (m_ButtonData.m_ButtonType == _ButtonType.UIBlocker) {
          Game.Instance.m_UIBlockerPressed = true;
        }
        else if (m_ButtonData.m_ButtonType == _ButtonType.Single ||
                 m_ButtonData.m_ButtonType == _ButtonType.DoubleClick) {
          // On release a single or double click fires on the release; otherwise only on the first
          // frame of a press, so a held touch fires once.
          if (m_ButtonData.m_OnRelease == true || CGame_Controller.Instance.TouchData(clickedIndex).m_PrevState == CGame_Controller._STATE.Pressing) {
            m_ButtonData.Click(_doubleClicked);
          }
        }
        else if (m_ButtonData.m_ButtonType == _ButtonType.Draggable) {
          // Draggable buttons fire on every call while any touch is inside the quad.
          m_ButtonData.Click(_doubleClicked);
        }
        else {
          // Not yet clicked...
          if (m_Clicked == false) {
            m_ButtonData.Click(_doubleClicked);
            m_Clicked = true;
          }
        }
      }
    }
  }

  /// <summary>
  /// Inactive objects are skipped unless the button is RemoteClickOnly. On-release buttons are
  /// processed only in a step where the controller reports a released touch; other buttons are
  /// processed on every call.
  /// </summary>
  public void ProcessGenericClicks(bool _doubleClicked) {
    if (gameObject.activeSelf == true || m_ButtonData.m_ButtonType == _ButtonType.RemoteClickOnly) {

      if (m_ButtonData.m_OnRelease == false) {
        ProcessClicks(_doubleClicked);
      } else if (m_ButtonData.m_OnRelease == true && CGame_Controller.Instance.TouchReleased) {
        ProcessClicks(_doubleClicked);
      }
    }
  }

  /// <summary>
  /// Calls the button's click directly, bypassing the touch tests, the active check and the latch.
  /// The argument is ignored, and the button's result is returned.
  /// </summary>
  public bool ForceClick(string _arguments) {
    return m_ButtonData.Click(false);
  }

  public bool ForceDoubleClick(string _arguments) {
    return m_ButtonData.Click(true);
  }


  #region UpdateSize
  /// <summary>
  /// Example: original size (64, 32), add (0, 0) and scale 2 give (128, 64). With the actual-size
  /// flag set, add (10, 10) and scale 2 give (20, 20) whatever the resource size is.
  /// </summary>
  public void UpdateSize() {
    // Allows for the size to be modified by additional size testing...
    if (m_Transforms.m_SetAsActualSize == false) {
      m_InternalQuadData.m_RenderedSize = (m_OriginalSize + m_Transforms.m_AddToSize) * m_Transforms.m_ScaleOverride;
    } else {
      m_InternalQuadData.m_RenderedSize = m_Transforms.m_AddToSize * m_Transforms.m_ScaleOverride;
    }

    m_InternalQuadData.Dirty = true;
  }
  #endregion


  #region FixedUpdate
  void FixedUpdate() {
    // A quad whose build failed has no quad data and is skipped.
    if (m_InternalQuadData != null && m_InternalQuadData.m_GameObject != null) {
      // Keeps the quad object's active state matched to m_EnableRendering, calling SetActive only
      // when the two differ.
      if (m_EnableRendering == false) {
        if (m_InternalQuadData.m_GameObject.activeSelf == true) {
          m_InternalQuadData.m_GameObject.SetActive(false);
        }
      } else {
        if (m_InternalQuadData.m_GameObject.activeSelf == false) {
          m_InternalQuadData.m_GameObject.SetActive(true);
        }
      }

      // Each countdown pass checks orientation, destroys the current object, builds a new one and
      // reloads it from the inspector settings.
      if (m_FreshInstall > 0) {
        Game.Instance.CheckOrientation();

        DeleteObject();
        BuildQuad();
        UpdateObjectFromInspector();

        --m_FreshInstall;
      }

      // Inside FixedUpdate, Unity returns the fixed step here, so every timer below advances per
      // physics step.
      m_DeltaTime = Time.deltaTime;

      // Update click timer...
      if (m_ButtonData.m_DisableClickTimer > 0.0f) {
        m_ButtonData.m_DisableClickTimer -= m_DeltaTime;
        if (m_ButtonData.m_DisableClickTimer <= 0.0f) {
          m_ButtonData.m_DisableClickTimer = 0.0f;
        }
      }

      if (m_InternalQuadData != null) {
        // Update the position if it is moving freely (A bit laggy, not a fan but seems to fix the issue)
        if (m_InternalQuadData.m_Dirty == true) {
          // A changed quad is placed again and its mesh rebuilt from its data.
          RebuildFromQuadData();
        }
      }

      // The button update runs last, after any rebuild in this step.
      m_ButtonData.FixedUpdate(m_DeltaTime);
    }
  }
  #endregion

  #region Setters
  public void SetScale(float _scale) {
    m_Transforms.m_ScaleOverride = _scale;
    UpdateSize();
  }

  public void DisableClick(string _arguments) {
    // Parsed with the invariant culture, so "0.5" sets the disable timer to 0.5, which FixedUpdate
    // counts down. Text that isn't a number makes float.Parse throw.
    m_ButtonData.m_DisableClickTimer = float.Parse(_arguments, CultureInfo.InvariantCulture);
  }
  #endregion

  #region Generation
  /// <summary>
  /// Non-unique quads without a material override load a shared file by name. All others build a
  /// unique quad from the material override or, without one, from m_Texture. Shared quads are built
  /// at the origin with the transform's z rotation, unique ones at the transform position plus the
  /// offset.
  /// </summary>
  private void BuildQuad() {
    if (m_Misc.m_IsQuadUnique == false && m_ColourAndMaterial.m_MaterialOverride == null) {
      // The filename is lowercased and given a .png suffix when ".png" appears nowhere in it:
      // "Button" becomes "button.png", while "a.png.bak" is left as it is.
      m_Misc.m_Filename = m_Misc.m_Filename.ToLower();

      // Quick check to see if we have a png at the end or not...
      if (m_Misc.m_Filename.IndexOf(".png") == -1) {
        m_Misc.m_Filename += ".png";
      }

      Util.BuildQuad(ref m_InternalQuadData, m_Misc.m_Filename, m_Transforms.m_ZOrder, Vector3.zero, m_Origin, transform.rotation.eulerAngles.z);

      if (m_InternalQuadData != null) {
        m_InternalQuadData.Anchor = m_Anchor;
      }
    } else {
      if (m_ColourAndMaterial.m_MaterialOverride == null) {
        Util.BuildUniqueQuad(ref m_InternalQuadData, m_Misc.m_Texture, m_Transforms.m_ZOrder, transform.position + m_Transforms.m_OffsetPosition, m_Origin);
      } else {
        Util.BuildUniqueQuad(ref m_InternalQuadData, m_ColourAndMaterial.m_MaterialOverride, m_Transforms.m_ZOrder, transform.position + m_Transforms.m_OffsetPosition, m_Origin);
      }

      if (m_InternalQuadData != null) {
        m_InternalQuadData.Anchor = m_Anchor;
      }
    }

    // A failed build logs and returns before any alpha, layer, renderer or button setup.
    if (m_InternalQuadData == null) {
      Util.Log(this, "Cannot Generate Quad!");
      return;
    }

    m_InternalQuadData.m_MaxValues.m_Alpha = m_ColourAndMaterial.m_MaxAlpha;

    if (m_InternalQuadData != null && m_InternalQuadData.m_Renderer != null) {
      // The same name selects both the renderer's sorting layer and the object's layer.
      m_InternalQuadData.m_Renderer.sortingLayerName = m_Misc.m_SortingLayer;
      m_InternalQuadData.m_GameObject.layer = LayerMask.NameToLayer(m_Misc.m_SortingLayer);

      // This must be set before UpdateObjectFromInspector, which returns at once while it is null.
      m_ActualGameObject = m_InternalQuadData.m_GameObject;

      UpdateObjectFromInspector();

      m_ButtonData.m_Quad = this;
    }
  }

  public void Generate() {
    BuildQuad();
  }


  /// <summary>
  /// DestroyImmediate removes the object at once rather than at the end of the frame, so a
  /// BuildQuad in the same step starts without it. m_InternalQuadData itself is not cleared here.
  /// </summary>
  public void DeleteObject() {
    if (m_ActualGameObject != null) {
      // Delete all references to it...
      if (m_InternalQuadData != null)
        m_InternalQuadData.Destroy();
      DestroyImmediate(m_ActualGameObject);
      m_ActualGameObject = null;
    }
  }
  #endregion

  #region Update
  /// <summary>
  /// Does nothing until an object exists. Missing quad data triggers a full regenerate first;
  /// BuildQuad's own call back into this method then finds quad data and does not regenerate again.
  /// After that the resource is reloaded by filename, its size is read, the size is recomputed and
  /// the quad is placed.
  /// </summary>
  public void UpdateObjectFromInspector() {
    if (m_ActualGameObject == null)
      return;

    if (m_InternalQuadData == null) {
      DeleteObject();
      Generate();
    }

    Util.UpdateQuadWithNewResource(ref m_InternalQuadData, m_Misc.m_Filename);
    m_OriginalSize = m_InternalQuadData.m_OriginalSize;

    // Grab the new transform
    m_InternalQuadData.m_AllowScreenPositionCalculation = false;

    UpdateSize();

    RebuildFromQuadData();
  }

  /// <summary>
  /// Places the quad's object by its anchor and origin and rebuilds its mesh from the quad data, so
  /// a size or offset changed since is drawn.
  /// </summary>
  private void RebuildFromQuadData() {
    // For a billboard whose origin is WorldSpace, the object is turned so its forward matches the
    // camera's forward (position minus the camera-rotated back vector) and its up matches the
    // camera's up.
    if (m_Axis == enums._DIRECTION.Billboard && m_Origin == enums._ORIGIN.WorldSpace) {
      m_InternalQuadData.m_GameObject.transform.LookAt(m_InternalQuadData.m_GameObject.transform.position - (Game.Instance.m_Camera3DComponent.transform.rotation * Vector3.back), Game.Instance.m_Camera3DComponent.transform.rotation * Vector3.up);
    }

    m_InternalQuadData.SetParent(gameObject.transform);

    if (m_InternalQuadData.m_GameObject != null) {
      Vector3 _position = Vector3.zero;

      // Anchors pin the quad to a screen edge or corner using half the camera width and the
      // orthographic size, and the offset signs differ per anchor. With width 10, orthographic
      // size 5 and offset (1, 2), LeftCenter gives (-6, -2), TopRight gives (6, 7) and TopLeft
      // gives (-4, 3). Anchors not listed, such as Center, stay at zero.
      switch (m_Anchor) {
        case enums._ORIGIN.LeftCenter:
          _position.x = -Game.Instance.m_UIData.m_CameraWidth / 2.0f;
          _position.x -= m_Transforms.m_OffsetPosition.x;
          _position.y = -m_Transforms.m_OffsetPosition.y;
          break;

        case enums._ORIGIN.RightCenter:
          _position.x = Game.Instance.m_UIData.m_CameraWidth / 2.0f;
          _position.x -= m_Transforms.m_OffsetPosition.x;
          _position.y = -m_Transforms.m_OffsetPosition.y;
          break;

        case enums._ORIGIN.TopRight:
          _position.x = Game.Instance.m_UIData.m_CameraWidth / 2.0f;
          _position.y = Game.Instance.m_UIData.m_OrthographicSize + m_Transforms.m_OffsetPosition.y;
          _position.x += m_Transforms.m_OffsetPosition.x;
          break;

        case enums._ORIGIN.TopLeft:
          _position.x = -Game.Instance.m_UIData.m_CameraWidth / 2.0f;
          _position.y = Game.Instance.m_UIData.m_OrthographicSize;
          _position.x += m_Transforms.m_OffsetPosition.x;
          _position.y -= m_Transforms.m_OffsetPosition.y;
          break;

        case enums._ORIGIN.TopCenter:
          _position.x = 0.0f;
          float _height = Game.Instance.m_UIData.m_OrthographicSize;
          _position.x -= m_Transforms.m_OffsetPosition.x;
          _position.y = _height - m_Transforms.m_OffsetPosition.y;
          break;

        case enums._ORIGIN.BottomLeft:
          _position.x = -Game.Instance.m_UIData.m_CameraWidth / 2.0f;
          _position.y = -(Game.Instance.m_UIData.m_OrthographicSize + m_Transforms.m_OffsetPosition.y);
          _position.x += m_Transforms.m_OffsetPosition.x;
          break;

        case enums._ORIGIN.BottomRight:
          _position.x = Game.Instance.m_UIData.m_CameraWidth / 2.0f;
          _position.y = -(Game.Instance.m_UIData.m_OrthographicSize + m_Transforms.m_OffsetPosition.y);
          _position.x += m_Transforms.m_OffsetPosition.x;
          break;

        case enums._ORIGIN.BottomCenter:
          _position.y = -Game.Instance.m_UIData.m_OrthographicSize;
          _position += m_Transforms.m_OffsetPosition;
          break;

        // ScreenPosition uses the host transform plus the offset, while WorldSpace uses the host
        // transform without any offset.
        case enums._ORIGIN.ScreenPosition:
          _position = transform.position + m_Transforms.m_OffsetPosition;
          break;

        case enums._ORIGIN.WorldSpace:
          _position = transform.position;
          break;
      }

      // Shift the OBJECT if we should be using an alternate origin other than the middle
      Vector3 _originOffset = Vector3.zero;

      // The origin moves the object by half its rendered size: with size (4, 2), BottomLeft adds
      // (2, 1) and TopLeft adds (2, -1). Center and any unlisted origin get no shift.
      switch (m_Origin) {
        case enums._ORIGIN.Center:
          // Nothing to do here...
          break;

        case enums._ORIGIN.BottomLeft:
          _originOffset.x += m_InternalQuadData.m_RenderedSize.x / 2.0f;
          _originOffset.y += m_InternalQuadData.m_RenderedSize.y / 2.0f;
          break;
        case enums._ORIGIN.TopLeft:
          _originOffset.x += m_InternalQuadData.m_RenderedSize.x / 2.0f;
          _originOffset.y -= m_InternalQuadData.m_RenderedSize.y / 2.0f;
          break;
        case enums._ORIGIN.TopCenter:
          _originOffset.y -= m_InternalQuadData.m_RenderedSize.y / 2.0f;
          break;
        case enums._ORIGIN.BottomCenter:
          _originOffset.y += m_InternalQuadData.m_RenderedSize.y / 2.0f;
          break;
      }

      // Billboard and any other axis share the last branch, and every branch uses m_Rotation as
      // the z angle.
      if (m_Axis == enums._DIRECTION.X) {
        m_InternalQuadData.m_GameObject.transform.rotation = Quaternion.Euler(90, 0, m_Transforms.m_Rotation);
      } else if (m_Axis == enums._DIRECTION.Y) {
        m_InternalQuadData.m_GameObject.transform.rotation = Quaternion.Euler(0, 90, m_Transforms.m_Rotation);
      } else if (m_Axis == enums._DIRECTION.Z) {
        m_InternalQuadData.m_GameObject.transform.rotation = Quaternion.Euler(0, 0, m_Transforms.m_Rotation);
      } else {
        m_InternalQuadData.m_GameObject.transform.rotation = Quaternion.Euler(0, 0, m_Transforms.m_Rotation);
      }

      m_InternalQuadData.m_GameObject.transform.position = _position + _originOffset;
      // Size is carried by m_RenderedSize, so the transform scale is held at one.
      m_InternalQuadData.m_GameObject.transform.localScale = new Vector3(1, 1, 1);

      m_InternalQuadData.SetColour(m_ColourAndMaterial.m_Colour);
      m_InternalQuadData.m_Colour.a = m_ColourAndMaterial.m_Colour.a;
      // Points the quad data's object reference back at the object this component tracks.
      m_InternalQuadData.m_GameObject = m_ActualGameObject;
      m_InternalQuadData.ZOverride = m_Transforms.m_ZOrder;

      // Set UV overrides
      if (m_UVSettings.m_Override != Vector4.zero) {
        m_InternalQuadData.m_UpdateUV = false;
        m_InternalQuadData.m_Quads[0].m_SingleUVs[0] = new Vector2(m_UVSettings.m_Override.x, m_UVSettings.m_Override.y);
        m_InternalQuadData.m_Quads[0].m_SingleUVs[1] = new Vector2(m_UVSettings.m_Override.z, m_UVSettings.m_Override.y);

        m_InternalQuadData.m_Quads[0].m_SingleUVs[2] = new Vector2(m_UVSettings.m_Override.z, -m_UVSettings.m_Override.w);
        m_InternalQuadData.m_Quads[0].m_SingleUVs[3] = new Vector2(m_UVSettings.m_Override.x, -m_UVSettings.m_Override.w);
      }

      m_InternalQuadData.m_UVPadding = m_UVSettings.m_Padding;
      m_InternalQuadData.Dirty = true;
    }

    // This runs unconditionally at the end, so the mesh is rebuilt on every call.
    m_InternalQuadData.RebuildQuad();
  }

  /// <summary>
  /// "alphaoff" sets alpha to 0, and any other argument sets it to 1. The stored colour, the quad
  /// colour and the mesh are updated together, and nothing changes without quad data.
  /// </summary>
  public void Reset(string _arguments) {
    float _alpha = 1.0f;

    if (_arguments == "alphaoff") {
      _alpha = 0.0f;
    }

    if (m_InternalQuadData != null) {
      m_ColourAndMaterial.m_Colour.a = _alpha;
      m_InternalQuadData.m_Colour = m_ColourAndMaterial.m_Colour;
      m_InternalQuadData.m_Colour.a = _alpha;

      m_InternalQuadData.RebuildMesh(false, true);
    }
  }

  public void SetMaterial(Material _material) {
    m_InternalQuadData.m_Renderer.material = _material;
  }

  /// <summary>
  /// Stores the angle that RebuildFromQuadData applies to the quad object, and also turns this host
  /// transform about z right away.
  /// </summary>
  public void SetRotation(float _rotation) {
    m_Transforms.m_Rotation = _rotation;
    transform.rotation = Quaternion.Euler(0.0f, 0.0f, _rotation);
  }

  public void SetAlpha(float _alpha) {
    m_ColourAndMaterial.m_Colour.a = _alpha;
    m_InternalQuadData.SetAlpha(_alpha);
  }

  /// <summary>
  /// Parsed with the invariant culture, so "0.25" works under any locale; non-numeric text makes
  /// float.Parse throw.
  /// </summary>
  public void SetAlpha(string _arguments) {
    float _alpha = float.Parse(_arguments, CultureInfo.InvariantCulture);
    m_ColourAndMaterial.m_Colour.a = _alpha;
    m_InternalQuadData.SetAlpha(_alpha);
  }

  /// <summary>
  /// The alpha is written to both colours first; then the full colour replaces the stored one and
  /// is applied to the quad.
  /// </summary>
  public void SetColour(Color _colour) {
    m_ColourAndMaterial.m_Colour.a = _colour.a;
    m_InternalQuadData.m_Colour.a = _colour.a;
    m_ColourAndMaterial.m_Colour = _colour;
    m_InternalQuadData.SetColour(_colour);
  }

  /// <summary>
  /// The name is checked against the atlas manager first. An unknown name leaves the filename and
  /// the current quad unchanged; a known one is stored and the quad is fully rebuilt, and on the
  /// shared-file path BuildQuad lowercases it and adds .png when needed.
  /// </summary>
  public void UpdateResource(string _arguments) {
    fenrolio.CImageData _image = fenrolio.CAtlasManager.Instance.Get(_arguments, false);

    if (_image != null) {
      m_Misc.m_Filename = _arguments;
      DeleteObject();
      Generate();
      UpdateObjectFromInspector();
    }
  }
  #endregion
}
