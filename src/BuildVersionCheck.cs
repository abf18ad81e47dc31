using UnityEngine;

/// <summary>
/// Shows the object it sits on (the item PIN button of the other menu) only in a released build:
/// one whose version (SUJDefinition.BuildVersion) is not newer than the version that the server
/// gives the member (t_members.version). A newer build is one still under store review, and there
/// the button stays hidden; so does it while the member has no version yet.
/// </summary>
public class BuildVersionCheck : MonoBehaviour
{
	void Start()
	{
		Recheck();
	}

	public void Recheck()
	{
		t_members member = new TMember().getData();
		bool released = member != null && !string.IsNullOrEmpty(member.version)
			&& CompareVersion(SUJDefinition.BuildVersion, member.version) <= 0;
		gameObject.SetActive(released);
	}

	/// <summary>
	/// Compares dotted versions part by part as numbers ("3.10.0" is newer than "3.9.1"); a missing
	/// part counts as 0. Negative when a is older than b.
	/// </summary>
	private static int CompareVersion(string a, string b)
	{
		string[] partsA = a.Split('.');
		string[] partsB = b.Split('.');
		for (int i = 0; i < System.Math.Max(partsA.Length, partsB.Length); i++) {
			int numA = 0;
			int numB = 0;
			if (i < partsA.Length) {
				int.TryParse(partsA[i], out numA);
			}
			if (i < partsB.Length) {
				int.TryParse(partsB[i], out numB);
			}
			if (numA != numB) {
				return numA < numB ? -1 : 1;
			}
		}
		return 0;
	}
}
