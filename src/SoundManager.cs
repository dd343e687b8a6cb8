/*
 * Singleton that owns the menu, game, win and look-up audio sources and the mute state, and stays
 * alive across scene loads. Each time the "Home" scene is loaded it restarts the menu music and
 * finds that scene's mute buttons again, hiding each one whose setting is already on. Music muting
 * sets the mute flag on the menu and game sources, while MuteSound is only a flag that this class
 * stores.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour 
{
    public GameObject MuteMusicButtonObj, MuteSoundButtonObj;

	public AudioSource MenuAS ;
	public AudioSource GameAS ;
	public AudioSource WinAS ;
	public AudioSource LookUpAS ;

    public  bool MuteSound = false;

    private static SoundManager m_Instance = null ;

    /// <summary>
    /// Same lazy lookup as the other managers: a SoundManager in the scene, or else the
    /// "SoundManager" prefab from Resources.
    /// </summary>
    public static SoundManager instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = FindObjectOfType(typeof(SoundManager)) as SoundManager;
                if (m_Instance == null)
                {
                    //on charge le Prefab depuis le dossier Resource
                    var inst = Resources.Load("SoundManager", typeof(SoundManager)) as SoundManager;
                    m_Instance = Instantiate(inst) as SoundManager; //on l'utilise
                }
            }
            return m_Instance;
        }
    }


    void Start()
    {
        DontDestroyOnLoad(this);
        // Runs the scene handler by hand so the scene already open at start gets the same setup as
        // scenes loaded later.
        OnLevelWasLoaded(Application.loadedLevel);
    }

    


    void OnLevelWasLoaded(int levelId)
    {
        if (Application.loadedLevelName == "Home")
        {
            // Stop before Play makes the menu music start again from the beginning on every return
            // to Home.
            MenuAS.Stop();
            MenuAS.Play();
            // Looked up again on each load because Home's objects are rebuilt each time; the scene
            // must contain objects with these names, or SetActive is called on null.
            MuteMusicButtonObj = GameObject.Find("ButtonMuteMusic");
			if(instance.MenuAS.mute){
				MuteMusicButtonObj.SetActive(false);
			}
            MuteSoundButtonObj = GameObject.Find("ButtonMuteSound");
            if (instance.MuteSound)
            {
                MuteSoundButtonObj.SetActive(false);
            }
        
        }

        
   

    }
 

    public void MuteMusic()
    {

		instance.MenuAS.mute = true;
        instance.GameAS.mute = true;

    }

    public void UnMuteMusic()
    {
        instance.MenuAS.mute = false;
        instance.GameAS.mute = false;

    }

    /// <summary>
    /// Changes only the flag; no AudioSource is muted here.
    /// </summary>
    public void MuteSounds()
    {
        instance.MuteSound = true;
	}

    public void UnMuteSounds()
    {
        instance.MuteSound = false;
    }

    public void PlayLookUp()
    {
        instance.LookUpAS.Play();

    }
	public void PlayWin()
	{
        instance.WinAS.Play();
	}
}
