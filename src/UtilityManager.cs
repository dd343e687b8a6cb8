/*
 * Singleton of helpers that outlive scene loads: scene loading, forwarding to ImmersiveMode, a
 * connectivity check and screen capture. GetScreenshot starts a coroutine that waits until the
 * frame has been drawn, copies the screen into a new texture and passes it to whatever is
 * subscribed to OnScreenshotReady.
 */
using UnityEngine;
using System.Collections;
using System;


public class UtilityManager : MonoBehaviour {

	private static UtilityManager m_Instance = null; 

    /// <summary>
    /// Receives each captured texture; the capture is not passed on when nothing is subscribed.
    /// </summary>
    public Action<Texture2D> OnScreenshotReady;

	public static UtilityManager Instance
	{
		get
		{

            if (m_Instance == null)
            {
				m_Instance = FindObjectOfType(typeof(UtilityManager)) as UtilityManager;
				if (m_Instance==null){
	                //on charge le Prefab depuis le dossier Resource
	                var inst = Resources.Load("UtilityManager", typeof(UtilityManager)) as UtilityManager;
	                m_Instance = Instantiate(inst) as UtilityManager; //on l'utilise
				}				
            }
            return m_Instance;

		}
	}

	void Start()
	{
		DontDestroyOnLoad(this);

	}
	
	public void LoadScene(string name) 
    {
        Application.LoadLevel(name);
    }

    public void EnableImmersiveMode()
    {
        ImmersiveMode.instance.EnableImmersiveMode();
    }

    public void GetScreenshot()
    {
        StartCoroutine(SaveScreenshot());
    }

    /// <summary>
    /// Only Android queries the device through AndroidBridge; iPhone and every other platform
    /// report true.
    /// </summary>
    public bool HasConnection()
    {
        if (Application.platform == RuntimePlatform.Android)
        {

            if (AndroidBridge.instance.isNetworkAvailable())
            {
                return true;
            }

            else
            {
                return false;
            }



        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            return true;
        }

        return true;
    }

    IEnumerator SaveScreenshot()
    {
        // ReadPixels must run after rendering ends, otherwise the frame being copied may be
        // incomplete.
        yield return new WaitForEndOfFrame();

        var width = Screen.width;
        var height = Screen.height;
        // Screen-sized RGB texture with no mipmaps, created anew on each capture.
        var tex = new Texture2D(width, height, TextureFormat.RGB24, false);
        // Read screen contents 
        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        // Apply pushes the read pixels to the texture so subscribers get the captured image.
        tex.Apply();
        // This method keeps no reference to the texture once it is passed to the callback.
        if (Instance.OnScreenshotReady != null)
            Instance.OnScreenshotReady(tex);
        
    }
}
