/*
 * Runs a drag-and-drop puzzle where the player presses a small lens, drags its large counterpart
 * and drops it onto its matching target zone. Press handlers bound in Start drive each drag
 * through App.TrackMouse. The shared m_lensAttached flag tells those handlers, DoUpdate and the
 * drop callback whether a lens is being held. A placed lens is recorded by hiding its press zone:
 * SaveFound turns this into one GameState key per index when the scene is left, and LoadFound
 * restores placed lenses from those keys in Awake. When the placed count reaches CONSTELLATIONS,
 * IsWin plays the final animation and completes the minigame.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Scene_16_mg_telescope_sb : MinigameScene {
    /// <summary>
    /// Number of correct placements needed to win; m_foundConstellations is compared to it each
    /// time a placed lens finishes its animation.
    /// </summary>
    private const int CONSTELLATIONS = 6;

    /// <summary>
    /// These collections are matched by index: zone i, target i, big lens i and small lens i all
    /// belong to the same lens.
    /// </summary>
    [SerializeField] private List<ActiveZone> m_lensZones;
    [SerializeField] private List<ActiveZone> m_correctZones;
    [SerializeField] private CompositionSequence[] m_bigLenses;
    [SerializeField] private CompositionElement[] m_smallLenses;
    [SerializeField] private CompositionSequence m_finalAnimation;
    [SerializeField] private CompositionSequence m_animationUFO;

    /// <summary>
    /// True while a lens follows the mouse; it also switches the cursor in DoUpdate and keeps the
    /// move callback from repositioning the lens after a drop.
    /// </summary>
    private bool m_lensAttached;
    /// <summary>
    /// Counts placed lenses, both those restored by LoadFound and those dropped correctly in this
    /// session.
    /// </summary>
    private int m_foundConstellations = 0;

    public override void Awake() {
        base.Awake();

        m_returnLocationID = "16_bedroom_sb";
        m_lensZones.ForEach(a => a.cursor = Cursor.Type.HandAnimated);

        m_bigLenses.ToList().ForEach(c => c.Hide());
        m_finalAnimation.Hide();
        PlayRandomAnimation(m_animationUFO, new Vector2(10.0f, 20.0f));

        // значит нужно загрузить указанные линзы
        for (int i = 0; i < m_lensZones.Count; i++)
            if (GameState.Has("16_mg_lens_" + i)) {
                // One saved key is enough to trigger a restore, because SaveFound writes a key for
                // every index whenever the scene is left.
                LoadFound();
                break;
            }
    }

    public override void Start() {
        base.Start();
        m_returnPortal.Hide();

        // onMouseDown биндятся, потому что логика работает при зажатии, а не при нажатии на линзу
        for (var i = 0; i < m_lensZones.Count; i ++) {
            // The handler finds the pressed lens by the zone's position in m_lensZones, and that
            // index selects the small lens, big lens and target used below.
            m_lensZones[i].onMouseDown += mr => {
                PlaySound("16_mg/16_mg_take_lens");
                var currZone = mr as ActiveZone;
                var index = m_lensZones.IndexOf(currZone);

                // A press with no lens held starts a drag; a press while a lens is held takes the
                // else branch, which ends the drag and brings back the pressed index's small lens.
                if (!m_lensAttached) {
                    m_lensAttached = true;
                    m_smallLenses[index].Hide();
                    m_bigLenses[index].Show();
                    m_bigLenses[index].Stop();
                    App.TrackMouse(
                        // передвижение за мышкой
                         mp => {
                            if (m_lensAttached)
                                m_bigLenses[index].pos = mp;
                        },
                        // бросание
                        mp => {
                            m_lensAttached = false;
                            // The drop point is tested with a fixed z of -300, so a hit needs the
                            // target collider's bounds to span that depth as well as contain x and
                            // y. For example, a correct drop of the last missing lens brings
                            // m_foundConstellations to 6, and IsWin runs when that lens's
                            // animation finishes.
                            if (m_correctZones[index].collider.bounds.Contains(new Vector3(mp.x, mp.y, -300))) {
                                GameState.Set("16_mg_lens_" + index, true);
                                m_lensAttached = false;
                                // A hidden zone is what SaveFound later reads as "placed".
                                currZone.Hide();
                                m_foundConstellations++;
                                PlaySound("16_mg/16_mg_lens_right");
                                m_bigLenses[index].Play();
                                m_bigLenses[index].onFinish = a => {
                                    if (m_foundConstellations == CONSTELLATIONS) 
                                        IsWin();
                                };
                            } else {
                                GameState.Set("16_mg_lens_" + index, false);
                                PlaySound("16_mg/16_mg_lens_wrong");
                                // A wrong drop glides the big lens back to its press zone over
                                // 0.25 s, and the timer of the same length then swaps it back to
                                // the small lens.
                                m_bigLenses[index].MoveTo(m_lensZones[index].pos, 0.25f);
                                AddTimer(0.25f, timer => {
                                    m_bigLenses[index].Hide();
                                    m_smallLenses[index].Show();
                                });
                            }
                        }
                    );
                } else {
                    m_lensAttached = false;
                    m_smallLenses[index].Show();
                    m_bigLenses[index].Hide();
                }
            };
        }
    }

    public override void DoUpdate(float timeDelta) {
        base.DoUpdate(timeDelta);

        if (m_lensAttached)
            cursor = Cursor.Type.Hand;
        else
            cursor = Cursor.Type.Default;
    }

    public override void OnSkip() {
        // Blocks input while every big lens slides onto its target over 0.5 s. The 0.5 s timer
        // then plays only the lenses not already saved as placed, and sends each lens's finish to
        // IsWin.
        m_inputBlocker.Show();
        for (int i = 0; i < m_lensZones.Count; i++) {
            m_bigLenses[i].Show();
            m_smallLenses[i].Hide();
            m_bigLenses[i].MoveTo(m_correctZones[i].pos, 0.5f);
        }

        AddTimer(0.5f, timer => {
            for (int i = 0; i < m_bigLenses.Length; i++) {
                if (!(bool)GameState.Get("16_mg_lens_" + i, false))
                    m_bigLenses[i].Play();
                m_bigLenses[i].onFinish = a => IsWin();
            }
        });
    }

    public override void OnLeave() {
        base.OnLeave();

        // Saves placement on leave so LoadFound can rebuild the board on the next Awake.
        SaveFound();
    }

    private void IsWin() {
        // Sets the flag that Scene_16_zoom_telescope checks to remove the minigame portal and
        // start drawing the map.
        GameState.Set("16_mg_telescope_sb_complete", true);
        m_bigLenses.ToList().ForEach(b => b.Hide());
        PlaySound("16_mg/16_mg_resolve");
        m_finalAnimation.ShowAndPlay();
        m_finalAnimation.onFinish = a => OnComplete();
    }

    private void SaveFound() {
        for (int i = 0; i < m_lensZones.Count; i++) {
            // A hidden press zone means its lens was placed and a visible one means it was not, so
            // every index gets an explicit true or false.
            if (!m_lensZones[i].visible)
                GameState.Set("16_mg_lens_" + i, true);
            else
                GameState.Set("16_mg_lens_" + i, false);
        }
    }

    private void LoadFound() {
        for (int i = 0; i < m_lensZones.Count; i++) {
            // Each found lens is shown as a big lens on its target, with its press zone and small
            // lens hidden, and is added to the count.
            var isFound = (bool)GameState.Get("16_mg_lens_" + i);
            if (isFound) {
                m_lensZones[i].Hide();
                m_smallLenses[i].Hide();
                m_bigLenses[i].Rewind(true);
                m_bigLenses[i].Show();
                m_bigLenses[i].pos = m_correctZones[i].pos;
                m_foundConstellations++;
            }
        }
    }

}
