using UnityEngine;

/// <summary>
/// Marks the replay manager object that StatisticsHandler looks up; it holds no replay data yet.
/// </summary>
public class ReplayManager : MonoBehaviour {
}
