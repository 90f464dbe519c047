/*
 * Runs a disk-rotation minigame on the table. Applying the wood disk starts it, and each disk in
 * m_layerDisk is turned by dragging around its center. When every disk sits at its target angle,
 * the figurine zone opens, and applying the figurine reveals the nipple for the bottle. Disk
 * angles are saved to GameState on leave and restored when the game starts, so a partial solution
 * persists. m_layerDisk, m_layerLight and m_winPos are indexed together and must line up entry for
 * entry.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Сцена 133_zoom_table
/// </summary>
public class Scene_133_zoom_table : ZoomSceneBig
{
    [SerializeField] private ActiveZone m_zoneApplyPreciousFigurine;
    [SerializeField] private ActiveZone m_zoneApplyWoodDisk;
    [SerializeField] private ActiveZone m_zoneTakeNippleForBottle;
    [SerializeField] private Sprite m_layerNippleForBottle;
    [SerializeField] private CompositionSequence m_animationApplyPreciousFigurine;
    [SerializeField] private CompositionSequence m_animationApplyWoodDisk;
    [SerializeField] private CompositionSequence m_animationResolve;
    [SerializeField] private List<Sprite> m_layerDisk;
    [SerializeField] private List<Sprite> m_layerLight;
    /// <summary>
    /// For each disk, x is the exact target angle used for snapping and the win check; y is a
    /// second angle that also counts as close enough on release.
    /// </summary>
    [SerializeField] private List<Vector2> m_winPos;

    public override void Awake()
    {
        base.Awake();

        // Нет дощечки
        ShowTipOnClick(m_zoneApplyPreciousFigurine, "133_no_precious_figurine");
        ShowTipOnClick(m_zoneApplyWoodDisk, "133_no_wood_disk");

        // Скрываем
        m_zoneApplyPreciousFigurine.Hide();
        m_zoneTakeNippleForBottle.Hide();

        m_animationApplyPreciousFigurine.StopAndHide();
        m_animationApplyWoodDisk.Stop();
        m_animationResolve.StopAndHide();
    }

    public override void Start()
    {
        base.Start();

        // Применяем дощечку для фигурки
        AddApplyToolTask("135_wood_disk", m_zoneApplyWoodDisk, (Task task) =>
        {
            m_zoneApplyWoodDisk.Hide();
            // Raised when the minigame begins and cleared again in IfWin.
            isMinigameZoom = true;

            if (!task.complete)
            {
                GameState.Set("133_wood_disk_applied", true);

                // Звук:
                PlaySound("133/133_apply_wood_disk");

                m_animationApplyWoodDisk.Play();
                m_animationApplyWoodDisk.onFinish = delegate (CompositionSequence a)
                {
                    StartGame();

                    ShowTip("133_after_apply_wood_disk");
                };
            }
            else
            {
                m_animationApplyWoodDisk.Rewind(true);
                StartGame();
            }
        }, Cursor.Type.Apply, false);

        // Применяем фигурку
        AddApplyToolTask("134_precious_figurine", m_zoneApplyPreciousFigurine, (Task task) =>
        {
            m_zoneApplyPreciousFigurine.Hide();

            if (!task.complete)
            {
                GameState.Set("133_precious_figurine_applied", true);

                // Звук:
                PlaySound("133/133_apply_precious_figurine");

                m_animationApplyPreciousFigurine.Play();
                m_animationApplyPreciousFigurine.onFinish = delegate (CompositionSequence a)
                {
                    m_zoneTakeNippleForBottle.Show();
                };
            }
            else
            {
                m_animationApplyPreciousFigurine.Rewind(true);

                m_zoneTakeNippleForBottle.Show();
            }
        }, Cursor.Type.Apply, false);

        // Взять соску для бутылочки
        AddFindToolTask("133_nipple_for_bottle", m_layerNippleForBottle.gameObject, m_zoneTakeNippleForBottle, (Task task) =>
        {
            if (!task.complete)
            {
                GameState.Set("133_take_nipple_for_bottle", true);

                Disable();
            }
            else
            {
                Disable();
            }
        });
    }

    public override void OnLeave()
    {
        // Saves disk angles before base.OnLeave so StartGame can restore them on the next visit.
        SavePos();
        base.OnLeave();
    }

    public override void OnSkip()
    {
        for (int i = 0; i < m_layerDisk.Count; i++)
        {
            // Only the x angle is used; IfWin then locks the disks and opens the figurine stage.
            m_layerDisk[i].transform.eulerAngles = new Vector3(0.0f, 0.0f, m_winPos[i].x);
        }

        IfWin();
    }

    /// <summary>
    /// Запуск минигры
    /// </summary>
    private void StartGame()
    {
        // Проверка позиции
        if (GameState.Has("133_disk_pos_0"))
        {
            // Key 0 stands for the whole saved set, which only SavePos writes; each saved z is
            // written back as an absolute rotation.
            for (int i = 0; i < m_layerDisk.Count; i++)
            {
                float pos = (float)GameState.Get("133_disk_pos_" + i);
                m_layerDisk[i].transform.eulerAngles = new Vector3(0.0f, 0.0f, pos);
            }
        }

        // If the restored angles already match the targets, win handling runs immediately instead
        // of wiring the disks for dragging.
        if (!CheckWinPos())
        {
            foreach (Sprite l in m_layerDisk)
            {
                // Handlers are assigned with =, so calling StartGame again replaces rather than
                // stacks them.
                l.cursor = Cursor.Type.HandAnimated;

                l.onMouseEnter = ShowLight;
                l.onMouseLeave = HideLight;
                l.onMouseDown = OnDiskDown;
            }
        }
        else
        {
            IfWin();
        }
    }

    private void SavePos()
    {
        for (int i = 0; i < m_layerDisk.Count; i++)
        {
            GameState.Set("133_disk_pos_" + i, m_layerDisk[i].transform.eulerAngles.z);
        }
    }

    /// <summary>
    /// Показать светящуююся кружочек
    /// </summary>
    private void ShowLight(MouseResponder m)
    {
        // IndexOf maps the hovered disk to its light, since these handlers are attached only to
        // m_layerDisk sprites.
        int i = m_layerDisk.IndexOf(m as Sprite);

        m_layerLight[i].opacity = 1.0f;
    }

    /// <summary>
    /// Скрыть светящуююся кружочек
    /// </summary>
    private void HideLight(MouseResponder m)
    {
        int i = m_layerDisk.IndexOf(m as Sprite);

        m_layerLight[i].opacity = 0.0f;
    }

    private void OnDiskDown(MouseResponder m)
    {
        // Rotation follows the change in pointer angle around the disk's center, not the absolute
        // angle, so grabbing a disk anywhere doesn't make it jump.
        App.OverrideCursor(Cursor.Type.Hand);

        Sprite target = m as Sprite;
        int index = m_layerDisk.IndexOf(target);

        Vector2 start = target.transform.position;
        float oldAngle = GetAngle(start, App.mousePosition2D);

        bool playSound = false; 

        App.TrackMouse(delegate (Vector2 mp)
        {
            float a = GetAngle(start, mp);
            // If the angle hasn't changed since the last callback, the turn sound stops, and it
            // restarts on the next movement. Crossing straight up makes a - oldAngle jump by about
            // 360; for example, 359 to 1 gives -358, the same orientation as +2.
            if (oldAngle != a)
            {
                target.transform.eulerAngles += new Vector3(0, 0, a - oldAngle);
                oldAngle = a;

                if (!playSound)
                {
                    playSound = true;
                    PlaySound("133/133_disk_turn", loop: true);
                }

            }
            else
            {
                playSound = false;
                StopSound("133/133_disk_turn");
            }
        },
        delegate (Vector2 mp)
        {
            App.OverrideCursor();
            StopSound("133/133_disk_turn");

            // On release, a disk within 20 degrees of either x or y snaps exactly to x. For
            // example, with x = 0 and y = 360, an angle of 350 is 10 from y, so it snaps to 0.
            if (Mathf.Abs(target.transform.eulerAngles.z - m_winPos[index].x) < 20 ||
                Mathf.Abs(target.transform.eulerAngles.z - m_winPos[index].y) < 20)
            {
                target.transform.eulerAngles = new Vector3(0, 0, m_winPos[index].x);

                PlaySound("133/133_disk_right");
            }

            // The win check runs after every release, so the last disk put in place triggers
            // IfWin.
            if (CheckWinPos())
            {
                IfWin();
            }
        });

    }

    /// <summary>
    /// Проверка выигрыша
    /// </summary>
    private bool CheckWinPos()
    {
        bool result = true;

        for (int i = 0; i < m_layerDisk.Count; i++)
        {
            // Exact comparison against x only; y matters only for the snap tolerance on release.
            if (m_layerDisk[i].transform.eulerAngles.z != m_winPos[i].x)
            {
                result = false;
                break;
            }
        }

        return result;
    }

    /// <summary>
    /// Обработка выигрыша:
    /// </summary>
    private void IfWin()
    {
        // Locks all disks against the mouse and swaps the wood-disk animation for the figurine
        // one. The first time, it plays the resolve sound, animation and tip, and opens the
        // figurine zone when the animation finishes; later runs open it straight away.
        isMinigameZoom = false;

        foreach (Sprite l in m_layerDisk)
        {
            l.ignoreMouse = true;
        }

        m_animationApplyWoodDisk.Hide();
        m_animationApplyPreciousFigurine.Show();
        m_animationApplyPreciousFigurine.Rewind();

        if (!GameState.Has("133_disk_done"))
        {
            GameState.Set("133_disk_done", true);

            PlaySound("133/133_disk_resolve");

            m_animationResolve.ShowAndPlay();
            m_animationResolve.onFinish = delegate (CompositionSequence a)
            {
                m_animationResolve.Hide();
                m_zoneApplyPreciousFigurine.Show();
            };

            ShowTip("133_disk_done");
        }
        else
        {
            m_zoneApplyPreciousFigurine.Show();
        }
    }

    /// <summary>
    /// Возвращает угол между началом координат и указанной точкой
    /// </summary>
    private float GetAngle(Vector2 pos, Vector2 mp)
    {
        // Vector2.Angle gives the unsigned angle, 0 to 180, between the pointer offset and
        // straight up. Points to the right are mirrored to 360 minus that, giving 0 to 360
        // counterclockwise from up. For example, a pointer directly right of pos gives 90, then
        // 270, while directly left stays 90.
        float result = Vector2.Angle(mp - pos, new Vector2(0, 1));

        if (mp.x > pos.x)
        {
            result = 360 - result;
        }

        return result;
    }
}
