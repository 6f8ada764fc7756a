/*
 * Copies the inspector version code into a static string in Start; the static string stays null
 * until Start runs.
 */
using UnityEngine;

public class BundleVersionController : MonoBehaviour {

	[SerializeField]
	private int bundleVersionCode;
	public static string BundleVersionCode;

	public void Start()
	{
		BundleVersionCode = this.bundleVersionCode.ToString()??"";
	}
	
}
