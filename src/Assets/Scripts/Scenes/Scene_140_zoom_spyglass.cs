/*
 * Runs the spyglass code puzzle. Once "140_take_paper" is set, the paper animation reveals a code.
 * Each click on a digit sprite moves its frame one step through 0–9 until every frame equals the
 * matching entry of m_winNumber. A solve plays the resolve animation and shows the vegetable-chip
 * take zone, and taking the chip plays the eyeglass animation and disables the scene. Digits
 * persist in GameState keys "140_number_0", "140_number_1" and so on: StartGame restores them
 * through SetNumber, and OnLeave writes them through SaveNumber.
 */
using System.Collections.Generic;
using UnityEngine;

public class Scene_140_zoom_spyglass : ZoomSceneBig
{
    [SerializeField] private ActiveZone m_zoneTakeVegetableChip;

    [SerializeField] private ActiveZone m_zoneTipCode;

    [SerializeField] private List<Sprite> m_layerNumber;
    [SerializeField] private Sprite m_layerVegetableChip;

    [SerializeField] private CompositionSequence m_animationEyeglassShow;
    [SerializeField] private CompositionSequence m_animationPaper;
    [SerializeField] private CompositionSequence m_animationResolve;

    [SerializeField] private List<int> m_winNumber;

    public override void Awake()
    {
        base.Awake();

        AddMiniQuest();

        ShowTipOnClick(m_zoneTipCode, "140_tip_code");

        m_zoneTakeVegetableChip.Hide();

        // All three animations are stopped here so that Start and IfWin can decide whether to play
        // each one or rewind it.
        m_animationEyeglassShow.Stop();
        m_animationPaper.Stop();
        m_animationResolve.Stop();
    }

    public override void Start()
    {
        base.Start();

        if (GameState.Has("140_take_paper"))
        {
            isNeededVisit = true;

            m_zoneTipCode.Hide();

            // On the first visit after the paper is taken, the paper animation plays from its
            // midpoint and the game starts when it finishes. On later visits the animation is
            // rewound and the game starts at once.
            if (!GameState.Has("140_show_code"))
            {
                GameState.Set("140_show_code", true);

                m_animationPaper.PlayAt(0.5f);
                m_animationPaper.onFinish = a =>
                {
                    StartGame();
                };
            }
            else
            {
                m_animationPaper.Rewind(true);
                StartGame();
            }
        }

        // The callback branches on task.complete: if it is false, the take is recorded as
        // "140_take_vegetable_chip"; otherwise the scene is disabled.
        AddFindToolTask("138_vegetable_chip#3", m_layerVegetableChip.gameObject, m_zoneTakeVegetableChip, task =>
        {
            if (!task.complete)
            {                
                GameState.Set("140_take_vegetable_chip", true);
            }
            else
            {
                Disable();
            }
        });
    }

    protected override void OnToolFoundFinish(Tool tool)
    {
        base.OnToolFoundFinish(tool);

        // The this != null check uses Unity's overloaded equality, which treats a destroyed object
        // as null. The scene is disabled only after the eyeglass animation's duration has passed.
        if (tool.name == "138_vegetable_chip" && this != null)
        {
            PlaySound("140/140_eyeglass_show");

            m_animationEyeglassShow.Play();
            DisableAt(m_animationEyeglassShow.duration);
        }
    }

    public override void OnLeave()
    {
        SaveNumber();
        base.OnLeave();
    }

    public override Vector2? GlobalHintCandidate()
    {
        if (GameState.Has("140_take_paper") && !GameState.Has("140_code_done"))
        {
            // m_winNumber is indexed in step with m_layerNumber, so it needs at least as many
            // entries. The hint points at the first digit that is wrong.
            for(int i = 0; i < m_layerNumber.Count; ++i)
            {
                if(m_layerNumber[i].frame != m_winNumber[i])
                    return (Vector2)m_layerNumber[i].transform.position;
            }
        }

        return base.GlobalHintCandidate();
    }

    private void StartGame()
    {
        SetNumber();

        // If the restored digits already match, for example after an earlier solve, the scene goes
        // straight to IfWin and the digits never get click handlers.
        if (!CheckWinPos())
        {
            ShowTip("140_tip_use_code");

            foreach (var number in m_layerNumber)
            {
                number.cursor = Cursor.Type.HandAnimated;
                number.onMouseClick = OnNumberClick;
            }
        }
        else
        {
            IfWin();
        }
    }

    private void OnNumberClick(MouseResponder m)
    {
        PlaySound("140/140_change_number");

        // The cast relies on OnNumberClick being attached only to the digit sprites in StartGame.
        var number = m as Sprite;
        SetNextNumber(number);

        if(CheckWinPos())
        {
            IfWin();
        }
    }

    private bool CheckWinPos()
    {
        bool win = true;

        for (int i = 0; i < m_layerNumber.Count; ++i)
        {
            if (m_layerNumber[i].frame != m_winNumber[i])
            {
                win = false;
                break;
            }
        }

        return win;
    }

    private void IfWin()
    {
        isNeededVisit = false;

        foreach (var number in m_layerNumber)
        {
            number.ignoreMouse = true;
        }

        // On the first solve the paper's onFinish is cleared before it plays backwards, because
        // the old handler would otherwise call StartGame again.
        if (!GameState.Has("140_code_done"))
        {
            GameState.Set("140_code_done", true);

            m_animationPaper.onFinish = null;
            m_animationPaper.PlayBackwards();

            PlaySound("140/140_resolve");
            m_animationResolve.Play();
            m_animationResolve.onFinish = a =>
            {
                m_zoneTakeVegetableChip.Show();
            };
        }
        else
        {
            // When the code was already solved, both animations are rewound and the take zone is
            // shown without playing anything.
            m_animationPaper.Rewind(false);
            m_animationResolve.Rewind(true);
            m_zoneTakeVegetableChip.Show();
        }
    }

    private void SetNextNumber(Sprite number)
    {
        // Digits wrap around: frame 4 becomes 5, and frame 9 becomes 0.
        number.frame = number.frame == 9 ? 0 : number.frame + 1;
    }

    private void SetNumber()
    {
        // The presence of "140_number_0" is taken to mean that every digit was saved. Values are
        // stored as floats and converted back, so a stored 3f becomes frame 3.
        if(GameState.Has("140_number_0"))
        {
            for (int i = 0; i < m_layerNumber.Count; ++i)
            {
                m_layerNumber[i].frame = (int)(float)GameState.Get("140_number_" + i);
            }
        }

    }

    private void SaveNumber()
    {
        for (int i = 0; i < m_layerNumber.Count; ++i)
        {
            GameState.Set("140_number_" + i, (float)m_layerNumber[i].frame);
        }
    }

    private void AddMiniQuest()
    {
        // Registers the mini quest with the first digit sprite as its target, then resets
        // "140_mq_can_input_code" to false if it is true.
        GlobalHint.RegisterMiniQuestInfo(base.name, m_layerNumber[0].name, "140_mq_can_input_code", true);
        if ((bool)GameState.Get("140_mq_can_input_code", false))
        {
            GameState.Set("140_mq_can_input_code", false);
        }
    }
}
