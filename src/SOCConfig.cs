/*
 * Holds two fixed URLs used for asset bundle delivery: a base path for the list and a bundle file.
 */
using UnityEngine;

public class SOCConfig {
	
	public const string AssetBundleListPath = "http://assets.example/delivery/contents/Release/SAK";
	public const string URL_ASSETBUNDLE_LIST = "http://172.18.11.14/~devuser/unity/release/SOC/dummy.unity3d";
}
