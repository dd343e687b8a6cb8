using UnityEngine;
using DG.Tweening;

namespace AssemblyCSharp
{
	/// <summary>
	/// Shows its canvas only in its game state, or in every state with AnyState: the CanvasGroup
	/// fades in and takes input, else it fades out and blocks nothing. GameManager sends
	/// SwitchCanvas on every state change.
	/// </summary>
	[RequireComponent (typeof(CanvasGroup))]
	public class SmartAnimator : MonoBehaviour
	{
		public GameManager.GameState State;

		void Start ()
		{
			SwitchCanvas ();
		}

		public void SwitchCanvas ()
		{
			bool shown = State == GameManager.GameState.AnyState || State == GameManager.instance.gameState;
			CanvasGroup group = GetComponent<CanvasGroup> ();

			group.interactable = shown;
			group.blocksRaycasts = shown;
			group.DOFade (shown ? 1f : 0f, 0.5f);
		}
	}
}
