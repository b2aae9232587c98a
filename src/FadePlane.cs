/*
 * Keeps one full-screen black GUITexture alive across scene loads and eases its opacity each frame
 * toward TargetAlpha, with Alpha for an immediate change. Both setters halve their input, so a
 * value of 1 yields half-opaque black. Each scene load resizes it and clears it to transparent.
 */
using UnityEngine;

[RequireComponent (typeof(GUITexture))]
public class FadePlane : MonoBehaviour {
	
	public const float defaultAlphaLerpTime = .2f;
	
	private GUITexture gui;
	
	// the variables for calculating Alpha (getter/setter impl).
	private float alpha;
	private float targetAlpha;
	
	public float Alpha {
		get { return alpha; }
		set {
			this.alpha = value*.5f;
			gui.color = new Color(0,0,0,alpha);
		}
	}
	
	public float TargetAlpha {
		get { return targetAlpha; }
		set { this.targetAlpha = value*.5f; }
	}
	
	private float alphaLerpTime;
	
	public float AlphaLerpTime {
		get { return alphaLerpTime; }
		set { this.alphaLerpTime = value; }
	}
	
	private static FadePlane singleton;
	
	public static FadePlane Singleton {
		get {
			if (singleton == null) {
				singleton = FindObjectOfType(typeof(FadePlane)) as FadePlane;
			}
			return singleton;
		}
	}
	
	void Awake () {
	
		// A second instance from a later scene destroys itself so the first keeps its state.
		if (singleton == null) {
			singleton = this;
			DontDestroyOnLoad(gameObject);
		} else if (singleton != this) {
			Destroy(gameObject);
			return;
		}

		gui = guiTexture;
		Resize();
		
		Alpha = 0;
		TargetAlpha = 0;
		alphaLerpTime = defaultAlphaLerpTime;
	}
	
	void OnLevelWasLoaded (int levelNum) {
		
		if (gui == null) {
			gui = guiTexture;
		}
		
		Resize ();
		
		Alpha = 0;
		TargetAlpha = 0;
		alphaLerpTime = defaultAlphaLerpTime;
	}
	
	void Resize () {
		Rect guiRect = new Rect();
		// Covers the screen plus 2 pixels on each side; on 1024x768 the inset is (-514, -386,
		// 1028, 772).
		guiRect.width = Screen.width + 4;
    	guiRect.height = Screen.height + 4;
		guiRect.x = -Screen.width / 2 - 2;
    	guiRect.y = -Screen.height / 2 - 2;
		
		gui.pixelInset = guiRect;
	}
	
	void Update () {
		// Closes a fixed fraction of the gap each frame, so speed depends on frame rate.
		alpha = Mathf.Lerp(alpha, targetAlpha, alphaLerpTime);
		gui.color = new Color(0,0,0,alpha);
	}

	void OnDestroy () {
		if (singleton == this) {
			singleton = null;
		}
	}
}
