/*
 * Exposes health through GetHP and GetHP01, plus a Vector3 position for placing its bar.
 */
using UnityEngine;

public interface IHPBar {
    float GetHP01();
    float GetHP();
    Vector3 GetHPBarPosition();
}
