/*
 * Runs one shared dialog manager through a state machine in FixedUpdate. ShowDialog only stores
 * its argument string and sets a state. Over the next physics steps the manager passes through
 * OpenDialogMessages, ShowDialog and ProcessOpenMessages. On the way it activates the first
 * allowed dialog whose name contains the first argument, then sends that dialog's show messages
 * after a delay. Open dialogs sit in m_OpenDialogList, and HideDialog, IsOpen and
 * DialogCloseAllowed look only at index 0. Per-dialog open limits go to CPlayerPrefs as a comma
 * list and are read back once that store reports its data loaded, and HideDialog can chain a
 * follow-up dialog that the Idle state opens after a countdown.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Globalization;

#region DialogManager
public class CDialogManager : MonoBehaviour {

	public enum _State {
		Idle,
		OpenDialogMessages,
		ShowDialog,
		ProcessOpenMessages
	};
	
	/// <summary>
	/// Changed by FixedUpdate's switch and by ShowDialog, which sets OpenDialogMessages so that the
	/// opening work runs over the next physics steps.
	/// </summary>
	public _State m_State = _State.Idle;
	public bool m_BackButtonAllowed = true;
	/// <summary>
	/// Seconds the ProcessOpenMessages state waits after a dialog opens before it resets scales and
	/// sends that dialog's m_Show messages.
	/// </summary>
	public float m_DisplayDialogTimer = 0.25f;

	/// <summary>
	/// Set once the saved limits have been read, after which CheckPlayerPrefSettings does nothing,
	/// so the read happens at most once per instance.
	/// </summary>
	private bool m_CheckAndAddedPlayerPrefData = false;
	
	public string m_PlayerPrefsName = "dialogmanager";
	
	private float m_OpenDialogMessageTimer = 0;
	private int m_InternalDialogCount = 0;
	
	private static CDialogManager m_Instance = null;					// static instance of singleton class
	private CDialogMessages m_DialogToOpenNext	= null;					// Used for chaining dialogs together
	private float m_ShowDialogTimer 			= 0;					// Timer for dialgos
	
	// collection objects
	public List<CDialogMessages> m_OpenDialogList 				= new List<CDialogMessages>();
	/// <summary>
	/// Every known dialog. Lookups match by case-insensitive substring of m_Name and take the first
	/// hit in list order, so a fragment like "win" also matches a dialog named "winbonus".
	/// </summary>
	public List<CDialogMessages> m_DialogData 					= new List<CDialogMessages>();
	
	/// <summary>
	/// Each enabled rule names a public method on its script that is invoked by reflection with no
	/// arguments and must return bool; IsDialogAllowed fails on the first one that returns false.
	/// </summary>
	public List<ComponentMessenger.MessageData> m_DialogOpenRules     = new List<ComponentMessenger.MessageData>();

	// Messages that get fired when opening or closing a dialog
	public List<ComponentMessenger.MessageData> m_OnOpenDialogMessages  = new List<ComponentMessenger.MessageData>();
	public List<ComponentMessenger.MessageData> m_OnCloseDialogMessages = new List<ComponentMessenger.MessageData>();
	
	/// <summary>
	/// Comma list stored by ShowDialog. Only its first item, the name fragment, is read when the
	/// ShowDialog state runs.
	/// </summary>
	private string m_InternalShowDialogArguments = string.Empty;
											
	/* ***********************************************************************
	 * GET/SET METHODS
	 * ********************************************************************* */
	public bool IsDialogOpen {
		get { 
			if (m_OpenDialogList.Count > 0) return true;
			return false;
		}
	}
	
	/// <summary>
	/// Assigned in Start, so this is null until the manager's Start has run.
	/// </summary>
	public static CDialogManager Instance {
		get { return m_Instance; }
	}
	
	/* ***********************************************************************
	 * CORE METHODS
	 * ********************************************************************* */
	
	// Use this for initialization
	void Start() {
		m_Instance = this;
	}
	
	// Update is called once per frame
	void Update () {
		// Checking for KeyBackButton or the Backbutton on your Android or Windows Phone device
		if (Input.GetKeyDown(KeyCode.Escape)) {
			HideDialog(string.Empty);
		}
	}
	
	/* ***********************************************************************
	 * RULE METHODS
	 * ********************************************************************* */
	public bool IsDialogManagerEmpty() {
		if (m_OpenDialogList.Count > 0) return false;
		return true;
	}

	public CDialogMessages GetLastOpenDialog() {
		// Returns the most recently added dialog, whereas HideDialog closes index 0. With several
		// dialogs open, this is not the one the next close removes.
		if (m_OpenDialogList.Count > 0) return m_OpenDialogList[m_OpenDialogList.Count-1];
		return null;
	}
	
	private CDialogMessages Find(string _name) {
		// An empty name returns null here, because IndexOf with an empty string would match every
		// dialog at position 0.
		if (_name.Length == 0) return null;
		for (int i=0; i<m_DialogData.Count; i++) {
			if (m_DialogData[i].m_Name.IndexOf(_name, StringComparison.OrdinalIgnoreCase) != -1) return m_DialogData[i];
		}
		return null;
	}
	
	public bool IsDialogAllowed() {	
		// Any open dialog blocks opening. Rules that are disabled or have no script are skipped,
		// so an empty rule list means allowed.
		if (m_OpenDialogList.Count > 0) return false;
		
		if (m_DialogOpenRules.Count > 0) {
			for (int i=0; i<m_DialogOpenRules.Count; i++) {
				if (m_DialogOpenRules[i].m_Script != null && m_DialogOpenRules[i].m_Enabled == true) {
					// GetMethod by name finds only public methods, and the result is cast to bool
					// below, so a rule method must return bool.
					MethodInfo _methodInfo = m_DialogOpenRules[i].m_Script.GetType().GetMethod(m_DialogOpenRules[i].m_Method);
					object result = _methodInfo.Invoke(m_DialogOpenRules[i].m_Script, null);
					if ((bool)result == false) return false;
				}
			}
		}
		return true;
	}
	
	public bool IsOpen(string _name) {
		// Compares only the oldest open dialog, with the same case-insensitive substring test as
		// Find.
		if (m_OpenDialogList.Count > 0 && m_OpenDialogList[0].m_Name.IndexOf(_name, StringComparison.OrdinalIgnoreCase) != -1) return true;
		return false;
	}
	
	/// <summary>
	/// Writes m_MaxTimesOpened of each limited dialog (anything but -1) in list order, each
	/// followed by a comma. For example, limits 3, -1, 0 give "3,0,". CheckPlayerPrefSettings reads
	/// values back in this same order.
	/// </summary>
	private string BuildViewString() {
		string _s = string.Empty;
		for (int i=0; i<m_DialogData.Count; i++) {
			if (m_DialogData[i].m_MaxTimesOpened > -1) {
				_s += m_DialogData[i].m_MaxTimesOpened + ",";
			}
		}
		
		return _s;
	}
	
	private void CheckPlayerPrefSettings() {
		if (!m_CheckAndAddedPlayerPrefData && CPlayerPrefs.Instance != null) {
			if (CPlayerPrefs.Instance.IsDataLoaded == true) {
				// Hands the current limit string to AddData under m_PlayerPrefsName before reading
				// the stored value back.
				CPlayerPrefs.Instance.AddData(m_PlayerPrefsName, BuildViewString());
				m_CheckAndAddedPlayerPrefData = true;
				
				// The trailing comma leaves an empty last item, so "3,0," splits into "3", "0" and
				// "".
				string[] _arguments = CPlayerPrefs.Instance.GetKeyValue(m_PlayerPrefsName).Split(',');
				if (_arguments.Length > 0) {
					int _valueIndex = 0;
					// _valueIndex advances only for dialogs with a limit, so the n-th stored value
					// goes to the n-th limited dialog, matching BuildViewString's order.
					for (int i=0; i<m_DialogData.Count; i++) {
						if ((_arguments[_valueIndex].Length > 0) && (m_DialogData[i].m_MaxTimesOpened > -1)) {
							if (_valueIndex < _arguments.Length) {
								// check for end of array....
								if (_arguments[_valueIndex].Length >= 1) {
									m_DialogData[i].m_MaxTimesOpened = int.Parse(_arguments[_valueIndex]);
								} else {
									Util.Log(this, "Missing ID within the list");
								}
	
							} else {
								Util.Log(this, "Array to small, we will add afterwards");
							}
							m_DialogData[i].m_MaxTimesOpened = int.Parse(_arguments[_valueIndex]);
							_valueIndex++;
							
						}				
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Returns false if any dialog whose name contains _name has reached a limit of 0. Unlimited
	/// (-1) dialogs and unknown names give true, and an empty _name matches every dialog.
	/// </summary>
	public bool IsDialogAllowedToOpen(string _name) {
		CheckPlayerPrefSettings();
		
		for (int i=0; i<m_DialogData.Count; i++) {
			if (m_DialogData[i].m_Name.IndexOf(_name, StringComparison.OrdinalIgnoreCase) != -1 &&
				m_DialogData[i].m_MaxTimesOpened == 0) return false;
		}
		return true;
	}
	
	/* ***********************************************************************
	 * UPDATE METHODS
	 * ********************************************************************* */
	void FixedUpdate() {
		// Each dialog's minimum-open timer counts down every step in every state. HideDialog and
		// DialogCloseAllowed wait until the oldest open dialog's timer is at or below 0.
		m_InternalDialogCount = m_DialogData.Count;
		for (int i=0; i<m_InternalDialogCount; i++) {
			if (m_DialogData[i].InternalTimer > 0f) m_DialogData[i].InternalTimer -= Time.deltaTime;
		}
		
		switch(m_State) {
			case _State.Idle:
				// When our time is up, do the open event
				if (m_ShowDialogTimer > 0) {
					// Set by HideDialog when chaining. For example, 0.5 seconds with a 0.02 step
					// reaches 0 after 25 steps, and then the chained dialog is passed to
					// ShowDialog.
					m_ShowDialogTimer -= Time.deltaTime;
					if (m_ShowDialogTimer <= 0) {
						if (m_DialogToOpenNext != null) {
							// ShowDialog ignores this while another dialog is still open, and the
							// pending dialog is cleared either way, so a blocked chain is lost.
							ShowDialog(m_DialogToOpenNext.m_Name);
							m_ShowDialogTimer = 0;
							m_DialogToOpenNext = null;
						} else {
							m_ShowDialogTimer = 0;
							m_DialogToOpenNext = null;
						}
					}
				}
				CheckPlayerPrefSettings();
			break;
			
			case _State.OpenDialogMessages:
				// Spends one physics step here before the ShowDialog case does the opening work.
				m_State = _State.ShowDialog;
			break;
			
			case _State.ShowDialog:
				CheckPlayerPrefSettings();
				
				// The first comma item is the dialog name; only the first allowed match is opened,
				// and the loop breaks after it. The open messages follow only when one opened.
				string[] _arguments = m_InternalShowDialogArguments.Split(',');
				// Ends true only when a dialog was activated. The loop breaks right after that, so
				// later entries cannot reset it to false.
				bool _showtimer = false;
				
				for (int i=0; i<m_DialogData.Count; i++) {
					if (m_DialogData[i].m_Allowed) {
						if (m_DialogData[i].m_Name.IndexOf(_arguments[0], StringComparison.OrdinalIgnoreCase) != -1) {
							bool _forceopen = false;
							
							if (m_DialogData[i].m_ShowRules.Count > 0) {
								CheckDialogRules(m_DialogData[i], ref _forceopen);
							}

							// Passing show rules open the dialog even after its limit reaches 0.
							// The count goes down only while above 0, so a spent 0 stays 0 and an
							// unlimited -1 stays -1.
							if (m_DialogData[i].m_MaxTimesOpened != 0 || _forceopen == true) {
								for (int j=0; j<m_DialogData[i].m_DialogObjects.Count; j++) {
									m_DialogData[i].m_DialogObjects[j].SetActive(true);
								}
								// Starts the minimum-open time, and the close checks refuse to
								// close the dialog until FixedUpdate has counted it down.
								m_DialogData[i].InternalTimer = m_DialogData[i].m_MinTimeBeforeCloseAllowed;
								
								// A dialog not added here is shown but not tracked. It does not
								// block further dialogs, gets no global open or close messages,
								// and HideDialog cannot close it.
								if (m_DialogData[i].m_AddToDialogList == true) {
						
									m_OpenDialogList.Add(m_DialogData[i]);
								}
								
								if (m_DialogData[i].m_MaxTimesOpened > 0) m_DialogData[i].m_MaxTimesOpened--;
								
								// Saves the limits after every opening, so a dialog limited to 1
								// shows once and is then blocked unless its show rules pass.
								CPlayerPrefs.Instance.SetKeyValue(m_PlayerPrefsName, BuildViewString());
								CPlayerPrefs.Instance.SaveOverride();
								
								if (m_DialogData[i].m_AddToDialogList == true) {
									Util.ProcessMessages(ref m_OnOpenDialogMessages);
								}
								_showtimer = true;
								break;
							} else {
								_showtimer = false;
							}
						}			
					} else {
						_showtimer = false;
					}
				}
				
				if (_showtimer) {
					m_OpenDialogMessageTimer = m_DisplayDialogTimer;
					m_State = _State.ProcessOpenMessages;
				} else {
					m_State = _State.Idle;
				}
				
				// Any pending chained dialog is dropped once a show attempt has been handled,
				// whether or not it opened.
				m_DialogToOpenNext = null;
			break;
			
			case _State.ProcessOpenMessages:
				
				// Wait this many seconds before sending any open dialog messages
				m_OpenDialogMessageTimer -= Time.deltaTime;
				if (m_OpenDialogMessageTimer <= 0f) {
					
					for (int i=0; i<m_DialogData.Count; i++) {
						for (int j=0; j<m_DialogData[i].m_DialogObjects.Count; j++) {
							// Calls Util.ResetScale on the objects of every dialog, not only the
							// one just opened.
							Util.ResetScale(m_DialogData[i].m_DialogObjects[j], true);
						}
					}
					
					if (m_OpenDialogList.Count > 0) {
						// Only the oldest tracked dialog's m_Show messages go out, so a dialog
						// kept out of the list gets none.
						Util.ProcessMessages(ref m_OpenDialogList[0].m_Show);
					}
					m_State = _State.Idle;
				}
			break;
		}
	}
	
	/// <summary>
	/// Sets _forceopen true only when every enabled rule with a script returns true; the first
	/// false stops the loop and sets it false. The rules are invoked by reflection in the same way
	/// as m_DialogOpenRules.
	/// </summary>
	public void CheckDialogRules(CDialogMessages _dialog, ref bool _forceopen) {
		for (int i=0; i<_dialog.m_ShowRules.Count; i++) {
			if (_dialog.m_ShowRules[i].m_Script != null && _dialog.m_ShowRules[i].m_Enabled == true) {
				MethodInfo _methodInfo = _dialog.m_ShowRules[i].m_Script.GetType().GetMethod(_dialog.m_ShowRules[i].m_Method);
				object result = _methodInfo.Invoke(_dialog.m_ShowRules[i].m_Script, null);
				if ((bool)result == false) {
					_forceopen = false;
					return;
				}
			}
		}
		
		_forceopen = true;
		
	}
	
	public void ShowDialog(string _arguments) {
		// Only show a new dialog if there are no other dialogs open...
		if (m_OpenDialogList.Count > 0) {
			return;
		}
		// Read later in FixedUpdate, so a second call before then replaces these arguments.
		m_InternalShowDialogArguments = _arguments;
		m_State = _State.OpenDialogMessages;
	}

	public void FireAndForget(string _arguments) {
		// Activates the first matching dialog's objects directly, bypassing the state machine, the
		// open list, the limits and all messages.
		CDialogMessages _dialog = Find(_arguments.ToLower());
		if (_dialog != null) {
			for (int j=0; j<_dialog.m_DialogObjects.Count; j++) {
				_dialog.m_DialogObjects[j].SetActive(true);
			}
		}
	}
	
	public bool DialogCloseAllowed() {
		if (m_OpenDialogList.Count > 0 && m_OpenDialogList[0].InternalTimer <= 0f) return true;
		return false;
	}
	
	public void HideDialog(string _arguments) {
		// Expected as "name,seconds" to chain a dialog. The Escape key passes an empty string,
		// which splits into one empty item; Find returns null for it, so nothing chains.
		string[] _items = _arguments.ToLower().Split(',');
		
		// Process the dialog hide messages and remove this object from the internal dialog list...
		if (m_OpenDialogList.Count > 0 && m_OpenDialogList[0].InternalTimer <= 0f) {
			if (m_OpenDialogList[0].m_AddToDialogList == true) {
				Util.ProcessMessages(ref m_OnCloseDialogMessages);
			}
			Util.ProcessMessages(ref m_OpenDialogList[0].m_Hide);
			m_OpenDialogList.RemoveAt(0);
		}
		
		// Should we open another dialog after a few seconds (chaining dialogs together)....
		m_DialogToOpenNext = Find(_items[0]);
		if (m_DialogToOpenNext != null) {
			// Parsed with the invariant culture, so "0.5" reads as half a second in every locale.
			m_ShowDialogTimer = float.Parse(_items[1], CultureInfo.InvariantCulture);
			Game.Instance.DisableClickTimer(m_ShowDialogTimer.ToString(CultureInfo.InvariantCulture));
		}
	}
	
	public void DisableDialogObjects(string _arguments) {
		// Deactivates only the oldest dialog's objects but clears the whole list, and sends no
		// hide or close messages.
		for (int i=0; i<m_OpenDialogList[0].m_DialogObjects.Count; i++) {
			m_OpenDialogList[0].m_DialogObjects[i].SetActive(false);
		}
		
		m_OpenDialogList.Clear();
	}
	
	public void DisableAndShow(string _arguments) {
		for (int i=0; i<m_OpenDialogList[0].m_DialogObjects.Count; i++) {
			m_OpenDialogList[0].m_DialogObjects[i].SetActive(false);
		}
		
		// Clearing first lets ShowDialog's open-dialog check pass, so the new dialog is queued.
		m_OpenDialogList.Clear();
		ShowDialog(_arguments);
	}
	
}
#endregion
