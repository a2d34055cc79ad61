/*
 * Opens a world dialogue box when its Activatable fires. The box is created once through
 * LevelManager and kept after the dialogue ends. Later activations reset its dialogue only while
 * the box is inactive, so activating during a shown dialogue does nothing.
 */
using UnityEngine;

[RequireComponent(typeof(Activatable))]
[ExecuteInEditMode]
public class ActivateDialogue : MonoBehaviour {

	[SerializeField]
	private GameObject dialogueDisplayPoint;
	[SerializeField]
	private Dialogue dialogue;

	[SerializeField]
	private Activatable activatable;

	private WorldTextBox dialogueBox;

	// Use this for initialization
	void Start () {
		if(!activatable) {
			activatable = GetComponent<Activatable>();
		}

		activatable.onActivation.AddListener(OnActivate);

	}

	private void OnActivate() {
		if(!dialogueBox) {
		dialogueBox = LevelManager.Instance.CreateDialogueBox(this.dialogue, this.dialogueDisplayPoint);
		dialogueBox.SetDestroyOnDialogueEnd(false);
		}
		else if(!dialogueBox.gameObject.activeSelf) {
			dialogueBox.SetDialogue(this.dialogue);

		}
    }
}
