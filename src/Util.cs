/*
 * Static helpers shared across the game. They parse comma-separated text into bools, vectors and
 * rects, and build UIQuadObject sprites from atlas entries, plain textures or a font material.
 * They make null-guarded lifecycle calls on CBaseClass, log with the calling method's name, test
 * touches and clicks through CGame_Controller, and draw random numbers and shuffles from one
 * shared generator. Smaller XML, scene, animation-curve and transform utilities round it out. The
 * atlas builders call CAtlasManager.Instance, and several helpers read Game.Instance settings,
 * without a null check on that singleton, so those instances must exist before such calls.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using System.Diagnostics;
using System.Xml;
using System.Reflection;
using fenrolio;
using System.Globalization;

/// <summary>
/// Static helpers only; every member is static, and the only state kept is one random generator.
/// </summary>
public class Util
{
    /**
	 * Simple little string to long hashing function
	 */
    public static void Hash(string _text, ref long _hash)
    {
        // Folds each character into the caller's running value as hash * 33 XOR char; shifting
        // left by 5 and adding itself is times 33. Because the value comes in by ref, calls can
        // chain over several strings, and overflow wraps in the default unchecked context.
        // Starting from 0, "ab" gives 0*33 ^ 97 = 97, then 97*33 ^ 98 = 3201 ^ 98 = 3299. An empty
        // string leaves the hash unchanged.
        for (int i = 0; i < _text.Length; ++i)
        {
            _hash = ((_hash << 5) + _hash) ^ _text[i];
        }
    }

    /**
	 * Simple little boolean parser
	 */
    public static bool ParseBool(string text)
    {
        // Only the first comma field counts, and it must be exactly "1": "1,0" gives true, while
        // "true", " 1" or "2" give false. An empty string splits into one empty field and so gives
        // false.
        String[] valuearray = text.Split(",".ToCharArray());

        if ((valuearray[0] == "1"))
        {
            return true;
        }

        return false;
    }

    /**
	 * Simple little 2d vector parser
	 */
    public static Vector2 Parse2(string text)
    {
        // Parse2, Parse3, Parse4 and ParseRect need at least that many comma fields or indexing
        // throws; extra fields are ignored. Values are dotted decimals in any locale; bad text
        // throws. "1.5,2" gives (1.5, 2).
        String[] valuearray = text.Split(",".ToCharArray());

        return new Vector2(float.Parse(valuearray[0], CultureInfo.InvariantCulture), float.Parse(valuearray[1], CultureInfo.InvariantCulture));
    }

    /**
	 * Simple little 3d vector parser
	 */
    public static Vector3 Parse3(string text)
    {
        String[] valuearray = text.Split(",".ToCharArray());

        return new Vector3(float.Parse(valuearray[0], CultureInfo.InvariantCulture), float.Parse(valuearray[1], CultureInfo.InvariantCulture), float.Parse(valuearray[2], CultureInfo.InvariantCulture));
    }

    /**
	 * Simple little 4d vector parser
	 */
    public static Vector4 Parse4(string text)
    {
        String[] valuearray = text.Split(",".ToCharArray());

        return new Vector4(float.Parse(valuearray[0], CultureInfo.InvariantCulture), float.Parse(valuearray[1], CultureInfo.InvariantCulture), float.Parse(valuearray[2], CultureInfo.InvariantCulture), float.Parse(valuearray[3], CultureInfo.InvariantCulture));
    }

    /**
	 * Simple little rect parser
	 */
    public static Rect ParseRect(string text)
    {
        // Fields map in order to x, y, width and height of the Rect: "0,0,64,32" is a 64 by 32
        // rect at the origin.
        String[] valuearray = text.Split(",".ToCharArray());

        return new Rect(float.Parse(valuearray[0], CultureInfo.InvariantCulture), float.Parse(valuearray[1], CultureInfo.InvariantCulture), float.Parse(valuearray[2], CultureInfo.InvariantCulture), float.Parse(valuearray[3], CultureInfo.InvariantCulture));
    }

    /**
	 * Build quad from the atlas
	 */
    public static UIQuadObject BuildQuad(string _name, Material _material, string _imagename, float _zoverride, enums._ORIGIN _origin)
    {
        // A name the atlas does not know makes the method return null instead of a quad, so
        // callers must check the result.
        CImageData data = CAtlasManager.Instance.Get(_imagename, false);
        if (data != null)
        {
            UIQuadObject pNewQuad = new UIQuadObject();
            pNewQuad.AddQuadData();
            pNewQuad.AddComponents(_name, _material, false);
            pNewQuad.m_AtlasData = data;
            pNewQuad.ZOverride = _zoverride;
            pNewQuad.AllowScreenPositionCalculation = true;
            // UV slot 0 takes the atlas metadata's four UV values, so the quad samples only its
            // own region of the sheet.
            pNewQuad.SetUV(0, data.m_MetaData.m_UV.x, data.m_MetaData.m_UV.y, data.m_MetaData.m_UV.z, data.m_MetaData.m_UV.w);
            pNewQuad.m_RenderedSize = data.m_MetaData.m_TrimSize;
            pNewQuad.OriginalSize = pNewQuad.m_RenderedSize;
            pNewQuad.Origin = _origin;
            // When the atlas marks the image as rotated by 90, width and height are swapped: a
            // trim size of (40, 20) gives rendered and original sizes of (20, 40). Any other
            // rotation value keeps the trim size as it is.
            if (data.m_MetaData.m_Rotated == 90)
            {
                pNewQuad.m_RenderedSize = new Vector2(data.m_MetaData.m_TrimSize.y, data.m_MetaData.m_TrimSize.x);
                pNewQuad.OriginalSize = pNewQuad.m_RenderedSize;
            }

            return pNewQuad;
        }
        return null;
    }

    /// <summary>
    /// Builds the quad with the same steps, in the same order, as the overload above, returning
    /// null for an unknown image name.
    /// </summary>
    public static UIQuadObject BuildQuad(string _name, Material _material, string _imagename, float _zoverride, UIQuadObject _batch, enums._ORIGIN _origin)
    {
        CImageData data = CAtlasManager.Instance.Get(_imagename, false);
        if (data != null)
        {
            UIQuadObject pNewQuad = new UIQuadObject();
            pNewQuad.AddQuadData();
            pNewQuad.AddComponents(_name, _material, false);
            pNewQuad.m_AtlasData = data;
            pNewQuad.ZOverride = _zoverride;
            pNewQuad.AllowScreenPositionCalculation = true;
            pNewQuad.SetUV(0, data.m_MetaData.m_UV.x, data.m_MetaData.m_UV.y, data.m_MetaData.m_UV.z, data.m_MetaData.m_UV.w);
            pNewQuad.m_RenderedSize = data.m_MetaData.m_TrimSize;
            pNewQuad.OriginalSize = pNewQuad.m_RenderedSize;
            pNewQuad.Origin = _origin;
            if (data.m_MetaData.m_Rotated == 90)
            {
                pNewQuad.m_RenderedSize = new Vector2(data.m_MetaData.m_TrimSize.y, data.m_MetaData.m_TrimSize.x);
                pNewQuad.OriginalSize = pNewQuad.m_RenderedSize;
            }

            return pNewQuad;
        }
        return null;
    }

    /**
	 * Build a quad from a custom
	 */
    public static void BuildQuad(ref UIQuadObject _quad, string _name, Material _material, Texture2D _texture, float _zoverride, enums._ORIGIN _origin)
    {
        // Material and texture are both required; when either is null a message is logged, nothing
        // is built, and _quad keeps whatever the caller passed in.
        if ((_material == null) || (_texture == null))
        {
            Log(null, "Missing Font Material or Texture");
            return;
        }

        _quad = new UIQuadObject();
        _quad.AddQuadData();
        _quad.AddComponents(_name, _material, false);
        _quad.ZOverride = _zoverride;
        _quad.AllowScreenPositionCalculation = true;
        // UVs span the whole texture, from (0, 0) to (1, 1), since no atlas region applies here.
        _quad.SetUV(0, 0, 0, 1, 1);
        _quad.Origin = _origin;
        // Rendered and original sizes equal the texture's pixel size, so a 128 by 64 texture gives
        // (128, 64).
        _quad.m_RenderedSize = new Vector2(_texture.width, _texture.height);
        _quad.OriginalSize = _quad.m_RenderedSize;
    }

    /**
	 * Build a quad for usinf Font Engine
	 */
    public static void BuildQuadViaFont(ref UIQuadObject _quad, string _name, Material _material, float _zoverride, enums._ORIGIN _origin)
    {
        // Only the material is checked; when it is null the quad is left as the caller passed it.
        if ((_material == null))
        {
            Log(null, "Missing Font Material or Texture");
            return;
        }

        _quad = new UIQuadObject();
        _quad.AddQuadData();
        _quad.AddComponents(_name, _material, false);
        _quad.ZOverride = _zoverride;
        _quad.AllowScreenPositionCalculation = true;
        _quad.SetUV(0, 0, 0, 1, 1);
        _quad.Origin = _origin;
        // With no texture to measure, the size starts at (0, 0).
        _quad.m_RenderedSize = new Vector2(0, 0);
        _quad.OriginalSize = _quad.m_RenderedSize;
    }

    /**
	 * Build a single UIQuadObject
	 */
    public static void BuildUniqueQuad(ref UIQuadObject _quad, Material _material, float _zoverride, Vector3 _position, enums._ORIGIN _origin)
    {
        // Needs a material with a main texture; otherwise nothing is logged and _quad stays as
        // passed. The quad is named after that texture, and its size comes from the texture's
        // width and height.
        if ((_material != null) && (_material.mainTexture != null))
        {
            _quad = new UIQuadObject();
            _quad.AddQuadData();
            _quad.AddComponents(_material.mainTexture.name, _material, false);
            _quad.m_AtlasData = null;
            _quad.ZOverride = _zoverride;
            _quad.SetUV(0, 0, 0, 1, 1);
            _quad.AllowScreenPositionCalculation = true;
            _quad.Position = _position;
            _quad.Origin = _origin;

            float width = _material.mainTexture.width;
            float height = _material.mainTexture.height;

            _quad.m_RenderedSize = new Vector2(width, height);
            _quad.OriginalSize = _quad.m_RenderedSize;
        }
    }


    /**
   * Build Quad with Texture Allocated
   */
    public static void BuildQuad(ref UIQuadObject _quad, string _texture, float _zoverride, Vector3 _position, enums._ORIGIN _origin, float _initialangle)
    {
        // Unlike the atlas overloads that return a quad, an unknown name here is logged and _quad
        // keeps its old value rather than becoming null.
        CImageData data = CAtlasManager.Instance.Get(_texture, false);
        if (data == null)
        {
            Log(null, "Missing AtlasImage");
            return;
        }

        // A missing texture or material is only logged; the quad is still built from whatever the
        // sheet holds.
        if (data.m_SheetData.m_Texture == null)
        {
            Log(null, "Missing Texture");
        }

        if (data.m_SheetData.m_Material == null)
        {
            Log(null, "Missing Material");
        }
        else
        {
            // The sheet's texture is bound to the material's _MainTex before the quad takes that
            // material.
            data.m_SheetData.m_Material.SetTexture("_MainTex", data.m_SheetData.m_Texture);
        }

        _quad = new UIQuadObject();
        _quad.AddQuadData();
        _quad.AddComponents(data.m_Filename, data.m_SheetData.m_Material, false);
        _quad.m_AtlasData = data;
        _quad.ZOverride = _zoverride;
        _quad.SetUV(0, data.m_MetaData.m_UV.x, data.m_MetaData.m_UV.y, data.m_MetaData.m_UV.z, data.m_MetaData.m_UV.w);
        _quad.AllowScreenPositionCalculation = true;
        _quad.Position = _position;
        _quad.Origin = _origin;
        _quad.m_RenderedSize = new Vector2(data.m_MetaData.m_TrimSize.x, data.m_MetaData.m_TrimSize.y);
        _quad.OriginalSize = _quad.m_RenderedSize;

        // A positive angle is stored as its complement to a full turn: 90 gives a rotation offset
        // of 360 - 90 = 270. Zero or negative angles leave the offset untouched.
        if (_initialangle > 0)
        {
            _quad.m_RotationOffset = 360 - _initialangle;
        }

        // The 90-degree swap runs after the trim size is set, so it overrides it exactly as in the
        // other atlas builders.
        if (data.m_MetaData.m_Rotated == 90)
        {
            _quad.m_RenderedSize = new Vector2(data.m_MetaData.m_TrimSize.y, data.m_MetaData.m_TrimSize.x);
            _quad.OriginalSize = _quad.m_RenderedSize;
        }
    }

    /**
	 * Build a single UIQuadObject we can use for buttons
	 */
    public static void BuildUniqueQuad(ref UIQuadObject _quad, Texture2D _texture, float _zoverride, Vector3 _position, enums._ORIGIN _origin)
    {
        // A null texture leaves _quad unchanged. Otherwise UIMaterial supplies a fresh material on
        // each call, so every quad built this way gets its own material holding this texture.
        if ((_texture != null))
        {

            Material pNewMaterial = UIMaterial(true);
            pNewMaterial.mainTexture = _texture;

            // Position is set only after BuildQuad, because BuildQuad replaces _quad with a new
            // object.
            BuildQuad(ref _quad, _texture.name, pNewMaterial, _texture, _zoverride, _origin);
            _quad.Position = _position;
            _quad.Origin = _origin;
            _quad.m_AtlasData = null;
        }
    }

    /**
	 * Allocates a new Material
	 * Support for multiple shaders
	 */
    public static Material UIMaterial(bool _new)
    {
        // The shader starts as a built-in Unity shader found by name, and a default shader set in
        // Game.Instance's texture settings takes its place. A new Material is created on every
        // call.
        Shader pShader = Shader.Find("Mobile/Particles/Alpha Blended");
        if (Game.Instance != null && Game.Instance.m_TextureSettings.m_DefaultShader != null)
        {
            pShader = Game.Instance.m_TextureSettings.m_DefaultShader;
        }

        return new Material(pShader);
    }

    public static Material UniqueMaterial(string _resource)
    {
        // Loads by Resources path; the cast throws if the asset at that path is not a Material.
        return (Material)Resources.Load(_resource);
    }

    public static CBaseClass InitialiseClass(CBaseClass _class)
    {
        // Returns its argument so a caller can initialise and assign in one expression; null
        // passes straight through without a call.
        if (_class != null)
        {
            _class.Initialise();
        }
        return _class;
    }

    /**
	 * Base class update for when we are using those cheeky base classes
	 */
    public static void UpdateClass(CBaseClass _class)
    {
        // A null class is skipped, and the same guard applies in FixedUpdateClass and
        // DestroyClass.
        if (_class != null)
        {
            _class.Update();
        }
    }

    /**
	 * Base fixed update class for when we are using the base classes
	 */
    public static void FixedUpdateClass(CBaseClass _class)
    {
        if (_class != null)
        {
            _class.FixedUpdate();
        }
    }

    /**
	 * Base class udpate for tidying up and destroying both external pointers and memory accordingly
	 */
    public static void DestroyClass(CBaseClass _class)
    {
        if (_class != null)
        {
            _class.Destroy();
            // Only this method's copy of the reference is cleared; the caller's own variable still
            // points to the destroyed object.
            _class = null;
        }
    }

    /**
   * Support for those sprites where we can dynamically load them dynamically and update the UV coords
   */
    public static void UpdateQuadWithNewResource(ref UIQuadObject _quad, string _resource)
    {
        // Retargets an existing quad to another atlas entry, with the same UV, size and 90-degree
        // swap rules as the builders. An unknown name leaves the quad and its mesh unchanged.
        CImageData data = CAtlasManager.Instance.Get(_resource, false);
        if (data != null)
        {
            _quad.SetUV(0, data.m_MetaData.m_UV.x, data.m_MetaData.m_UV.y, data.m_MetaData.m_UV.z, data.m_MetaData.m_UV.w);
            _quad.m_RenderedSize = data.m_MetaData.m_TrimSize;
            _quad.OriginalSize = _quad.m_RenderedSize;
            if (data.m_MetaData.m_Rotated == 90)
            {
                _quad.m_RenderedSize = new Vector2(data.m_MetaData.m_TrimSize.y, data.m_MetaData.m_TrimSize.x);
                _quad.OriginalSize = _quad.m_RenderedSize;
            }
            _quad.RebuildMesh(true, false);
        }
    }

    /// <summary>
    /// Performs the same steps as the ref overload above.
    /// </summary>
    public static void UpdateQuadWithNewResource(UIQuadObject _quad, string _resource)
    {
        CImageData data = CAtlasManager.Instance.Get(_resource, false);
        if (data != null)
        {
            _quad.SetUV(0, data.m_MetaData.m_UV.x, data.m_MetaData.m_UV.y, data.m_MetaData.m_UV.z, data.m_MetaData.m_UV.w);
            _quad.m_RenderedSize = data.m_MetaData.m_TrimSize;
            _quad.OriginalSize = _quad.m_RenderedSize;
            if (data.m_MetaData.m_Rotated == 90)
            {
                _quad.m_RenderedSize = new Vector2(data.m_MetaData.m_TrimSize.y, data.m_MetaData.m_TrimSize.x);
                _quad.OriginalSize = _quad.m_RenderedSize;
            }
            _quad.RebuildMesh(true, false);
        }
    }

    /**
   * Clear animation table of keyframes
   */
    public static void ClearAnimationTable(ref AnimationCurve _curve)
    {
        // The count is read once and key 0 is removed that many times, because each removal shifts
        // the remaining keys down. An empty curve is left as it is.
        int length = _curve.keys.Length;
        for (int i = 0; i < length; i++)
        {
            _curve.RemoveKey(0);
        }
    }

    /**
   * Log Controller
   */
    public static void Log(object _object, string _text)
    {
        string pText = string.Empty;

        // Frame 1 of a fresh stack trace is the method that called Log. So a call from method Foo,
        // passing an object whose runtime type is Bar, prints "Bar:Foo:" followed by the text.
        StackTrace st = new StackTrace();

        MethodBase method = st.GetFrame(1).GetMethod();
        string name = method.Name;

        if (_object != null)
        {
            pText = _object.GetType().Name + ":" + name + ":" + _text;
        }
        else
        {
            pText = "NULL :" + name + ":" + _text;

        }

        UnityEngine.Debug.Log(pText);

        // The console line is written on every call; the on-screen copy also needs Game.Instance,
        // its on-screen logging flag and a Debug.Logging instance.
        if (Game.Instance != null)
        {
            if (Game.Instance.m_LogSettings.m_AllowOnScreenLogging && Debug.Logging.m_pInstance != null)
            {
				Debug.Logging.m_pInstance.Message(pText);
            }
        }

        st = null;
    }

    /**
	 * Check if Touch is allowed
	 */
    public static bool AllowedTouchCheck()
    {
        // True only when Game.Instance, CGame_Controller.Instance and that controller's Touch are
        // all present.
        if (Game.Instance != null)
        {
            if (CGame_Controller.Instance != null && CGame_Controller.Instance.Touch != null)
            {
                return true;
            }
        }
        return false;
    }

    /**
	 *  Check for valid click
	 */
    public static bool CheckPrevClickState(ref UIQuadObject _quad, CGame_Controller._STATE _state)
    {
        // Unlike AllowedTouchCheck, this does not test CGame_Controller.Instance for null, so the
        // controller must exist. It is true when the previous touch state equals _state and the
        // first converted position, ConvertedPos[0], lies within the quad.
        if (CGame_Controller.Instance.Touch != null && CGame_Controller.Instance.Touch.m_PrevState == _state && _quad != null)
        {
            if (_quad.IsClickWithinArea(CGame_Controller.Instance.ConvertedPos[0]))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// One generator shared by RandomRange and ShuffleList: generators made in quick succession
    /// can share a clock seed and give the same numbers.
    /// </summary>
    private static System.Random m_Random = new System.Random();

    /**
   * Generate Random Int Number between Range
   */
    public static int RandomRange(int _min, int _max)
    {
        // The upper bound is exclusive: RandomRange(1, 4) gives 1, 2 or 3, equal bounds return
        // _min, and _min greater than _max throws.
        return m_Random.Next(_min, _max);
    }

    /**
   * Shuffle List by descriptive value
   */
    public static List<T> ShuffleList<T>(List<T> _list, int _amount)
    {
        int src = 0;
        int dst = 0;

        // Reading _list[0] up front makes an empty list throw here, before any shuffling starts.
        T temp = _list[0];

        System.Random r = m_Random;

        // Swaps in place and returns the same list. Only swaps of two different slots count toward
        // _amount; the do-while makes at least one attempt even when _amount is zero or less. A
        // list of one item has no two different slots, so it is left as it is.
        do
        {
            // Source and destination are drawn independently, so for a list of 4 about one attempt
            // in 4 picks the same slot and is retried without counting.
            src = r.Next(0, _list.Count);
            dst = r.Next(0, _list.Count);

            if (src != dst)
            {
                temp = _list[src];
                _list[src] = _list[dst];
                _list[dst] = temp;
                _amount--;
            }


        } while (_amount > 0 && _list.Count > 1);

        return _list;
    }

    /**
   * Move to Util helper function that can be accessed globally
   * removing all resources that are not used in game.
   */
    public static void RemoveUnusedAssets()
    {
        // UnloadUnusedAssets returns an AsyncOperation that is not waited on here; GC.Collect then
        // forces a full managed collection straight away.
        Resources.UnloadUnusedAssets();

        System.GC.Collect();
    }


    /**
   * Converts from World Position to Screen Position
   */
    public static void ConvertWorldToScreen(Camera _camera, Vector3 _position, ref Vector3 _output)
    {
        // Requires Game.Instance. The viewport point, from 0 to 1, becomes camera units centred on
        // zero, with x also scaled by the designed aspect ratio. With camera width 800, height 600
        // and ratio 1, viewport (1, 1) maps to (-400 + 800, -300 + 600) = (400, 300), and (0.5,
        // 0.5) maps to (0, 0). The ratio scales only the product term, not the half-width offset,
        // and z is always set to 0.
        float ratio = Game.Instance.m_UIData.m_DesignedScreenWidth / Game.Instance.m_UIData.m_DesignedScreenHeight;

        _output = _camera.WorldToViewportPoint(_position);
        _output.x = -(Game.Instance.m_UIData.m_CameraWidth / 2) + (_output.x * Game.Instance.m_UIData.m_CameraWidth) * ratio;
        _output.y = -(Game.Instance.m_UIData.m_CameraHeight / 2) + _output.y * Game.Instance.m_UIData.m_CameraHeight;
        _output.z = 0;
    }

    /**
   * Check if point is within bounds of object
   */
    public static bool IsClickWithinArea(Vector3 _worldpoint, GameObject _object)
    {
        // The object needs a Renderer, because its world bounds are what the point is tested
        // against.
        Bounds objectRendererBounds = _object.GetComponent<Renderer>().bounds;

        // The point's z is moved onto the bounds' centre, so only x and y decide the test,
        // whatever depth the click came in at.
        _worldpoint.z = objectRendererBounds.center.z;

        if (objectRendererBounds.Contains(_worldpoint))
        {
            return true;
        }

        return false;
    }

    /**
   * Get all objects in scene
   */
    public static List<GameObject> GetAllObjectsInScene(bool _bOnlyRoot)
    {
        // FindObjectsOfTypeAll also returns inactive objects and loaded assets such as prefabs,
        // not only objects placed in a scene.
        GameObject[] pAllObjects = (GameObject[])Resources.FindObjectsOfTypeAll(typeof(GameObject));
        List<GameObject> pReturnObjects = new List<GameObject>();


        foreach (GameObject pObject in pAllObjects)
        {
            // With _bOnlyRoot set, only objects without a parent are kept.
            if (_bOnlyRoot && pObject.transform.parent != null)
                continue;

            // The flags are compared for equality, so objects flagged exactly NotEditable or
            // exactly HideAndDontSave are dropped, but a flag mixed with others, such as
            // NotEditable together with DontSaveInBuild, still passes.
            if (pObject.hideFlags == HideFlags.NotEditable || pObject.hideFlags == HideFlags.HideAndDontSave)
                continue;

            pReturnObjects.Add(pObject);
        }

        return pReturnObjects;
    }

    /**
   * Return max time from animation curve
   */
    public static float GetMaxTime(AnimationCurve _curve)
    {
        float t = 0;

        // Every key is scanned instead of taking the last, so the largest time wins in any key
        // order. An empty curve, or one whose times are all negative, gives 0.
        for (int i = 0; i < _curve.keys.Length; i++)
        {
            if (_curve[i].time >= t)
            {
                t = _curve[i].time;
            }
        }

        return t;
    }

    /**
   * Process all the messages stored in the object
   */
    public static void ProcessMessages(ref List<ComponentMessenger.MessageData> _messages)
    {
        // Sends every message in list order with a null component; the overload below passes its
        // component to each message instead.
        for (int i = 0; i < _messages.Count; i++)
        {
            _messages[i].Send(null);
        }
    }

    public static void ProcessMessages(Component _component, ref List<ComponentMessenger.MessageData> _messages)
    {
        for (int i = 0; i < _messages.Count; i++)
        {
            _messages[i].Send(_component);
        }
    }

    /**
   * Search for node within a node's children
   */
    public static XmlNode GetNode(XmlNode _node, string _name)
    {
        for (int i = 0; i < _node.ChildNodes.Count; i++)
        {
            // Matches when the child's name contains _name anywhere, ignoring case, and returns
            // the first match in order. Searching for "item" finds a child named "ItemList" before
            // a later child named "item". Only direct children are searched, and the result is
            // null when none match.
            if (_node.ChildNodes[i].Name.IndexOf(_name, StringComparison.OrdinalIgnoreCase) != -1)
            {
                return _node.ChildNodes[i];
            }
        }

        return null;
    }

    /**
	 * Search for node within a document's children
     */
    public static XmlNode GetNode(XmlDocument _node, string _name)
    {
        // Applies the same substring rule to the document's top-level nodes, which can include the
        // XML declaration and comments as well as the root element.
        for (int i = 0; i < _node.ChildNodes.Count; i++)
        {
            if (_node.ChildNodes[i].Name.IndexOf(_name, StringComparison.OrdinalIgnoreCase) != -1)
            {
                return _node.ChildNodes[i];
            }
        }

        return null;
    }

    /**
   *  Return result from the Attribute
   */
    public static string GetXMLAttribute(XmlNode _node, string _attribute)
    {
        // A null node or an absent attribute gives an empty string, so a missing attribute reads
        // the same as an empty one. Attribute names are matched exactly, including case.
        if (_node == null || _node.Attributes[_attribute] == null)
        {
            return string.Empty;
        }

        return _node.Attributes[_attribute].InnerText;
    }

    /**
   * Retrieve object through the parent
   */
    public static GameObject GetChildObject(GameObject _object, string _name)
    {
        // Searches only direct children, matches names exactly with case, and returns the first
        // match, or null when there is none.
        for (int i = 0; i < _object.transform.childCount; i++)
        {
            if (_object.transform.GetChild(i).name == _name)
            {
                return _object.transform.GetChild(i).gameObject;
            }
        }

        return null;
    }

    /**
	 * Is Value Odd
	 */
    public static bool IsOdd(int _value)
    {
        // Testing for a non-zero remainder handles negatives too: -3 % 2 is -1, so -3 counts as
        // odd.
        return (_value % 2 == 0) ? false : true;
    }

    /**
	 * Reset Scale of object
	 */
    public static void ResetScale(GameObject _parent, bool _recursive)
    {
        _parent.transform.localScale = Vector3.one;

        if (!_recursive)
        {
            return;
        }

        // GetComponentsInChildren includes _parent's own Transform and skips descendants on
        // inactive objects, so those keep their scale.
        Transform[] components = _parent.GetComponentsInChildren<Transform>();
        for (int i = 0; i < components.Length; i++)
        {
            components[i].localScale = Vector3.one;
        }

    }
}
