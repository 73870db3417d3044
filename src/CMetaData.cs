/*
 * Holds the chosen game type, the saved per-number draw tallies and the user-defined ball count.
 * Start publishes the instance. The first FixedUpdate after CXMLStorage exists loads or creates
 * the drawnnumbers node, fills m_BallAmounts from it and reads the defined amount. CBallManager
 * reads the game type and calls SetAndGetBallCount on each draw, and every change is written back
 * to storage.
 */
using System.Collections.Generic;
using UnityEngine;

public class CMetaData : MonoBehaviour
{
	private static CMetaData m_Instance = null;

	public static CMetaData Instance
	{
		get { return m_Instance; }
	}

	public enum _GameType
	{
		Lottery = 0,
		Keno = 1,
		Bingo = 2,
		UserDefined = 3,
		Dice = 4,
		TrueFalse = 5,
		YesNo = 6,
		TickCross = 7,
		None = 8
	}

	public _GameType m_GameType = _GameType.None;

	public CBaseBitmapFont m_UserDefinedLabel;
	public CMobileNameEntry m_MobileEntryComp;

	private List<CXMLStorage.CAttributeData> m_Attribs = new List<CXMLStorage.CAttributeData>();
	private int[] m_BallAmounts = new int[99];

	private bool m_Initialised;

	// Variables
	private int m_DefinedAmount = 49;
	public int DefinedAmount
	{
		get { return m_DefinedAmount; }
	}

	private void Start()
	{
		m_Instance = this;
	}

	private void FixedUpdate()
	{
		if (m_Initialised == false)
		{
			if (CXMLStorage.Instance != null)
			{
				StartMessages();
				m_Initialised = true;
			}
		}
	}

	/// <summary>
	/// Arguments 0–5 map to the enum values with the same number, and 6 maps to TickCross. Any
	/// other number leaves the type unchanged, and a non-numeric argument makes int.Parse throw.
	/// </summary>
	public void SetGameType(string _arguments)
	{
		int iValue = int.Parse(_arguments);
		if (iValue == 0)
		{
			m_GameType = _GameType.Lottery;
			UnityEngine.Analytics.Analytics.CustomEvent("gametype", new Dictionary<string, object>
			{
				{"lottery", 1}
			});
		}
		if (iValue == 1)
		{
			m_GameType = _GameType.Keno;
			UnityEngine.Analytics.Analytics.CustomEvent("gametype", new Dictionary<string, object>
			{
				{"keno", 1}
			});
		}
		if (iValue == 2)
		{
			m_GameType = _GameType.Bingo;
			UnityEngine.Analytics.Analytics.CustomEvent("gametype", new Dictionary<string, object>
			{
				{"bingo", 1}
			});
		}
		if (iValue == 3)
		{
			m_GameType = _GameType.UserDefined;
			UnityEngine.Analytics.Analytics.CustomEvent("gametype", new Dictionary<string, object>
			{
				{"userdefined", 1}
			});
		}
		if (iValue == 4)
		{
			m_GameType = _GameType.Dice;
			UnityEngine.Analytics.Analytics.CustomEvent("gametype", new Dictionary<string, object>
			{
				{"dice", 1}
			});
		}
		if (iValue == 5)
		{
			m_GameType = _GameType.TrueFalse;
			UnityEngine.Analytics.Analytics.CustomEvent("gametype", new Dictionary<string, object>
			{
				{"truefalse", 1}
			});
		}
		if (iValue == 6)
		{
			m_GameType = _GameType.TickCross;
			UnityEngine.Analytics.Analytics.CustomEvent("gametype", new Dictionary<string, object>
			{
				{"tickcross", 1}
			});
		}
	}

	private void StartMessages()
	{
		string _BallAmountString = string.Empty;
		// If there is no node, it creates the numbers attribute plus definedamount 49 and saves.
		// If the node lacks numbers, it adds only numbers and keeps the stored definedamount for
		// the read below. Otherwise it reads the saved string.
		System.Xml.XmlNode _node = CXMLStorage.Instance.FindData(0, "drawnnumbers", false);
		if (_node == null)
		{
			CreateNodeAttribute();

			CXMLStorage.CAttributeData _tempAttrib = new CXMLStorage.CAttributeData();
			_tempAttrib.m_Label = "definedamount";
			_tempAttrib.m_Value = "49";
			m_Attribs.Add(_tempAttrib);

			CXMLStorage.Instance.AddNodeData(0, "drawnnumbers", m_Attribs);
			CXMLStorage.Instance.SaveLoadData(0);

			// CreateNodeAttribute clears m_Attribs and adds numbers first, so index 0 is always
			// the numbers attribute here.
			_BallAmountString = m_Attribs[0].m_Value;
		}
		else if (CXMLStorage.Instance.AttributeExist(_node, "numbers") == false)
		{
			CreateNodeAttribute();

			CXMLStorage.Instance.AddNodeData(0, "drawnnumbers", m_Attribs);
			CXMLStorage.Instance.SaveLoadData(0);

			_BallAmountString = m_Attribs[0].m_Value;
		}
		else
		{
			_BallAmountString = CXMLStorage.Instance.GetAttributeValue(0, "drawnnumbers", "numbers");
		}

		CreateBallAmountsFromString(_BallAmountString);

		CheckForDefinedAmount();
	}

	private void CreateBallAmountsFromString(string _string)
	{
		int _currentBall = 0;
		string[] _values = _string.Split(new char[] { ',' });
		// The string is 1,0,2,0,...,99,0, with a trailing comma, so Split gives 199 pieces.
		// Stepping by 2 while i < 198 reads the counts at odd indexes 1 to 197, filling all 99
		// slots. The labels are ignored; position alone picks the slot.
		for (int i = 0; i < _values.Length - 1; i += 2)
		{
			m_BallAmounts[_currentBall] = int.Parse(_values[i + 1]);
			_currentBall++;
		}
	}

	private void CreateNodeAttribute()
	{
		m_Attribs.Clear();

		CXMLStorage.CAttributeData _tempAttrib = new CXMLStorage.CAttributeData();
		_tempAttrib.m_Label = "numbers";
		_tempAttrib.m_Value = string.Empty;

		// Builds 99 label/count pairs, all zero, in the format parsed above.
		for (int i = 1; i < 100; i++)
		{
			_tempAttrib.m_Value = _tempAttrib.m_Value + i + "," + "0" + ",";
		}

		m_Attribs.Add(_tempAttrib);
	}

	public int SetAndGetBallCount(int _ballId)
	{
		// _ballId is one-based, from 1 to 99. The whole string is rebuilt and saved on every call,
		// and the new tally is returned, e.g. 1 on a number's first draw.
		m_BallAmounts[_ballId - 1]++;

		string _BallAmountString = string.Empty;
		for (int i = 1; i < 100; i++)
		{
			_BallAmountString = _BallAmountString + i + "," + m_BallAmounts[i - 1] + ",";
		}

		CXMLStorage.Instance.UpdateAttribute(0, "drawnnumbers", "numbers", _BallAmountString, true);

		return m_BallAmounts[_ballId - 1];
	}

	public void CheckForDefinedAmount()
	{
		string _savedStringAmount = CXMLStorage.Instance.GetAttributeValue(0, "drawnnumbers", "definedamount");
		m_DefinedAmount = int.Parse(_savedStringAmount);
		m_UserDefinedLabel.Text("1 - " + m_DefinedAmount, true);
	}

	public void UpdateDefinedViaInspector(string _arguments)
	{
		m_DefinedAmount = int.Parse(_arguments);
		// The amount is clamped to 1–99, the size of the ball pool and tally array. On non-numeric
		// input, int.Parse throws before the clamp.
		m_DefinedAmount = Mathf.Clamp(m_DefinedAmount, 1, 99);
		m_UserDefinedLabel.Text("1 - " + m_DefinedAmount, true);

		CXMLStorage.Instance.UpdateAttribute(0, "drawnnumbers", "definedamount", m_DefinedAmount.ToString(), true);
	}

	public void OpenMobileEntry(string _arguments)
	{
		m_MobileEntryComp.EnterText(m_DefinedAmount.ToString());
	}
}
