/*
 * Runs the cat-and-flower close-up. Clicking the cat with no tool plays an angry reaction.
 * Applying the fish swaps the idle cats for an eating loop and unlocks two pickups. The
 * "134_fish_applied" flag it sets makes the garden scene show its static cats layer. When both
 * pickups are found, the composite task disables the zoom.
 */
using UnityEngine;


public class Scene_134_zoom_cat_flower : ZoomSceneWide
{
    [SerializeField] private ActiveZone m_zoneApplyFish;
    [SerializeField] private ActiveZone m_zoneTakePreciousFigurine;
    [SerializeField] private ActiveZone m_zoneTakeScarletFruit;
    [SerializeField] private Sprite m_layerPreciousFigurine;
    [SerializeField] private GameContainer m_layerScarletFruit;
    [SerializeField] private CompositionSequence m_animationCatAngry;
    [SerializeField] private CompositionSequence m_animationCatIdle;
    [SerializeField] private CompositionSequence m_animationCatTail;
    [SerializeField] private CompositionSequence m_animationCatsEat;
    [SerializeField] private CompositionSequence m_animationCatsIdle;
    [SerializeField] private CompositionSequence m_animationCatsStartEat;

    public override void Awake()
    {
        base.Awake();

        ShowTipOnClick(m_zoneApplyFish, "134_no_fish_1", "134_no_fish_2");

        // Added alongside ShowTipOnClick; OnApplyFishClick only reacts when no inventory tool is
        // active.
        m_zoneApplyFish.onMouseClick += OnApplyFishClick;

        m_zoneTakePreciousFigurine.Hide();
        m_zoneTakeScarletFruit.Hide();

        m_animationCatAngry.StopAndHide();
        m_animationCatsEat.StopAndHide();
        m_animationCatsStartEat.StopAndHide();

        // The idle loop is skipped once the fish is applied, since the completed branch in Start
        // plays the eating loop instead.
        if(!GameState.Has("134_fish_applied"))
        {
            PlaySound("134/134_cat_idle", true);
        }
    }

    public override void Start()
    {
        base.Start();

        if (!GameState.Has("134_cat_flower_first"))
        {
            GameState.Set("134_cat_flower_first", true);
            ShowTip("134_cat_flower_first");
        }

        AddApplyToolTask("132_fish", m_zoneApplyFish, (task) =>
        {
            m_zoneApplyFish.Hide();

            // Cleared first so an angry reaction still playing cannot bring back the idle cat and
            // its sound after the swap.
            m_animationCatAngry.onFinish = null;

            m_animationCatAngry.StopAndHide();
            m_animationCatIdle.StopAndHide();
            m_animationCatTail.StopAndHide();
            m_animationCatsIdle.StopAndHide();

            if (!task.complete)
            {
                GameState.Set("134_fish_applied", true);
                // The fruit stays hidden during the start-eat animation and reappears with the
                // pickup zones when that animation finishes.
                m_layerScarletFruit.Hide();

                StopSound("134/134_cat_idle");
                StopSound("134/134_cat_angry");

                // The eating sound loops only after the one-shot apply sound ends.
                PlaySound("134/134_apply_fish", false).onFinish = delegate(AudioItem a)
                {
                    PlaySound("134/134_cat_eat", true);
                };

                m_animationCatsStartEat.ShowAndPlay();
                m_animationCatsStartEat.onFinish = delegate(CompositionSequence a)
                {
                    m_animationCatsStartEat.Hide();

                    m_animationCatsEat.ShowAndPlay();

                    m_layerScarletFruit.Show();

                    m_zoneTakePreciousFigurine.Show();
                    m_zoneTakeScarletFruit.Show();
                    ShowTip("134_after_apply_fish");
                };
            }
            else
            {
                // The task was already complete on entry, so the code goes straight to the eating
                // loop and pickups, without setting the flag, showing the tip or playing the intro
                // animation.
                m_animationCatsEat.ShowAndPlay();
                PlaySound("134/134_cat_eat", true);

                m_zoneTakePreciousFigurine.Show();
                m_zoneTakeScarletFruit.Show();
            }
        }, Cursor.Type.Apply, false);

        MakeCompositeTask("134_zoom_cat_flower_unused", new Task[]
        {
            AddFindToolTask("134_precious_figurine", m_layerPreciousFigurine.gameObject, m_zoneTakePreciousFigurine, (task) =>
            {
                if (!task.complete)
                {
                }
            }),
            AddFindToolTask("134_scarlet_fruit", m_layerScarletFruit.gameObject, m_zoneTakeScarletFruit, (task) =>
            {
                if (!task.complete)
                {
                }
            })
        }).onComplete += (a) => 
        {
            // Runs when both find tasks in the composite are complete.
            Disable();
        };
    }

    private void OnApplyFishClick(MouseResponder m)
    {
        if(GenericPanel<InventoryPanel>.instance.activeTool == null)
        {
            StopSound("134/134_cat_idle");
            PlaySound("134/134_cat_angry", false);

            m_animationCatIdle.StopAndHide();
            m_animationCatAngry.ShowAndPlay();
            // When it finishes, the angry cat returns to the idle animation and its looping sound.
            m_animationCatAngry.onFinish = delegate(CompositionSequence a)
            {
                m_animationCatAngry.Hide();
                m_animationCatIdle.ShowAndPlay();

                PlaySound("134/134_cat_idle", true);
            };
        }
    }
}
