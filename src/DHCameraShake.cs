using UnityEngine;

/// <summary>
/// Camera shake of the game scenes; nothing in this code calls it.
/// </summary>
public class DHCameraShake : MonoBehaviour {
}
