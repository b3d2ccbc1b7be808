// Replacement for NGUI's UIPlaySound, written from its callers in src/: a click sound; audio output is not rebuilt.
using UnityEngine;

public class UIPlaySound : MonoBehaviour
{
}
