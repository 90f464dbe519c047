/*
 * Runs a quest scene where the player collects the pieces of registered items. Each piece sprite
 * becomes a trigger task; finding a piece records it on its SymbolHOItem and flies the sprite to
 * that item's slot on SymbolHOPanel. Setting readyToPlay to true saves the flag and shows the
 * panel, which wraps every piece task registered so far in one composite task. If the scene is not
 * yet complete, it then waits for the "CurrentHOComplete" notification; if it is already complete,
 * it finishes at once. Completion is saved under the scene name, and leaving the scene hides the
 * panel and removes the observer.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Actions;

public class SymbolHOScene : QuestScene
{
    /// <summary>
    /// Holds one task per registered piece, in registration order. ShowPanel and the hint and cheat
    /// code all read this list.
    /// </summary>
    private List<TriggerTask> m_piecesTask = new List<TriggerTask>();

    protected bool readyToPlay
    {
        // Only setting true has a side effect; setting false just saves the flag.
        get { return (bool)GameState.Get(name + "_ho_ready_to_play", false); }
        set
        {
            GameState.Set(name + "_ho_ready_to_play", value);
            if (value)
                ShowPanel();
        }
    }

    private bool isComplete
    {
        get { return (bool)GameState.Get(name + "_ho_complete", false); }
        set { GameState.Set(name + "_ho_complete", value); }
    }

    public override void OnLeave()
    {
        base.OnLeave();
        HidePanel();
        NotificationCenter.RemoveObserver(DoComplete);
    }

    public override Vector2? GlobalHintCandidate()
    {
        Vector2? hint = null;
        // return SymbolHOPanel hint only for current scene
        if (!isComplete)
        {
            // The panel hint is offered only once every piece task is complete; otherwise the base
            // scene's hint is used.
            bool provideHint = true;
            foreach (TriggerTask ttask in m_piecesTask)
            {
                if (!ttask.complete)
                {
                    provideHint = false;
                    break;
                }
            }
            if (provideHint)
            {
                hint = SymbolHOPanel.GetPosForHint();
            }
        }
        // if no hint provided, try get next
        if (!hint.HasValue)
        {
            hint = base.GlobalHintCandidate();
        }
        return hint;
    }

    public override void DoUpdate(float timeDelta)
    {
        base.DoUpdate(timeDelta);

        if (App.CHEATS_ENABLED && !Console.visible)
        {
            // Holding Space tints all piece sprites magenta, and releasing it sets them back to
            // white.
            if (Input.GetKeyDown(KeyCode.Space))
                SetPiecesColor(Color.magenta);
            if (Input.GetKeyUp(KeyCode.Space))
                SetPiecesColor(Color.white);
            if (Input.GetKeyUp(KeyCode.Return) && readyToPlay && !isComplete)
            {
                // Only tasks that have a trigger are marked complete, and each is also saved under
                // the task's name.
                foreach (TriggerTask ttask in m_piecesTask)
                {
                    if (!ttask.complete && !ReferenceEquals(ttask.trigger, null))
                    {
                        ttask.complete = true;
                        GameState.Set(ttask.name, true);
                    }
                }
                isComplete = true;
                // The completion is delayed by half a second and invoked by method name, so
                // OnComplete must keep that name.
                Invoke(@"OnComplete", .5f);
            }
        }
    }

    void SetPiecesColor(Color clr)
    {
        foreach (TriggerTask ttask in m_piecesTask)
        {
            Sprite img = ttask.trigger as Sprite;
            if (!ReferenceEquals(img, null) && !ReferenceEquals(img.renderer, null) && !ReferenceEquals(img.renderer.sharedMaterial, null))
            {
                // This changes the shared material, so every renderer that uses the same material
                // changes colour too.
                img.renderer.sharedMaterial.color = clr;
            }
        }
    }

    virtual protected void OnComplete()
    {
        isNeededVisit = false;
        GenericPanel<InventoryPanel>.Show();
        HidePanel();
    }

    private void ShowPanel()
    {
        // A new composite task over the current piece tasks is built on every call. Pieces
        // registered after this point are not part of it.
        MakeCompositeTask(@"all_pieces_found", m_piecesTask.ToArray()).onComplete += (Task task) => { isNeededVisit = true; };

        if (!isComplete)
        {
            NotificationCenter.AddObserver(@"CurrentHOComplete", DoComplete);

            GenericPanel<InventoryPanel>.Hide();
            GenericPanel<MinigamePanel>.Hide();
            GenericPanel<SymbolHOPanel>.Show();
            SymbolHOPanel.Reload();
        }
        else
        {
            // An already complete scene skips the panel and goes straight to its completed state.
            OnComplete();
        }
    }

    private void HidePanel()
    {
        GenericPanel<SymbolHOPanel>.Hide();
        SymbolHOPanel.Clear();
    }

    private void DoComplete(Notification notify)
    {
        isComplete = true;
        OnComplete();
    }

    protected void RegisterItem(string name, List<Sprite> pieces, MouseResponder zoneUse, Action<bool, int> onUseFinish)
    {
        if (pieces.Count < 1)
        {
            // An item with no pieces is rejected, because it could never become ready.
            throw new System.ArgumentException();
        }
        else
        {
            zoneUse.cursor = Cursor.Type.Apply;

            SymbolHOItem newItem = new SymbolHOItem(name, pieces, zoneUse, onUseFinish);
            SymbolHOPanel.AddItem(newItem);

            for (int i = 0; i < pieces.Count; ++i)
            {
                // A per-iteration copy, so each callback captures its own index and not the shared
                // loop variable.
                int pieceIndex = i;
                m_piecesTask.Add(AddTriggerTask(pieces[pieceIndex], (Task task) =>
                {
                    // A task that is not yet complete is a new find. A task that is already
                    // complete when the callback runs has its sprite destroyed and its list slot
                    // set to null, and the item sees this too because it holds the same list.
                    if (!task.complete)
                    {
                        newItem.isFlying = true;
                        // Piece IDs are 1-based to match the "_pN" icon names: the third sprite
                        // (index 2) is recorded as piece 3.
                        newItem.FindPiece(pieceIndex + 1);

                        // The panel is reloaded only after the flight ends, so the slot updates
                        // when the sprite arrives.
                        PlayFlyAnim(pieces[pieceIndex], .5f, SymbolHOPanel.instance.GetPosForItem(newItem.name), delegate
                            {
                                newItem.isFlying = false;
                                SymbolHOPanel.Reload();
                            });
                    }
                    else
                    {
                        Destroy(pieces[pieceIndex].gameObject);
                        pieces[pieceIndex] = null;
                    }
                }));
            }
        }

    }

    private void PlayFlyAnim(GameElement obj, float time, Vector3 targetPos, Action onFinish)
    {
        obj.Detach();
        // The sprite moves to the target's z, so the whole flight stays in one depth plane.
        float startZ = targetPos.z;
        obj.z = startZ;
        var objTransform = obj.transform;

        var controlPoint1 = new Vector3(1920, 0, startZ);
        var controlPoint2 = new Vector3(0, 0, startZ);
        // The two control points sit at screen x 1920 and x 0. They are swapped for a sprite left
        // of the middle, so a sprite at x 300 curves first toward x 0 and then toward x 1920.
        if (obj.x < UI.middle.x)
        {
            var cp = controlPoint1;
            controlPoint1 = controlPoint2;
            controlPoint2 = cp;
        }

        obj.RunAction(BezierTo.Create(time, targetPos, controlPoint1, controlPoint2));
        obj.RunAction(ScaleTo.Create(time, new Vector3(.2f, .2f, 1)));
        // When the flight time is up, the callback runs first and then the sprite is destroyed.
        obj.AddTimer(time, delegate(Timer timer)
        {
            if (!ReferenceEquals(onFinish, null))
                onFinish();
            GameObject.Destroy(obj.gameObject);
            obj = null;
        });

        // The trail is a child of the sprite and removes itself after the same duration.
        var flyMotion = (GameObject)Instantiate(Resources.Load("particles/ho_trail"), objTransform.position, Quaternion.identity);
        flyMotion.transform.parent = objTransform;
        flyMotion.transform.localPosition = new Vector3(0, 0, 1);
        flyMotion.transform.localScale = new Vector3(1, 1, 1);

        flyMotion.AddComponent<Timer>().Init(time, delegate(Timer t) { GameObject.Destroy(t.gameObject); }, false);

        AudioSystem.PlaySound("common/tool_fly");
    }
}
