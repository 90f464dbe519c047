/*
 * Runs the lake close-up seen in the mirror: it links back to the mirror room and forward to the
 * lake intro scene, and plays its ambient sequences at random.
 */
using UnityEngine;
using System.Collections.Generic;

public class Scene_107_zoom_mirror_lake : QuestScene
{
    [SerializeField]
    private ActiveZone m_portalForwardLake;

    [SerializeField]
    private List<CompositionSequence> m_animRandom;
    

    public override void Awake()
    {
        base.Awake();

        AudioSystem.PlayInternoise("07/07_idle");

        m_returnLocationID = "107_mirror_wh";

        // Clicking the forward portal also locks the vedma_tango music track.
        m_portalForwardLake.onMouseClick += (MouseResponder a) => 
        {
            LockMusic("vedma_tango");
        };

        //создание линка

        CreateLevelLink("portal_back", "107_mirror_wh", Cursor.Type.MoveDown);

        CreateLevelLink(m_portalForwardLake, "132_lake_intro", Cursor.Type.MoveUp);

        //проигрывание случайных анимаций

        PlayRandomAnimations(m_animRandom);

    }


    public override void Start()
    {
        base.Start();
    }
}
