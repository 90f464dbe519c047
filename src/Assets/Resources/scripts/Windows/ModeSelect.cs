/*
 * A modal dialog that lets the player pick one of three game types using three check boxes that
 * act as a group. It pre-selects the type stored in the current profile. When OK is pressed, it
 * writes a changed choice back to the profile and saves it. Start seeds the boxes and wires each
 * box's change handler. Ticking any box unticks the other two, and the inherited result is kept in
 * step through GetResult.
 */
using UnityEngine;

public class ModeSelect : RequestDialog<int>
{
    [SerializeField] private CheckBox m_checkBoxRegular;
    [SerializeField] private CheckBox m_checkBoxCasual;
    [SerializeField] private CheckBox m_checkBoxExpert;
    [SerializeField] private TextButton m_buttonOK;
    
    public override void Start()
    {
        base.Start();

        // Seeds the boxes from the profile. Regular ticks the first box, Expert ticks
        // m_checkBoxCasual and Hardcore ticks m_checkBoxExpert. Any other stored value, such as
        // Undefined, falls back to Regular.
        if (Profiles.current.options.gameType == (int)ProfileOptions.GameType.Regular)
        {
            m_checkBoxRegular.Value = true;
        }
        else if (Profiles.current.options.gameType == (int)ProfileOptions.GameType.Expert)
        {
            m_checkBoxCasual.Value = true;
        }
        else if (Profiles.current.options.gameType == (int)ProfileOptions.GameType.Hardcore)
        {
            m_checkBoxExpert.Value = true;
        }
        else
        {
            m_checkBoxRegular.Value = true;
        } 
        
        m_checkBoxRegular.onChange += delegate(CheckBox a)
        {
            // Forces this box on even if the click tried to untick it, so exactly one box stays
            // ticked. The other two are set to the opposite.
            m_checkBoxRegular.Value = true;
            m_checkBoxCasual.Value = !m_checkBoxRegular.Value;
            m_checkBoxExpert.Value = !m_checkBoxRegular.Value;
            result = GetResult();
        };

        m_checkBoxCasual.onChange += delegate(CheckBox a)
        {
            m_checkBoxCasual.Value = true;
            m_checkBoxRegular.Value = !m_checkBoxCasual.Value;
            m_checkBoxExpert.Value = !m_checkBoxCasual.Value;
            result = GetResult();
        };

        m_checkBoxExpert.onChange += delegate(CheckBox a)
        {
            m_checkBoxExpert.Value = true;
            m_checkBoxRegular.Value = !m_checkBoxExpert.Value;
            m_checkBoxCasual.Value = !m_checkBoxExpert.Value;
            result = GetResult();
        };

        m_buttonOK.onMouseClick += delegate(MouseResponder ok)
        {
            result = GetResult();

            // Saves only when the choice differs from the profile. If an in-game panel exists, it
            // then rechecks its transition zone against the new type.
            if (Profiles.current.options.gameType != result)
            {
                Profiles.current.options.gameType = result;
                Profiles.current.Save();

                if (IngamePanel.instance != null)
                {
                    IngamePanel.instance.ValidateTransitionZone();
                }
            }

            Close();
        };
    }

    /// <summary>
    /// Checks the boxes in the order Regular, Casual, Expert and returns the game type mapped to
    /// the first ticked one. Returns -1 when none is ticked.
    /// </summary>
    int GetResult()
    {
        if (m_checkBoxRegular.Value)
        {
            return (int)ProfileOptions.GameType.Regular;
        }
        else if (m_checkBoxCasual.Value)
        {
            return (int)ProfileOptions.GameType.Expert;
        }
        else if (m_checkBoxExpert.Value)
        {
            return (int)ProfileOptions.GameType.Hardcore;
        }

        return -1;
    }
}
