using UnityEngine;

/// <summary>
/// A passenger: caught while it is in the truck's trigger, dead once it falls below the death height.
/// </summary>
public class Immigrant : MonoBehaviour
{
	public bool alive = true;
	public int audioIdx;
	
	Vector3 startPosition;
	
	void Awake()
	{
		startPosition = transform.position;
		ImmigrantManager.Singleton.RegisterImmigrant(this);
	}
	
	void Start()
	{
		if (Utilities.IsLevelEditor) {
			LevelEditor.singleton.LevelEditorModeChanged += HandleLevelEditorModeChanged;
		}
	}
	
	void OnDestroy()
	{
		if (Utilities.IsLevelEditor && LevelEditor.singleton != null) {
			LevelEditor.singleton.LevelEditorModeChanged -= HandleLevelEditorModeChanged;
		}
	}
	
	// back to the start, alive and not caught, for the next test play
	void HandleLevelEditorModeChanged(bool editModeEntered)
	{
		if (editModeEntered) {
			transform.position = startPosition;
			alive = true;
			ImmigrantManager.Singleton.CaughtImmigrantsList.Remove(this);
		}
	}
	
	void Update()
	{
		if (alive && GameController.singleton != null && GameController.singleton.gameEventsEnabled
			&& transform.position.y < GameController.singleton.deathHeight) {
			alive = false;
			ImmigrantManager.Singleton.PlayRandomScreamClip(this);
			ImmigrantManager.Singleton.ImmigrantDied(this);
		}
	}
	
	static bool IsTruckTrigger(Collider other)
	{
		return other != null && other.isTrigger && other.gameObject.layer == Layers.carLayer;
	}
	
	void OnTriggerEnter(Collider other)
	{
		if (IsTruckTrigger(other)) {
			ImmigrantManager.Singleton.ImmigrantCaught(this, false);
		}
	}
	
	void OnTriggerExit(Collider other)
	{
		if (IsTruckTrigger(other)) {
			ImmigrantManager.Singleton.CaughtImmigrantsList.Remove(this);
		}
	}
}
