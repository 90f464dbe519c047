/*
 * Runs the bag zoom. Before the beam arrives the bag can only be nudged the wrong way; once the
 * beam is present it can be moved to open it. The wrong-move zone replays its animation and tip on
 * each click and then reappears, while Start swaps it for the right-move zone when 19_show_beam_4
 * is set. Opening the bag sets 20_open_bag and reveals the gemstone apple, taking the apple
 * reveals the slingshot, and taking the slingshot disables the scene.
 */
using UnityEngine;

public class Scene_20_zoom_bag : ZoomSceneQuadrateBig
{
    [SerializeField] private ActiveZone m_zoneMoveBagRight;
    [SerializeField] private ActiveZone m_zoneMoveBagWrong;
    [SerializeField] private ActiveZone m_zoneTakeGemstoneApple;
    [SerializeField] private ActiveZone m_zoneTakeSlingshot;

    [SerializeField] private Sprite m_layerGemstoneApple;
    [SerializeField] private Sprite m_layerSlingshot;

    [SerializeField] private CompositionSequence m_animationBeam;
    [SerializeField] private CompositionSequence m_animationMoveBagRight;
    [SerializeField] private CompositionSequence m_animationMoveBagWrong;

    // Awake is called when the script instance is being loaded.
    public override void Awake()
    {
        base.Awake();

        // Registers the right-move zone as the hint target for 20_mq_can_move_bag.
        AddMiniQuest();

        m_zoneMoveBagRight.Hide();
        m_zoneTakeGemstoneApple.Hide();
        m_zoneTakeSlingshot.Hide();

        // Uses a plain click handler instead of a task, so the wrong move can be repeated without
        // completing anything.
        m_zoneMoveBagWrong.cursor = Cursor.Type.HandAnimated;
        m_zoneMoveBagWrong.onMouseClick = OnZoneMoveBagWrongClick;

        m_animationBeam.StopAndHide();
        m_animationMoveBagRight.StopAndHide();
        m_animationMoveBagWrong.Stop();
    }

    // Use this for initialization
    public override void Start()
    {
        base.Start();

        // The beam checked here comes from the gem 3 lever; when it is present, the right-move
        // zone replaces the wrong one.
        if (GameState.Has("19_show_beam_4"))
        {
            m_animationBeam.ShowAndPlay();
            m_zoneMoveBagWrong.Hide();
            m_zoneMoveBagRight.Show();
        }

        AddTriggerTask(m_zoneMoveBagRight, (task) =>
        {
            m_zoneMoveBagRight.Hide();

            // The beam and the wrong-move visual are removed in both branches, since the moved bag
            // replaces them.
            m_animationBeam.StopAndHide();
            m_animationMoveBagWrong.Hide();
            m_animationMoveBagRight.Show();

            if (!task.complete)
            {
                GameState.Set("20_open_bag", true);

                PlaySound("20/20_move_bag_right");
                    
                m_animationMoveBagRight.Play();
                m_animationMoveBagRight.onFinish = (a) =>
                {
                    m_zoneTakeGemstoneApple.Show();

                    ShowTip("20_open_bag");
                };
            }
            else
            {
                // A completed task shows the moved bag without playing it and offers the apple at
                // once.
                m_animationMoveBagRight.Rewind(true);

                m_zoneTakeGemstoneApple.Show();
            }
        }, Cursor.Type.HandAnimated);

        AddFindToolTask("20_gemstone_apple#1", m_layerGemstoneApple.gameObject, m_zoneTakeGemstoneApple, (task) =>
        {
            m_zoneTakeSlingshot.Show();

            if (!task.complete)
                GameState.Set("20_take_gemstone_apple", true);
        });

        AddFindToolTask("20_slingshot", m_layerSlingshot.gameObject, m_zoneTakeSlingshot, (task) =>
        {
            if (!task.complete)
            {
                GameState.Set("20_take_slingshot", true);
                Disable();
            }
            else Disable();
        });
    }

    // OnZoneMoveBagWrongClick
    private void OnZoneMoveBagWrongClick(MouseResponder m)
    {
        // The zone is hidden while the animation plays so a click cannot restart it; onFinish
        // rewinds the animation and shows the zone again.
        m_zoneMoveBagWrong.Hide();

        PlaySound("20/20_move_bag_wrong");
        m_animationMoveBagWrong.Play();
        m_animationMoveBagWrong.onFinish = (a) =>
        {
            m_animationMoveBagWrong.Rewind();
            m_zoneMoveBagWrong.Show();
        };

        // The tip appears at once, alongside the animation rather than after it.
        ShowTip("20_bag_move_wrong");
    }

    // AddMiniQuest
    private void AddMiniQuest()
    {
        GlobalHint.RegisterMiniQuestInfo(name, m_zoneMoveBagRight.name, "20_mq_can_move_bag", true);

        // Opening this zoom clears the mini-quest flag that a gem 3 lever push sets to true.
        if ((bool)GameState.Get("20_mq_can_move_bag", false))
            GameState.Set("20_mq_can_move_bag", false);
    }
}
