using UnityEngine;

/// <summary>
/// Reactivator toggles the GameObject's active state and restores it on every update.
/// </summary>
public class Reactivator : MonoBehaviourEx
{
    public override void DoUpdate(float timeDelta)
    {
        base.DoUpdate(timeDelta);


        bool save = gameObject.activeSelf;

        transform.gameObject.SetActive(!save);
        transform.gameObject.SetActive(save);
    }

    // dirty hack!
    public static void Reactivate(GameObject obj)
    {
        bool save = obj.activeSelf;

        obj.SetActive(!save);
        obj.SetActive(save);
    }
}
