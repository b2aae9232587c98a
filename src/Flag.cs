/*
 * Ends a level when a collider on the car layer enters this trigger. It tells the GameController
 * to end the game, starts fireworks scaled by how far up the pole the hit landed, and tweens the
 * flag toward the hit height. Hits are ignored while GameController has game events disabled. In
 * the level editor, the pole bounds are recomputed on each hit, since the pole may have moved, and
 * the flag snaps back to its start position whenever edit mode is entered.
 */
using UnityEngine;

public class Flag : MonoBehaviour
{
	public Transform flagT;
	public Renderer flagPoleRenderer;
	public FireworkSpawner fireworkSpawner;
	public Transform maxFlagHeightTransform;
	Vector3 flagStartingLocalPosition;
	
	float flagTop;
	float flagBottom;
	
	
	void Awake()
	{
		CalculateFlagBounds();
		flagStartingLocalPosition = flagT.localPosition;
	}
	
	void Start()
	{
		if( Utilities.IsLevelEditor ) {
			LevelEditor.singleton.LevelEditorModeChanged += HandleLevelEditorModeChanged;
		}
	}
	
	void HandleLevelEditorModeChanged (bool editModeEntered)
	{
		if( editModeEntered ) {
			flagT.localPosition = flagStartingLocalPosition;
		}
	}
	
	void OnDestroy()
	{
		if( Utilities.IsLevelEditor && LevelEditor.singleton != null ) {
			LevelEditor.singleton.LevelEditorModeChanged -= HandleLevelEditorModeChanged;
		}
	}
	
	void CalculateFlagBounds()
	{
		flagTop = flagPoleRenderer.bounds.max.y;
		flagBottom = flagPoleRenderer.bounds.min.y;
	}
	
	
	void OnTriggerEnter( Collider aCollider )
	{
		if( !GameController.singleton.gameEventsEnabled ) {
			return;
		}
		if ( aCollider.gameObject.layer == Layers.carLayer ) {
			GameController.singleton.EndGame();
			if( Utilities.IsLevelEditor ) {
				CalculateFlagBounds();
			}
			// HeightPercent is not clamped, so a hit above the pole top passes a value above 1 to
			// the spawner, and one below the base passes a negative value.
			StartCoroutine(fireworkSpawner.SpawnFireworks(HeightPercent(aCollider.transform.position.y)));
			float height;
			if( aCollider.transform.position.y > flagTop ) {
				height = flagTop;
			} else {
				height = aCollider.transform.position.y;
			}
			RaiseFlag(height);
		}
	}
	
	public void RaiseFlag( float hitHeight )
	{
		float maxFlagHeight = maxFlagHeightTransform.position.y;
		// The flag stops 2 units above the hit but never above the marker; for example, a hit at y
		// 5 with the marker at y 6 gives 6.
		float flagHeight = Mathf.Min( hitHeight + 2f, maxFlagHeight );
		Vector3 flagPosition = new Vector3( flagT.position.x, flagHeight, flagT.position.z );
		iTween.MoveTo( flagT.gameObject, iTween.Hash( "position", flagPosition, "time", 2.0f, "ignoretimescale", true ) );
	}
	
	/// <returns>
	/// 0 = closest flag base; 1 = closest flagPoleRenderer top
	/// </returns>
	/// <param name='yHeight'>
	/// Y height.
	/// </param>
	float HeightPercent( float yHeight )
	{
		// Maps the pole's bottom to 0 and its top to 1; for example, bottom 0, top 10 and a hit at
		// 4 give 0.4.
		return ( ( yHeight - flagBottom ) / ( flagTop - flagBottom ) );
	}
}
