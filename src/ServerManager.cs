/*
 * Fetches remote promotion and ad settings once at startup and again on every scene load, and
 * stores them in static fields. It also wires every button tagged PromoBt to open the promoted
 * store link and show the promo image. GetDistantConfig splits the reply on ###, and then either
 * fills the statics and starts loadDistantPromoPic or falls back to inspector defaults and a
 * bundled picture. Both paths end in UpdateBtPromo. A single instance is found or created on
 * demand through Instance and survives scene changes.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using System.Globalization;


public class ServerManager : MonoBehaviour {

    public static string twitterUrl = "https://twitter.com/examplestudio";
    public static string facebookUrl = "https://www.facebook.com/ExampleStudio";
    /// <summary>
    /// Filled from the remote config or, on failure, from defaultMarketUrl; promo buttons read it
    /// at click time.
    /// </summary>
    public static string AutoPromoMarketUrl;
    public static string AutoPromoPicture;
    public static string CurrentAdNetwork;
    public static int Frequence = 3 ;
    public static string ModeAgressif;
    public static float Delayvar;
    public static bool HomeAd;

    public string defaultAdNetwork;
    public string defaultMarketUrl;

    /// <summary>
    /// Set true on a well-formed reply, and false on an error or a reply that is too short.
    /// </summary>
    public static bool hasNetwork = true;
    /// <summary>
    /// GameID is appended to this query, so each game fetches its own settings.
    /// </summary>
    private string ServerPath = "http://promo.example/adz/_call.php?game=";

    [HideInInspector]
    public Texture2D TextureToShow;
    [HideInInspector]
    public Texture defaultTexture;
    [HideInInspector]
    public GameObject BtPromo;

    //declaration array des boutons du jeu
    public GameObject[] BtPromos;

    public int GameID;


    public static WWW loadedtexture;
	private static ServerManager m_Instance = null;

	/// <summary>
	/// Returns the first ServerManager already in the scene, or instantiates the ServerManager
	/// prefab from Resources when none exists, and caches the result.
	/// </summary>
	public static ServerManager Instance
	{
		get
		{
            if (m_Instance == null)
            {
				m_Instance = FindObjectOfType(typeof(ServerManager)) as ServerManager;
				if (m_Instance==null){
	                //on charge le Prefab depuis le dossier Resource
	                var inst = Resources.Load("ServerManager", typeof(ServerManager)) as ServerManager;
	                m_Instance = Instantiate(inst) as ServerManager; //on l'utilise
				}				
            }
            return m_Instance;
		}
	}

	// Use this for initialization
	void Start () {
        // Kept across scene loads, so OnLevelWasLoaded can refresh the buttons in each new scene.
        DontDestroyOnLoad(gameObject);

        Debug.Log("ServerManager Start");
        UpdateInfo();
        
        
	}

    public void UpdateInfo() {
        // Started by name, so the coroutine method must keep the name GetDistantConfig.
        StartCoroutine("GetDistantConfig");
    }

    public void UpdateBtPromo()
    {

        //Recup tous les boutons promo de la scéne dans un tableau
        BtPromos = GameObject.FindGameObjectsWithTag("PromoBt");

        //on s'assure bien de renvoyer les parametres sur tous les boutons du tableau
        for (int i = 0; i < BtPromos.Length; i++)
        {

            //prepare var for button and image to change for promo 
            Button btn_PromoButton = null;
            Image btn_PromoImage = null;
            if (BtPromos[i] != null)
            {
                btn_PromoButton = BtPromos[i].GetComponent<Button>();
                btn_PromoImage = BtPromos[i].GetComponent<Image>();
            }



            //new destructor au cas ou pour revoir les param du bouton
            if (btn_PromoButton != null)
            {

                // Clearing first keeps repeated updates from stacking several URL openers on one
                // click.
                btn_PromoButton.onClick.RemoveAllListeners();
                // The lambda reads the static AutoPromoMarketUrl when clicked, so later config
                // changes apply without rewiring.
                btn_PromoButton.onClick.AddListener(() => { Application.OpenURL(AutoPromoMarketUrl); });

            }

            // Without a texture the button keeps its existing sprite.
            if (btn_PromoImage != null && TextureToShow != null)
            {
                btn_PromoImage.sprite = Sprite.Create(TextureToShow, new Rect(0f, 0f, TextureToShow.width, TextureToShow.height), new Vector2(0.5f, 0.5f));
            }


        }
    }

	IEnumerator GetDistantConfig () {
		WWW www = new WWW(ServerPath+GameID);
	    yield return www ;        
        // The reply must carry at least eight ###-separated fields; index 0 is not read, and
        // fields 1 to 7 map to the settings below.
        if (www.error == null && www.text.Split(new string[] {"###"}, StringSplitOptions.None).Length >= 8) {
			hasNetwork = true;
            Debug.Log("J'ai récupérer les data serveur");
            string[] arr = www.text.Split(new string[] {"###"},StringSplitOptions.None);
           
			string debuglog = string.Empty;
			
			for (int i=0;i<arr.Length;i++){
				debuglog += i+" : "+arr[i]+" ,";
			}
			
			 debuglog = "{"+debuglog+"}";
			 Debug.Log(debuglog) ;
			
			AutoPromoMarketUrl = arr[1];
			AutoPromoPicture = arr[2];
			CurrentAdNetwork = arr[3];
			ModeAgressif = arr[4];
            // Invariant culture makes a value like 0.75 parse the same on any device locale.
            Delayvar = float.Parse(arr[5], CultureInfo.InvariantCulture);
            Frequence = int.Parse(arr[6]);

            // Only the exact text 0 disables HomeAd; any other value, including an empty field,
            // enables it.
            if (arr[7] == "0")
            {
                HomeAd = false;
            }
            else
            {
                HomeAd = true;
            }

			Debug.Log("Je suis en mode agressif ?"+ModeAgressif);

            //load external picture
            StartCoroutine("loadDistantPromoPic");  
            
            
        } else {
           
            Debug.Log("Pas de réseau");
            Debug.Log("WWW Error: "+ www.error);
            hasNetwork = false;
			AutoPromoMarketUrl = Instance.defaultMarketUrl;
			CurrentAdNetwork = Instance.defaultAdNetwork;
			ModeAgressif = "0";
            Delayvar = .75f;
            Frequence = 3;
            
            // The fallback skips the download and updates the buttons right away with the bundled
            // picture.
            TextureToShow = Resources.Load("DefaultPromoPicture") as Texture2D;


            UpdateBtPromo();
        }
	}

    IEnumerator loadDistantPromoPic()
    {
        // The scheme is added here, so the configured picture address is expected without one.
        loadedtexture = new WWW("http://" + AutoPromoPicture);
        
        Debug.Log("Loading assigné");
        yield return loadedtexture;
        if (loadedtexture.error == null)
        {
            TextureToShow = loadedtexture.texture;
            Debug.Log("texture Chargée");
        }
        else
        {

            // Uses the same bundled picture as the offline path, so the buttons get a texture
            // whenever that resource exists.
            TextureToShow = Resources.Load("DefaultPromoPicture") as Texture2D;
            Debug.Log("Erreur Chargement TEXTURE");

        }

        UpdateBtPromo();


    }

    /// <summary>
    /// Each scene load fetches the config again and rewires the promo buttons found in that scene.
    /// </summary>
    public void OnLevelWasLoaded()
     {
         Debug.Log("updating BtPromo");
         UpdateInfo();
     }

   
}
