using UnityEngine;

/// <summary>
/// Named by M_Portal's `using static`; it holds nothing that the scripts use.
/// </summary>
public class SC_HoldToTeleport : MonoBehaviour
{
}
