using UnityEngine;

/// <summary>
/// Touching GameManager.instance creates the persistent manager, then this bootstrap object removes
/// itself.
/// </summary>
public class InitScene : MonoBehaviour {

	// Use this for initialization
	void Start () {			
		GameManager gm = GameManager.instance;
		Destroy (this.gameObject);
	}

}
