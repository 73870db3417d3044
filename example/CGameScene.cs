using System.Collections.Generic;
using fenrolio;
using UnityEngine;
using valnotec;

/// <summary>
/// The host's part of the ball-drawing game: builds its scene the way Unity loads one (objects made
/// under an inactive root, their inspector fields set, then the root activated), doing what the
/// editor did before play (atlas loaded, each sprite's quad built), and taps the screen.
/// Scripts run in the order their objects are made, so managers come before what uses them.
/// </summary>
public class CGameScene
{
	/// <summary>Mode buttons (screen pixels, origin bottom left), in SetGameType order 0 to 6.</summary>
	public static readonly Vector2[] ModeButtons =
	{
		new Vector2(100, 700), new Vector2(100, 620), new Vector2(100, 540), new Vector2(100, 460),
		new Vector2(100, 380), new Vector2(100, 300), new Vector2(100, 220)
	};
	public static readonly string[] ModeNames = { "lottery", "keno", "bingo", "user", "dice", "truefalse", "tickcross" };
	public static readonly Vector2 RangeButton = new Vector2(280, 460);
	public static readonly Vector2 DrawButton = new Vector2(900, 300);
	public static readonly Vector2 QuitButton = new Vector2(940, 720);

	public GameObject m_Root;
	public GameObject m_Menu;
	public CBallManager m_Manager;
	public CMetaData m_MetaData;
	public CBaseBitmapFont m_RangeLabel;
	public CBaseBitmapFont m_NumberLabel;
	public CBaseBitmapFont m_CountLabel;
	public CBaseBitmapFont m_AllDrawnLabel;

	/// <summary>Builds the scene, activates it and returns its main parts.</summary>
	public static CGameScene Build()
	{
		CGameScene scene = new CGameScene();
		GameObject root = scene.m_Root = new GameObject("Scene");
		root.SetActive(false);

		Camera camera = Make("Camera2D", root, new Vector2(512, 384)).AddComponent<Camera>();
		camera.transform.position = new Vector3(0, 0, -10);
		camera.orthographic = true;

		Make("GameController", root).AddComponent<CGame_Controller>();

		GameObject gameObject = Make("Game", root);
		Game game = gameObject.AddComponent<Game>();
		CGenericClickList clicks = gameObject.AddComponent<CGenericClickList>();
		game.m_Camera2DComponent = camera;
		game.m_UIData.m_DesignedScreenWidth = 1024;
		game.m_UIData.m_DesignedScreenHeight = 768;
		game.m_GlobalClickList = clicks;

		CXMLStorage storage = Make("XMLStorage", root).AddComponent<CXMLStorage>();
		CXMLStorage.CGroup group = new CXMLStorage.CGroup();
		group.m_Name = "game";
		storage.m_Groups.Add(group);

		Make("Analytics", root).AddComponent<CAnalytics>();
		Make("GoogleAds", root).AddComponent<CGoogleAds>().m_FullscreenDetails.m_AndroidAppID = "interstitial-unit";

		CAtlasManager atlas = Make("AtlasManager", root).AddComponent<CAtlasManager>();
		CAtlasManager.AtlasData sheet = new CAtlasManager.AtlasData();
		sheet.m_AtlasData = (TextAsset)Resources.Load("atlas/atlas", typeof(TextAsset));
		sheet.m_BaseFolder = "atlas/";
		atlas.m_AtlasData.Add(sheet);
		atlas.LoadAtlasData();

		CFontManager.CFontData font = new CFontManager.CFontData();
		font.m_Name = "main";
		font.m_FontXmlFile = (TextAsset)Resources.Load("fonts/fontdata_main", typeof(TextAsset));
		font.m_BaseFolder = "fonts/";
		Make("FontManager", root).AddComponent<CFontManager>().m_Fonts.Add(font);

		// The range label draws itself before CMetaData first writes to it.
		GameObject menu = scene.m_Menu = Make("Menu", root);
		scene.m_RangeLabel = Label("UserRange", menu, new Vector2(280, 400));

		GameObject metaObject = Make("MetaData", root);
		CMobileNameEntry entry = metaObject.AddComponent<CMobileNameEntry>();
		CMetaData meta = scene.m_MetaData = metaObject.AddComponent<CMetaData>();
		meta.m_UserDefinedLabel = scene.m_RangeLabel;
		meta.m_MobileEntryComp = entry;
		entry.m_OnFinishEntryMessages.Add(Message(meta, "UpdateDefinedViaInspector"));

		GameObject drum = Make("Drum", root);
		CBallManager manager = scene.m_Manager = drum.AddComponent<CBallManager>();
		manager.m_Radius = 250f;
		manager.m_Center = Make("Centre", drum, new Vector2(560, 420));
		manager.m_CenterDrawHole = Make("DrawHole", drum, new Vector2(900, 420));
		for (int i = 0; i < 3; ++i)
		{
			manager.m_SpawnPoints.Add(Make("SpawnPoint" + i, drum, new Vector2(480 + 80 * i, 600)));
		}
		for (int i = 0; i < 8; ++i)
		{
			manager.m_TubeBallCenters.Add(Make("TubeSlot" + i, drum, new Vector2(350 + 60 * i, 80)));
		}
		manager.m_Title = Sprite("Title", drum, new Vector2(560, 720), "main_title.png");

		for (int i = 0; i < ModeButtons.Length; ++i)
		{
			Button("Mode_" + ModeNames[i], menu, ModeButtons[i], "button_" + ModeNames[i] + ".png", clicks,
				Message(meta, "SetGameType", i.ToString()),
				Message(manager, string.Empty, string.Empty, _ObjectFunction.Enable),
				Message(menu.transform, string.Empty, string.Empty, _ObjectFunction.Disable));
		}
		Button("UserRangeButton", menu, RangeButton, "button_range.png", clicks, Message(meta, "OpenMobileEntry"));

		CSendMessages drawDelay = Make("DrawDelay", drum).AddComponent<CSendMessages>();
		drawDelay.m_TimedEvent = 1.0f;
		drawDelay.m_Messages.Add(Message(manager, "ResetPressButton"));
		CSpriteQuad pressOn = Button("PressButtonOn", drum, DrawButton, "button_draw_on.png", clicks,
			Message(manager, "DrawBall"), Message(drawDelay, "ProcessMessages"));
		CSpriteQuad pressOff = Sprite("PressButtonOff", drum, DrawButton, "button_draw_off.png");
		pressOn.gameObject.SetActive(false);
		manager.m_PressButtonOn = pressOn.gameObject;
		manager.m_PressButtonOff = pressOff.gameObject;
		manager.m_OnFinishSpawnMessages.Add(Message(pressOn, string.Empty, string.Empty, _ObjectFunction.Enable));
		manager.m_OnFinishSpawnMessages.Add(Message(pressOff, string.Empty, string.Empty, _ObjectFunction.Disable));

		GameObject drawnUI = manager.m_DrawenUI = Make("DrawnUI", drum);
		manager.m_DrawBallIDLabel = scene.m_NumberLabel = Label("DrawnNumber", drawnUI, new Vector2(900, 520));
		manager.m_DrawBallAmountLabel = scene.m_CountLabel = Label("DrawnCount", drawnUI, new Vector2(900, 480));
		scene.m_AllDrawnLabel = Label("AllDrawn", drum, new Vector2(560, 140));
		manager.m_OnDrawnAllBallsMessages.Add(Message(scene.m_AllDrawnLabel, "SetText", "ALL DRAWN"));

		// Quitting is refused by the rule until every ball is out; then the drum goes and the menu comes back.
		CSendMessagesV2 quit = Make("QuitRound", root).AddComponent<CSendMessagesV2>();
		quit.m_RemoteOnly = true;
		quit.m_Rules.Add(Message(manager, "QuitButtonRule"));
		quit.m_Messages.Add(Message(scene.m_AllDrawnLabel, "SetText", string.Empty));
		quit.m_Messages.Add(Message(pressOn, string.Empty, string.Empty, _ObjectFunction.Disable));
		quit.m_Messages.Add(Message(pressOff, string.Empty, string.Empty, _ObjectFunction.Enable));
		quit.m_Messages.Add(Message(manager, string.Empty, string.Empty, _ObjectFunction.Disable));
		quit.m_Messages.Add(Message(menu.transform, string.Empty, string.Empty, _ObjectFunction.Enable));
		Button("QuitButton", drum, QuitButton, "button_quit.png", clicks, Message(quit, "ProcessMessages"));

		// The ball prefab: inactive, its sprite layers as children.
		GameObject prefab = Make("Ball", root);
		prefab.SetActive(false);
		CSpriteQuad shadow = Sprite("Shadow", prefab, new Vector2(512, 384), "ball_shadow.png");
		CSpriteQuad ballSprite = Sprite("BallSprite", prefab, new Vector2(512, 384), "ball_white.png");
		CSpriteQuad number = Sprite("Number", prefab, new Vector2(512, 384), "numbers/1.png");
		CSpriteQuad highlight = Sprite("Highlight", prefab, new Vector2(512, 384), "ball_highlight.png");
		CBall ball = prefab.AddComponent<CBall>();
		ball.m_Shadow = shadow;
		ball.m_Ball = ballSprite;
		ball.m_Number = number;
		ball.m_Highlight = highlight;
		ball.m_Manager = manager;
		// DrawBall hides the drawn ball; its draw messages bring each layer back to full alpha.
		foreach (CSpriteQuad layer in new[] { shadow, ballSprite, number, highlight })
		{
			ball.m_OnDrawMessages.Add(Message(layer, "SetAlpha", "1"));
		}
		manager.m_BallPrefab = prefab;
		Make("BallObjects", root).AddComponent<CBallObjects>().m_BallPrefab = prefab;

		root.SetActive(true);
		return scene;
	}

	/// <summary>A finger touches the screen pixel and lifts: a Began frame, then an Ended frame.</summary>
	public static void Tap(Vector2 _screen)
	{
		Engine.SetTouches(new Touch { fingerId = 0, phase = TouchPhase.Began, position = _screen, tapCount = 1 });
		Engine.Frame();
		Engine.SetTouches(new Touch { fingerId = 0, phase = TouchPhase.Ended, position = _screen, tapCount = 1 });
		Engine.Frame();
	}

	/// <summary>The world point under a screen pixel for the 1024x768 design (camera at the centre).</summary>
	public static Vector3 World(Vector2 _screen)
	{
		return new Vector3(_screen.x - 512, _screen.y - 384, 0);
	}

	/// <summary>A new object under _parent, placed at a screen pixel.</summary>
	public static GameObject Make(string _name, GameObject _parent, Vector2? _screen = null)
	{
		GameObject go = new GameObject(_name);
		go.transform.parent = _parent.transform;
		go.transform.position = World(_screen ?? new Vector2(512, 384));
		return go;
	}

	/// <summary>A sprite with its quad built from the atlas image, as the editor leaves it.</summary>
	public static CSpriteQuad Sprite(string _name, GameObject _parent, Vector2 _screen, string _image)
	{
		CSpriteQuad sprite = Make(_name, _parent, _screen).AddComponent<CSpriteQuad>();
		sprite.m_Misc.m_Filename = _image;
		sprite.Generate();
		return sprite;
	}

	/// <summary>A bitmap-text label in the scene's font.</summary>
	public static CBaseBitmapFont Label(string _name, GameObject _parent, Vector2 _screen)
	{
		CBaseBitmapFont label = Make(_name, _parent, _screen).AddComponent<CBaseBitmapFont>();
		label.m_FontName = "main";
		return label;
	}

	/// <summary>A single-click button sending _messages, listed in the game's click list.</summary>
	private static CSpriteQuad Button(string _name, GameObject _parent, Vector2 _screen, string _image, CGenericClickList _clicks, params ComponentMessenger.MessageData[] _messages)
	{
		CSpriteQuad button = Sprite(_name, _parent, _screen, _image);
		button.m_ButtonData.m_ButtonType = _ButtonType.Single;
		button.m_ButtonData.m_ClickMessages.AddRange(_messages);
		_clicks.Add(button.gameObject);
		return button;
	}

	/// <summary>A message as the inspector sets it.</summary>
	public static ComponentMessenger.MessageData Message(Component _target, string _method, string _arguments = "", _ObjectFunction _type = _ObjectFunction.None)
	{
		ComponentMessenger.MessageData data = new ComponentMessenger.MessageData();
		data.m_Script = _target;
		data.m_Method = _method;
		data.m_Arguments = _arguments;
		data.m_Type = _type;
		return data;
	}
}
