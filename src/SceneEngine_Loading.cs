using UnityEngine;
using System.Collections;

/// <summary>
/// Scene 8: cleans up the scene left (its engine and its scene root), waits the loading latency, loads
/// the next scene and removes itself.
/// </summary>
public class SceneEngine_Loading : SceneEngine
{
	protected override int SceneIndex
	{
		get { return Global.SCENE_LOADING; }
	}

	protected override void onStart()
	{
		base.onStart();
		Global g = Global.getInstance();
		SceneEngine last = g.LastSceneEngine;
		if (last != null)
		{
			last.cleanUp();
			GameObject root = last.transform.root.gameObject;
			root.SetActive(false);
			Destroy(root);
		}
		StartCoroutine(load(g.NextScene2Load, g.LoadingLatencyTime));
	}

	private IEnumerator load(int scene, float latency)
	{
		yield return new WaitForSeconds(latency);
		ResidentPrefabs.getInstance().HUD_LOADING_TIPS.gameObject.SetActive(false);
		Application.LoadLevelAdditive(scene);
		Destroy(transform.root.gameObject);
	}
}
