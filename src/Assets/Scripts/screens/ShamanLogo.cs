/*
 * Runs LogoScreen unchanged, and its Awake just calls the base version.
 */
using UnityEngine;

public class ShamanLogo : LogoScreen {
    public override void Awake() {
        base.Awake();
    }
}
