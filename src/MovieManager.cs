using UnityEngine;

/// <summary>
/// ムービー再生の管理。今は再生するムービーがない。
/// </summary>
public class MovieManager : MonoBehaviour
{
}
