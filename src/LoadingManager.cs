using UnityEngine;

/// <summary>
/// Lives on "/LoadingManager" across scene loads. SceneLoader calls CreateMaskObj after every
/// scene or sub-screen switch, so the side masks are there whichever scene the game was started
/// in: the two MaskCamera cameras, LEFT and RIGHT, under one persistent "MaskCamera" object, as
/// the logo screen creates them.
/// </summary>
public class LoadingManager : MonoBehaviour
{
	void Awake()
	{
		DontDestroyOnLoad(this.gameObject);
	}

	/// <summary>
	/// Creates the masks only when there are none yet.
	/// </summary>
	public void CreateMaskObj()
	{
		if (GameObject.Find("MaskCamera") != null) {
			return;
		}

		GameObject maskRoot = new GameObject("MaskCamera");
		DontDestroyOnLoad(maskRoot);

		createMaskCamera(maskRoot, "L", MaskCamera.SIDE.LEFT);
		createMaskCamera(maskRoot, "R", MaskCamera.SIDE.RIGHT);
	}

	private void createMaskCamera(GameObject root, string name, MaskCamera.SIDE side)
	{
		GameObject parts = new GameObject(name);
		parts.transform.parent = root.transform;
		parts.AddComponent<Camera>();
		parts.AddComponent<MaskCamera>().side = side;
	}
}
