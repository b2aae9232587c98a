/*
 * Tracks the immigrant characters under this object: it gives each non-baby child a cell of a
 * character texture sheet, records catches and deaths, and raises events for both. Awake reads the
 * DLC preference and draws the sheet choices, and Start applies them to the child meshes, hooks
 * the game-end and Snuggle-switch events and builds the scream sequences. When no registered
 * immigrant is left alive, ImmigrantDied starts Fatality, which slows time and then shows the
 * death menu. A Snuggle switch rebuilds the UVs, so SetupUVParams must always run before UVChars.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Immigrant manager.
/// </summary>
public class ImmigrantManager : MonoBehaviour
{
	/// <summary>
	/// Cell counts of the character sheets. Only nine choices are ever drawn, so UVChars can
	/// texture at most nine non-baby children.
	/// </summary>
	const int numPandaCharacters = 9;
	const int numSnuggleCharacters = 9;
    const int numImmigrantCharacters = 25;
	
	public bool mainMenuImmigrants = false;
	
    /// <summary>
    /// Set only in Awake, so a later Snuggle switch still uses the preference as it was read at
    /// startup.
    /// </summary>
    bool usePandas = false;

    public delegate void ImmigrantCaughtHandler(Immigrant immigrant, bool immigrantAlreadyCaught);
    public event ImmigrantCaughtHandler ImmigrantCaughtEvent;

    public delegate void ImmigrantDiedHandler(Immigrant immigrant);
    public event ImmigrantDiedHandler ImmigrantDiedEvent;
    public event ImmigrantDiedHandler CaughtImmigrantDiedEvent;

    /// <summary>
    /// 14 is only the starting capacity; the lists grow past it.
    /// </summary>
    List<Immigrant> immigrants = new List<Immigrant>(14); // Total Immigrant objects
    List<Immigrant> caughtImmigrants = new List<Immigrant>(14); // caught Immigrant objects

    /// <summary>
    /// Counts deaths that come less than 0.2 s after the previous one. Deaths at 1.0, 1.1 and 1.25
    /// s give 0, 1 and 2, so the massacre check of at least 8 needs nine deaths in a rapid run.
    /// </summary>
    int rapidDeathComboChain = 0;
    float lastImmigrantDeathTime = 0.0f;
    public float lastCollisionAudioTime = 0.0f;
    
    /// <summary>
    /// All immigrants.
    /// </summary>
    public Immigrant[] AllImmigrants
    {
        // ToArray gives a snapshot copy, so changing the returned array does not change the
        // manager's list.
        get { return this.immigrants.ToArray(); }
    }

    /// <summary>
    /// All caught immigrants.
    /// </summary>
    public Immigrant[] CaughtImmigrants
    {
        get { return this.caughtImmigrants.ToArray(); }
    }
    /// <summary>
    /// Unlike CaughtImmigrants, this returns the live list, so any changes made by callers affect
    /// the manager.
    /// </summary>
    public List<Immigrant> CaughtImmigrantsList
    {
        get { return caughtImmigrants; }
    }

    /// <summary>
    /// Number of cells the sheet is split into. It is passed to SetUVRange together with each
    /// choice.
    /// </summary>
    int numberOfImmigrantsInSheet;
	
	Sequence immigrantSheetSequence;
	int[] immigrantSheetChoices;
    
	public Material pandaMat;
    // Access this object from other classes with the Singleton property instead of ImmigrantManager.FindObjectOfType
    static ImmigrantManager singleton;

    /// <summary>
    /// The preference is read before SetupUVParams because the sheet size depends on usePandas.
    /// </summary>
    void Awake(){
        singleton = this;
		
        if(PlayerPrefs.GetInt("enabledDlcCharacters1") == 1){
            usePandas = true;
        }
        SetupUVParams();
    }
	
    /// <summary>
    /// The choices drawn in Awake are applied here. Both event subscriptions are removed in
    /// OnDestroy.
    /// </summary>
    void Start(){    
		UVChars();
		
        if (Utilities.IsGameLevel)
            GameController.singleton.GameEndEvent += this.EndGameHandler;

        PersistentGameController.Singleton.SnuggleEvent += SnuggleSwitchHandler;
		
		// Clip arrays are copied only from the sound components that are assigned; otherwise they
		// stay null and no scream sequence is built for them.
		if(immigrantSounds != null)
		{
			screamClips = immigrantSounds.screamClips;
			babyScreamClips = immigrantSounds.babyScreamClips;
		}
		
		if(animalSounds != null)
		{
            screamClipsSnuggle = animalSounds.screamClipsSnuggle;
            babyScreamClipsSnuggle = animalSounds.babyScreamClipsSnuggle;
        }
		

        if(screamClips != null)
            this.screamSequence = new ElementSequence<AudioClip>(screamClips);
        if(babyScreamClips != null)
            this.babyScreamSequence = new ElementSequence<AudioClip>(babyScreamClips);

        DetermineIfUsePandas();
    }

    /// <summary>
    /// Reads the preference again instead of using usePandas. It puts pandaMat on the first child
    /// of every registered immigrant.
    /// </summary>
    void DetermineIfUsePandas() {
        if (PlayerPrefs.GetInt("enabledDlcCharacters1") == 1) {
            foreach (Immigrant c in AllImmigrants) {
                Transform trans = c.transform.GetChild(0);
                trans.renderer.material = pandaMat;
            }
        }
    }
	
	/// <summary>
	/// With Snuggle on, the sheet has 9 cells either way. Otherwise it has 25, or 9 for pandas
	/// outside the main menu. Nine choices are drawn only while the sequence is null, so repeated
	/// calls keep the earlier draws.
	/// </summary>
	void SetupUVParams()
	{
		if(Options.SnuggleEnabled)
		{
			numberOfImmigrantsInSheet = usePandas ? numPandaCharacters : numSnuggleCharacters;
			// Choices are drawn while there is no sequence; a Snuggle switch clears it, so they are
			// drawn again for the new sheet size.
			if(immigrantSheetSequence == null)
			{
				immigrantSheetSequence = new Sequence(numberOfImmigrantsInSheet);
				immigrantSheetChoices = new int[numSnuggleCharacters];
				for(int i = 0; i < numSnuggleCharacters; i++)
				{
					immigrantSheetChoices[i] = immigrantSheetSequence.GetNext();
				}
			}
		}
		else
		{
			// Main-menu immigrants ignore the panda setting and always use the 25-cell sheet.
			if (mainMenuImmigrants)
			{
				numberOfImmigrantsInSheet = numImmigrantCharacters;
			}
			else
			{
				// there are 25 immigrant characters...
				numberOfImmigrantsInSheet = usePandas ? numPandaCharacters : numImmigrantCharacters;
			}

			if(immigrantSheetSequence == null)
			{
				immigrantSheetSequence = new Sequence(numberOfImmigrantsInSheet);
				immigrantSheetChoices = new int[numSnuggleCharacters];
				for(int i = 0; i < numSnuggleCharacters; i++)
				{
					immigrantSheetChoices[i] = immigrantSheetSequence.GetNext();
				}
			}
		}
    }
	
	/// <summary>
	/// Walks the direct children in hierarchy order. The k-th non-baby child gets choice k and
	/// audioIdx k, and babies are skipped. For example, children Immigrant, Baby, Immigrant get
	/// choices[0], nothing and choices[1], with audioIdx 0 and 1.
	/// </summary>
	void UVChars()
	{
		int nonBabyCount = 0;
		foreach(Transform child in transform)
		{
			if(child.GetComponent<Baby>() == null)
			{
				int val = immigrantSheetChoices[nonBabyCount];
				WorldUVMesh.SetUVRange(child.GetComponentInChildren<MeshFilter>().mesh, val, numberOfImmigrantsInSheet);
                Immigrant immigrant = child.GetComponent<Immigrant>();
                if (immigrant) {
                    immigrant.audioIdx = nonBabyCount;
                }
				nonBabyCount++;
			}
		}
	}

    /// <summary>
    /// Runs on every child, babies included, before the new slicing is applied.
    /// </summary>
    void ResetCharUVs() {
        foreach(Transform child in transform) {
            WorldUVMesh.SetUVRange(child.GetComponentInChildren<MeshFilter>().mesh, 0, 1);
        }
    }

    /// <summary>
    /// The sequence is cleared so that SetupUVParams draws new choices for the new sheet size
    /// before UVChars applies them.
    /// </summary>
    void SnuggleSwitchHandler() {
        ResetCharUVs();
        immigrantSheetSequence = null;
        SetupUVParams();
        UVChars();
        DetermineIfUsePandas();
    }

    /// <summary>
    /// Registers an immigrant object with the manager
    /// </summary>
    public void RegisterImmigrant(Immigrant immigrant) {
        // Registering the same immigrant twice adds it only once.
        if (!this.immigrants.Contains(immigrant))
            this.immigrants.Add(immigrant);
    }

    /// <summary>
    /// Must be called when an immigrant dies
    /// </summary>
    public void ImmigrantDied(Immigrant immigrant) {

        // Calculate the time since the last death to check for multi-kill achievement
        float deltaTime = Time.time - lastImmigrantDeathTime;
        // The gap is measured before lastImmigrantDeathTime is updated at the end of the method.
        if (deltaTime < 0.2f)
            rapidDeathComboChain++;
        else
            rapidDeathComboChain = 0;

        // A caught immigrant leaves the caught list before the two death events are raised.
        if (caughtImmigrants.Contains(immigrant)) {
            caughtImmigrants.Remove(immigrant);
            if (CaughtImmigrantDiedEvent != null)
                CaughtImmigrantDiedEvent(immigrant);
        }
        
        if (ImmigrantDiedEvent != null)
            ImmigrantDiedEvent(immigrant);

        // This is also true when no immigrants are registered.
        if (CheckAllImmigrantsDied()) // check for game end state
        {
            if (rapidDeathComboChain >= 8)
				Achievement.singleton.EarnAchievement(AchievementTypes.massacreAchievement, 1);
            StartCoroutine(Fatality(immigrant));
        }


        lastImmigrantDeathTime = Time.time;
    }

    /// <summary>
    /// Turns off input and points the camera at the immigrant that died. Each frame it moves the x
    /// offset 10% of the way to 30, so 0 becomes 3 and then 5.7. It also lowers timeScale by the
    /// scaled deltaTime, which slows the decline, until timeScale falls below 0.1.
    /// </summary>
    IEnumerator Fatality(Immigrant immigrant) {
        GameGUIController.singleton.GenericInputEnabled = false;
        GameController.singleton.ToggleGameEventsAndPausing(false);
		
		TruckCamera truckCam = Camera.main.GetComponent<TruckCamera>();
		Transform initialTarget = truckCam.target;
		Vector3 initialOffset = truckCam.offset;
        truckCam.target = immigrant.transform;
        SlowAllAudio.singleton.StartCoroutine(SlowAllAudio.singleton.SlowAudio(.4f));
        while (true) {
			Vector3 v3 = truckCam.offset;
			v3.x = Mathf.Lerp(v3.x, 30f, .1f);
			v3.z = 0;
			truckCam.offset = v3;
    		
    		TimeScaler.ChangeTimeScale(Time.timeScale - Time.deltaTime);
    		if (Time.timeScale < .1f)
    			break;
			
            yield return null;
        }
		
		// The camera target and offset are restored only in the level editor.
		if(Utilities.IsLevelEditor)
		{
			truckCam.target = initialTarget;
			truckCam.offset = initialOffset;
		}
		
    	GameController.singleton.ShowDeathMenu();
        GUIController.sharedInstance.GenericInputEnabled = true;
    }

    private bool CheckAllImmigrantsDied() {
        foreach (Immigrant immigrant in this.immigrants) {
            if (immigrant.alive)
                return false;
        }
        return true;
    }

    /// <summary>
    /// Must be called when an immigrant is caught
    /// </summary>
    public void ImmigrantCaught(Immigrant immigrant, bool forceCaught) {
        // A dead immigrant is ignored unless forceCaught is set.
        if (!forceCaught && !immigrant.alive)
            return;
        // The event still fires for repeats, with alreadyCaught true. The baby reward is given
        // only on the first catch.
        bool alreadyCaught = caughtImmigrants.Contains(immigrant);
        
        if (!alreadyCaught) {
            caughtImmigrants.Add(immigrant);

            // This matches only the exact Baby type.
            if (immigrant.GetType() == typeof(Baby)) {
                Achievement.singleton.EarnAchievement(AchievementTypes.fuzzyCatchAchievement, 1, AchievementSaveStyles.Additive);
                Score.singleton.ShowBabyText();
            }
        }

        if(ImmigrantCaughtEvent != null)
            ImmigrantCaughtEvent(immigrant, alreadyCaught);
    }

    /// <summary>
    /// The immigrant is not removed from caughtImmigrants.
    /// </summary>
    public void RemoveImmigrant(Immigrant immigrant) {
        if (immigrants.Contains(immigrant))
            immigrants.Remove(immigrant);
    }
	
	ElementSequence<AudioClip> screamSequence;
	ElementSequence<AudioClip> babyScreamSequence;

    public ImmigrantSounds immigrantSounds;
    public AnimalSounds animalSounds;
    
    AudioClip[] screamClips;
    AudioClip[] babyScreamClips;
	
    AudioClip[] screamClipsSnuggle;
    AudioClip[] babyScreamClipsSnuggle;
    
	// no switching for babies..
    public void PlayRandomScreamClip(Immigrant immigrant) {
        AudioClip clip;
        bool hackForSounds = false;
        if(Options.SnuggleEnabled)
        {
            if(immigrant.GetType() == typeof(Baby))
                clip = babyScreamClipsSnuggle[0];
            else
                clip = screamClipsSnuggle[immigrant.audioIdx];

            if (immigrant.audioIdx == 0 || immigrant.audioIdx == 1 || immigrant.audioIdx == 3)
            {
                hackForSounds = true;
            }
            else
            {
                hackForSounds = false;
            }
        }
        else
        {
            if(immigrant.GetType() == typeof(Baby))
                clip = babyScreamSequence.GetNext();
            else
                clip = screamSequence.GetNext();
        }

        if (hackForSounds)
        {
            float pitch = UnityEngine.Random.Range(0.9f, 1.5f);
            AudioManager.Singleton.Play(clip, 1f, pitch);
        }
        else
        {
            AudioManager.Singleton.Play(clip);
        }
    }
	
	void EndGameHandler()
    {
        // The count is read when the game ends, after any caught immigrants that died have been
        // removed.
        if(CaughtImmigrantCount >= 12)
            Achievement.singleton.EarnAchievement(AchievementTypes.fuzzyRun, CaughtImmigrantCount);
    }
	
	/// <summary>
    /// Number of caught immigrants.
    /// </summary>
    public int CaughtImmigrantCount
    {
        get { return this.caughtImmigrants.Count; }
    }

    /// <summary>
    /// Gets the Singleton
    /// </summary>
    public static ImmigrantManager Singleton {
        get {
            // Looks the manager up in the scene if the singleton is requested before Awake has set
            // it.
            if(singleton == null)
                singleton = GameObject.FindObjectOfType(typeof(ImmigrantManager)) as ImmigrantManager;
            return singleton;
        }
    }
    
	/// <summary>
	/// The null checks let teardown go ahead when the controllers are destroyed first.
	/// </summary>
	void OnDestroy()
    {
        if(Utilities.IsGameLevel && GameController.singleton != null ) {
            GameController.singleton.GameEndEvent -= this.EndGameHandler;
        }
        if (PersistentGameController.singleton != null) {
            PersistentGameController.singleton.SnuggleEvent -= SnuggleSwitchHandler;
        }
    }
}
