// Stand-in for 2DxFX (Vetasoft): the two effect components the game adds, finds, enables and destroys. Nothing is drawn.
using UnityEngine;

public class _2dxFX_Shiny_Reflect : MonoBehaviour
{
}

public class _2dxFX_GrayScale : MonoBehaviour
{
}
