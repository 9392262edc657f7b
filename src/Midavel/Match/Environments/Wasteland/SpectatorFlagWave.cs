using UnityEngine;

namespace Midavel.Match.Environments.Wasteland
{
	/// <summary>
	/// A waving spectator flag; the Wasteland environment finds it by type and pauses it through
	/// enabled.
	/// </summary>
	public class SpectatorFlagWave : MonoBehaviour
	{
	}
}
