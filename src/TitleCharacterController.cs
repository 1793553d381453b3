using UnityEngine;

/// <summary>
/// The character standing on the title screen.
/// </summary>
public class TitleCharacterController : MonoBehaviour
{
}
