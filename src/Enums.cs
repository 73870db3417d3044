using UnityEngine;

#region Enums.cs
public class enums
{
	#region Enums
	public enum _RenderType
	{
		_2D,
		_3D
	}

	public enum _ORIGIN
	{
		Top,
		Bottom,
		Left,
		Right,
		Center,
		TopLeft,
		TopRight,
		BottomLeft,
		BottomRight,
		BottomCenter,
		TopCenter,
		RightCenter,
		LeftCenter,
		ScreenPosition,
		RightToLeft,
		LeftToRight,
		WorldSpace,
		Up, 
		Down,
		/// <summary>
		/// Fixed at 99 so the other values keep their order-based numbers, 0 to 18, when members
		/// are added before it.
		/// </summary>
		None = 99
	}

	public enum _DIRECTION
	{
		Horizontal,
		Vertical,
		X,
		Y,
		Z,
		Billboard
	}

	/// <summary>
	/// Members take their values from declaration order, so reordering changes any serialized or
	/// stored values.
	/// </summary>
	public enum _BUILDTYPE
	{
		Android,	// Android
		iOS,		// iOS
		WindowsPhone,		// Windows Phone
		Web,		// Web Exe or WebPlayer
		Standalone,		// Windows Exe
		Editor,			// Unity Editor
		None
	}
	
	public enum _DeviceType
	{
		None,		// No Client Detected
		WebPlayer,	// Unity WebPlayer
		Windows,	// Windows Executable
		Android,	// Android Phone
		iOS,		// iOS Phone
		WindowsPhone,		// Windows Phone
		Editor,		// Unity Editor
	}
	
	/// <summary>
	/// Ignore marks no stated gender; Male and Female are 0 and 1.
	/// </summary>
	public enum _GenderType
	{
		Male,
		Female,
		Ignore
	}

	public enum _TRANSFORM
	{
		Position, 
		Rotation, 
		Scale,
		Fade,
		Colour,
		UVAnimation,
		UVScroll
	}
	#endregion
}
#endregion
