/*
 * Completes when its trigger is clicked to pick up a tool or one numbered piece of it. A toolName
 * such as "saw#2" is split into the tool "saw" and piece 2, while the task name keeps the raw text
 * plus "_fnd". The task starts complete when the tool is already in the profile and either there
 * is no piece or the piece's tag exists in game state.
 */
using UnityEngine;

public class FindToolTask : Task
{
    private GameObject m_refObject;
    private string m_tag;
    string m_toolName = string.Empty;
    int m_pieceID = -1;

    private GameElement m_trigger;

    public FindToolTask(string toolName, GameObject refObject, GameElement aTrigger)
        : base(toolName + "_fnd")
    {
        m_trigger = aTrigger;

        m_toolName = toolName;
        if (m_toolName.Contains("#"))
        {
            string[] parts = m_toolName.Split('#');
            m_toolName = parts[0];
            // int.Parse throws FormatException if the text after '#' is not a number; any text
            // after a second '#' is ignored.
            m_pieceID = int.Parse(parts[1]);
        }

        m_refObject = refObject;

        if (Tools.Get(m_toolName) != null && (m_pieceID == -1 || GameState.Has(tag)))
        {
            complete = true;
        }
        else
        {
            aTrigger.onMouseClick += new System.Action<MouseResponder>(OnTriggerClick);
        }
        
    }

    public GameObject reference
    {
        get { return m_refObject;  }
        set { m_refObject = value; }
    }

    public string toolName
    {
        get { return m_toolName; }
    }

    public int pieceID
    {
        get { return m_pieceID; }
    }

    public string tag
    {
        get 
        {
            if (m_tag == null)
            {
                // Only a piece id above 0 gets a piece tag; an id of 0 falls back to the task name
                // like a whole tool.
                if (m_pieceID > 0)
                {
                    m_tag = PieceFoundTag(m_toolName, m_pieceID);
                }
                else
                {
                    m_tag = name;
                }
            }
            return m_tag; 
        }
    }

    public static string PieceFoundTag( string toolName, int pieceID )
    {
        // For "saw" and piece 2 this returns "saw#_p2_fnd".
        return toolName + "#_p" + pieceID + "_fnd"; 
    }

    public GameElement trigger
    {
        get { return m_trigger; }
    }

    void OnTriggerClick(MouseResponder aTrigger)
    {
        if (GenericPanel<InventoryPanel>.instance)
        {
            // When DropActiveTool returns true, the click ends here and the task stays incomplete.
            if (GenericPanel<InventoryPanel>.instance.DropActiveTool(true, true))
            {
                return;
            }
        }
        complete = true;
    }
};
