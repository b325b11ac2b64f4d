// Stand-in for NGUI's UIAnchor (screen-edge anchoring): no layout without a renderer, so it does nothing.
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
}
