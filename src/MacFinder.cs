using System.Linq;
using System.Net.NetworkInformation;
using UnityEngine;

[System.Serializable]
public class MacFinder : MonoBehaviour {
	// The addresses of this machine's network cards, in upper-case hex; cards with none are left out.
	public static string[] GetMacAddress() {
		return NetworkInterface.GetAllNetworkInterfaces()
			.Select(card => card.GetPhysicalAddress().ToString())
			.Where(address => address != string.Empty)
			.ToArray();
	}
}
