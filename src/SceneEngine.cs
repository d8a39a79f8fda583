using UnityEngine;

/// <summary>
/// Base of every scene's engine: Start runs onStart, Update runs onUpdate, and the loading scene calls
/// cleanUp on the engine of the scene it leaves.
/// </summary>
public class SceneEngine : MonoBehaviour
{
	/// <summary>
	/// Scene index (Global.SCENE_*) of the engine's scene.
	/// </summary>
	protected virtual int SceneIndex
	{
		get { return Global.SCENE_MAIN_MENU; }
	}

	void Start()
	{
		onStart();
	}

	void Update()
	{
		onUpdate();
	}

	/// <summary>
	/// Reports the scene and lets the tutorial start.
	/// </summary>
	protected virtual void onStart()
	{
		Global.getInstance().CurrentScene = SceneIndex;
		TutorialMgr.getInstance().setEnabled(true);
		TutorialMgr.getInstance().checkActivation();
	}

	protected virtual void onUpdate()
	{
	}

	public virtual void cleanUp()
	{
	}

	// A maintenance reply (WWWMgr)
	public void onServerMaintenance(string time1, string time2)
	{
		onCallbackOnServerMaintenance(time1, time2);
	}

	protected virtual void onCallbackOnServerMaintenance(string time1, string time2)
	{
		Global.getInstance().alert(string.Format(Locale.getString("NETWORK_SERVER_MAINTENANCE"), time1, time2));
	}

	/// <summary>
	/// Leaves for another scene through the loading scene.
	/// </summary>
	public void gotoScene(int scene)
	{
		Global.getInstance().setLoadingContext(this, scene);
		Application.LoadLevelAdditive(Global.SCENE_LOADING);
	}
}
