using UnityEngine;

using System.Collections.Generic;

/// <summary>
/// Command container holds command handler and params hints.
/// </summary>
class Command
{
	public CommandHandler handler;
	public string[] paramCandidates;
	public bool multipleArgs;
}

/// <summary>
/// Base console class. Provides console to log game events and cheat.
/// Supports basic console functions: text autofill (tab), command history (up/down arrows), scrolling...
/// Only active when App.CHEATS_ENABLED is set.
/// </summary>
public class Console: MonoBehaviourEx
{
	public static bool visible{ set; get; }
	static string s_preinitLog = string.Empty;
	static Dictionary<string,Command> s_registeredCommands = new Dictionary<string, Command>();

	Queue<string> m_output = new Queue<string>();
	string m_command = string.Empty;
	Vector2 m_scrollPosition;

	List<string> m_commandHistory = new List<string> ();
	int m_commandHistoryAnchor = 0;
	
	static Console s_instance = null;

	void Awake()
	{
		//make console instance
		s_instance = this;

		//output all what log before console initialized
		m_output.Enqueue(s_preinitLog);
	}
	
	void Start()
	{
		//register build-in commands
		RegisterCommand("clr", CommandClr);
		RegisterCommand("exit", CommandExit);
		RegisterCommand("nosound", CommandNoSound);
		RegisterCommand("help", CommandHelp);

		RegisterCommand("currentresolution", CommandGetResolution);
		RegisterCommand("allresolutions", CammandGetAllResolutions);
		RegisterCommand("setresolution", CommandSetResolution);

		RegisterCommand("getaspectration", CommandGetAspectRatio);
		RegisterCommand("setaspectratio", CommandSetAspectRation);

		RegisterCommand("getscreensize", CommandGetScreenSize);
		RegisterCommand("getresolutions", CommandGetAllResolutions);

		RegisterCommand("iswidescreen", GetWideScreen);
		RegisterCommand("widescreen", SetWideScreen);
		RegisterCommand("adjustscreen", AdjustScreen);

		RegisterCommand("getlanguage", GetCurrentLanguage);

		RegisterCommand("setfps", CommandSetTargetFPS);

		RegisterCommand("sceneid", CommandGetSceneID);

		RegisterCommand("hierarchy", CommandObjectsTree);
	}

	private static string GetCurrentLanguage(string[] commandInput)
	{
		return Localization.currentLanguage.ToString();
	}

	private static string GetWideScreen(string[] commandInput)
	{
		return "App is widescreen " + App.widescreen;
	}

	private static string SetWideScreen(string[] commandInput)
	{
		AppState.widescreen = !AppState.widescreen;
		return "please, restart application";
	}

	private static string CommandGetResolution(string[] commandInput)
	{
		return string.Format("Resolution: W: {0}; H: {1}", UnityEngine.Screen.currentResolution.width, UnityEngine.Screen.currentResolution.height);
	}

	private static string CommandGetScreenSize(string[] commandInput)
	{
		return string.Format("Size: W: {0}; H: {1}", UnityEngine.Screen.width, UnityEngine.Screen.height);
	}

	private static string CammandGetAllResolutions(string[] commandInput)
	{
		string str = string.Empty;
		Resolution[] resolutions = UnityEngine.Screen.resolutions;
		foreach(Resolution res in resolutions)
			str += string.Format("W: {0}; H: {1} \n", res.width, res.height);
		return str;
	}

	private static string CommandGetAllResolutions(string[] commandInput)
	{
		string str = string.Empty;
		Resolution[] resolutions = UnityEngine.Screen.GetResolution;
		foreach(Resolution res in resolutions)
			str += string.Format("W: {0}; H: {1} \n", res.width, res.height);
		return str;
	}

	private static string CommandSetResolution(string[] commandInput)
	{
		int width = 0, height = 0;

		if(commandInput.Length < 3 ||
		   !int.TryParse(commandInput[1],out width) ||
		   !int.TryParse(commandInput[2],out height))
			return "invalid arguments";

		UnityEngine.Screen.SetResolution(width, height, UnityEngine.Screen.fullScreen);
		return string.Format("set resolution {0}x{1}", width, height);
	}

	private static string CommandGetAspectRatio(string[] commandInput)
	{
		return string.Format("aspect ratio: {0}", App.instance.camera.aspect);
	}

	private static string CommandSetAspectRation(string[] commandInput)
	{
		float aspectRatio = 0.0f;
		if(commandInput.Length < 2 ||
		   !float.TryParse(commandInput[1], out aspectRatio))
			return "invelid argument";

		App.instance.camera.aspect = aspectRatio;
		return string.Format("aspect ration set: {0}", App.instance.camera.aspect );
	}

	private static string AdjustScreen(string[] commandInput)
	{
		App.AdjustWindowSize();
		return "Adjusting screen...";
	}

	public override void DoUpdate(float timeDelta)
	{
		if(App.CHEATS_ENABLED == false)
			return;

		bool toggle = false;
		toggle = UnityEngine.Input.inputString == "`" || UnityEngine.Input.inputString == "~";

		//Toggle between states
		if(toggle)
		{
			visible = !visible;
			if(!visible)
				m_command = string.Empty;
		}

		//catch keyboard
		if(visible)
			ProcessKeyboard();
	}
	
	/// <summary>
	/// Shows the console.
	/// </summary>
	public static void Show()
	{
		if(s_instance != null)
			visible = true;
	}

	/// <summary>
	/// Hides the console
	/// </summary>
	public static void Hide()
	{
		if(s_instance != null)
			visible = false;
	}

	/// <summary>
	/// Processes the keyboard.
	/// </summary>
	void ProcessKeyboard()
	{
		//process console keys
		if(Input.GetKeyDown(KeyCode.Return) ||
		   Input.GetKeyDown(KeyCode.KeypadEnter))
		{
			//bring scroll to bottom
		   	m_scrollPosition.y = float.MaxValue;

			if(m_command != string.Empty)
			{
				//output entered command
				Log(m_command);

				//add command to history
				if(m_commandHistory.Count == 0 || m_commandHistory[m_commandHistory.Count - 1] != m_command) 
					m_commandHistory.Add(m_command);

				//execute command
				string result = ExecuteCommand(m_command);
				
				//echo
				Log(result);
				
				m_command = string.Empty;
				m_commandHistoryAnchor = m_commandHistory.Count;
			}
		}

		// get previous command form history
		if(Input.GetKeyDown(KeyCode.UpArrow) && m_commandHistoryAnchor > 0)
		{
			--m_commandHistoryAnchor;
			m_command = m_commandHistory[m_commandHistoryAnchor];
		}

		// get following command form history
		if(Input.GetKeyDown(KeyCode.DownArrow))
		{
			++m_commandHistoryAnchor;
			
			if(m_commandHistoryAnchor >= m_commandHistory.Count)
			{
				m_commandHistoryAnchor = m_commandHistory.Count;
				m_command = string.Empty;
			}
			else
			{
				m_command = m_commandHistory[m_commandHistoryAnchor];
			}
		}
	}

	void _MoveCursorToEndOfLine()
	{
		TextEditor te = (TextEditor) GUIUtility.GetStateObject(typeof(TextEditor), GUIUtility.keyboardControl);
		if( te != null )
		{
			te.MoveLineEnd();
		}
	}

	/// <summary>
	/// Whether the mobile text hint should be applied.
	/// </summary>
	/// <returns>Always <c>false</c>.</returns>
	bool IsNeedMobileTextHint()
	{
		return false;
	}

	/// <summary>
	/// Shows console window.
	/// </summary>
	void OnGUI()
	{
		if(visible)
		{
			//avoid '~' char to appear in input line
			UnityEngine.Input.eatKeyPressOnTextFieldFocus = false;

			//Draw console window
			GUILayout.Window(0,
			                new Rect(0,0,UnityEngine.Screen.width,150),
			                ConsoleWindow,
			                string.Empty);
			
			string autocomplete = m_command;
			
			// hack
			if(Input.GetKeyDown(KeyCode.Tab) || IsNeedMobileTextHint())
			{
				foreach(string s in s_registeredCommands.Keys)
				{
					autocomplete = autocomplete.ToLower();
					
					if (string.Compare(s, 0, autocomplete, 0, m_command.Length) == 0 )
					{
						m_command = s+" ";
						break;
					}
				}
			}
			
			if(Input.GetKeyUp(KeyCode.Tab) || IsNeedMobileTextHint())
			{
				_MoveCursorToEndOfLine();
			}
		}
	}

	/// <summary>
	/// Add specified string to console
	/// </summary>
	/// <param name="str">String.</param>
	public void Log(string str)
	{
		// Add str to queue
		m_output.Enqueue(str + "\n");
		
		//Bring scroll to bottom
		m_scrollPosition.y = float.MaxValue;
		
		//remove old line whether queue exceeds bounds
		while (m_output.Count > 100) 
		{
			m_output.Dequeue ();
		}
	}

	/// <summary>
	/// Add specified string to console.
	/// if console is not initialized yet, save it to temp
	/// and display after initialization
	/// </summary>
	/// <param name="str">String.</param>
	public static void LOG(string str)
	{
		// we have initialized instance
		if(s_instance != null)
		{
			// log string to console
			s_instance.Log(str);
		}
		else // log conosole is not initialized yet
		{
			s_preinitLog += str + "\n";
		}
	}

	/// <summary>
	/// Clear this console.
	/// </summary>
	public void Clear()
	{
		// reset output queue
		m_output.Clear();
	}

	/// <summary>
	/// Executes the command string.
	/// </summary>
	/// <param name="commandString">Command string.</param>
	string ExecuteCommand(string commandString)
	{
		string[] parts = commandString.Split(' ');
		string commandName = parts[0].ToLower();

		foreach(var key in s_registeredCommands.Keys)
		{
			if(commandName == key.ToLower())
				return s_registeredCommands[key].handler(parts);
		}


		return "command not found";
	}

	/// <summary>
	/// Register specified command
	/// </summary>
	/// <param name="command">Command text.</param>
	/// <param name="handler">Handler.</param>
	/// <param name="paramCandidates">Popup list for console auto-complete function.</param>
	/// <param name="multipleArgs">If set to <c>true</c> command can consist of whitespace separated tokens.</param>
	public static void RegisterCommand(string command, CommandHandler handler, string[] paramCandidates = null, bool multipleArgs = false)
	{
		Command _command = new Command();
		_command.handler = handler;
		s_registeredCommands.Add(command, _command);
	}

	// Built-in commands handlers
	#region Handlers

	/// <summary>
	/// Commands the clear
	/// </summary>
	/// <param name="commandParams">Command parameters.</param>
	string CommandClr(string[] commandParams)
	{
		m_output.Clear();
		return string.Empty;
	}
	
	/// <summary>
	/// Exit game.
	/// </summary>
	/// <param name="commandParams">Command parameters.</param>
	string CommandExit(string[] commandParams)
	{
		UnityEngine.Application.Quit();
		return "exiting";
	}
	
	/// <summary>
	/// Sound command; currently has no effect.
	/// </summary>
	/// <param name="commandParams">Command parameters.</param>
	string CommandNoSound(string[] commandParams)
	{
		return string.Empty;
	}

	/// <summary>
	/// Commands the help.
	/// Show all available commands.
	/// </summary>
	/// <param name="commandParams">Command parameters.</param>
	string CommandHelp(string[] commandParams)
	{
		string result = "Registered commands:\n";
		foreach(var key in s_registeredCommands.Keys)
			result += key + "\n";
		return result;
	}

	private static string CommandSetTargetFPS(string[] commandInput)
	{
		int targetFPS = -1;
		if(commandInput.Length > 1 && int.TryParse(commandInput[1], out targetFPS))
		{
			QualitySettings.vSyncCount = (targetFPS == -1) ? 1 : 0;
			UnityEngine.Application.targetFrameRate = targetFPS;
			return "Target FPS changed";
		}

		return "Argument error";
	}

	/// <summary>
	/// Lists the scene's transform hierarchy down to the given depth.
	/// </summary>
	/// <returns>The object list.</returns>
	/// <param name="commandInput">Command input.</param>
	private static string CommandObjectsTree(string[] commandInput)
	{
		string output = string.Empty;
		int level = -1;

		if(commandInput.Length > 1 && int.TryParse(commandInput[1], out level))
		{
			Object[] objs = FindObjectsOfType(typeof(Transform));
			SortedList<string, string> objectDict = new SortedList<string, string>();
			foreach(Object obj in objs)
			{
				Transform current = obj as Transform;
				if(current != null)
				{
					//define level
					int localLevel = 0;
					Transform parent = current;
					string fullName = string.Empty;
					string localName = parent.name;
					
					do
					{
						++localLevel;
						fullName = ">" + parent.name + fullName;
						localName  = "\t" + localName;
						parent = parent.parent;
					}
					while(parent != null);
					
					if(level < localLevel)
						continue;
					
					fullName = fullName.Remove(0,1);
					localName = localName.Remove(0,1);
					
					string twin;
					objectDict[fullName] = objectDict.TryGetValue(fullName, out twin) ? twin + "\n" + localName : localName;
				}
			}

			IList<string> resortedList = objectDict.Values;
			foreach(string s in resortedList)
				output += s + "\n";

		}
		else
		{
			output = "Incorrect parameter, it must be positive integer";
		}
		return output;
	}

	private static string CommandGetSceneID(string[] commandInput)
	{
		Screen topScreen = App.screenStack.Top();
		if(topScreen != null)
			return topScreen.name;

		return "screen stack is empty";
	}

	#endregion

	/// <summary>
	/// Draws console window.
	/// </summary>
	/// <param name="windowID">Window ID.</param>
	void ConsoleWindow(int windowID)
	{
		string outputString = string.Empty;
		foreach(string s in m_output.ToArray()) 		       
			outputString += s;

		m_scrollPosition = GUILayout.BeginScrollView(m_scrollPosition, GUILayout.MaxWidth(UnityEngine.Screen.width - 20), GUILayout.Height(UnityEngine.Screen.height/5));
		GUILayout.Label(outputString, GUILayout.MaxWidth(UnityEngine.Screen.width - 20));
		GUILayout.EndScrollView ();
		
		GUI.SetNextControlName("consoleInputField");
		m_command = GUILayout.TextField(m_command);

		//Give focus to command field
		GUI.FocusWindow(windowID);
		GUI.FocusControl("consoleInputField");
	}
}
