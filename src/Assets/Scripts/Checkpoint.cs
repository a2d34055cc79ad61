/*
 * Marks a respawn point. In Awake each instance registers with LevelManager and lights up only if
 * the loaded save names its id and the active scene matches; otherwise it is hidden. Activate
 * lights it, writes its id into the save and saves the slot, then refills the player's mana and
 * health. The static lastCheckpoint tracks the lit checkpoint, so lighting one switches off the
 * previous one.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Indicates a checkpoint for saving/respawning
/// </summary>
public class Checkpoint : MonoBehaviour {
	private const string ACTIVATE_ANIMATION_NAME = "Active";
	
	[SerializeField] private MySound activateSound;
	[SerializeField] private Animator checkpointAnimator;
	[SerializeField] private GameObject playerSpawnPos;
	[SerializeField] private int checkPointId = -1;
	
	/// <summary>
	/// Static, so it is shared by every Checkpoint instance.
	/// </summary>
	private static Checkpoint lastCheckpoint;

	/// <summary>
	/// Only Activate checks this flag; VisualActivate and Awake ignore it.
	/// </summary>
	private bool canBeActivated = true;


	public void SetActivatable(bool val) {
		this.canBeActivated = val;
	}

	public bool CanBeActivated() {
		return this.canBeActivated;
	}

	void Awake() {
		LevelManager.Instance.RegisterCheckpoint(this);

		SaveGame curSaveGame = SaveGameManager.Instance.GetCurrentLoadedSaveGame();
		// if save game is present, check wether the current visited checkpoint is this instance
		// in the same scene. If both match up -> activate checkpoint
		if (curSaveGame.checkpointId == this.checkPointId && curSaveGame.sceneName == SceneManager.GetActiveScene().name) {
			VisualActivate();
		} else {
			//make sure checkpoint is inactivated
			Deactivate(this);
		}
	}

	public void Activate() {
		if (!this.canBeActivated) {
			return;
		}

		VisualActivate();

		Save();


		if (this.activateSound) {
			this.activateSound.Play();
		}

		LevelManager.Instance.SetFadeColor(Color.white);
		LevelManager.Instance.GetPlayer().GetPlayerActor().BlockMovement();
		LevelManager.Instance.GetPlayer().GetPlayerActor().RefillManaAndHealth();
		SaveGameManager.Instance.SetSlotAndScene(SaveGameManager.Instance.GetCurrentLoadedSaveGame());
		LevelManager.Instance.SetFadeColor(Color.black);
	}

	public void VisualActivate() {
		if (!this.gameObject.activeSelf) {
			this.gameObject.SetActive(true);
		}
		//deactivate last activated checkpoint when needed
		if (lastCheckpoint != this) {
			// This step is skipped when this checkpoint is already current, because Deactivate
			// would otherwise disable this very object.
			Deactivate(lastCheckpoint);
			this.checkpointAnimator.SetBool(ACTIVATE_ANIMATION_NAME, true);
		}

		lastCheckpoint = this;
	}

	private void Save() {
		SaveGame curSaveGame = SaveGameManager.Instance.GetCurrentLoadedSaveGame();
		if (curSaveGame != null) {
			curSaveGame.checkpointId = this.checkPointId;
		}

		SaveGameManager.Instance.SaveCurrentSlot(true);
	}

	private void Deactivate(Checkpoint checkpoint) {
		// Unity's bool conversion skips both null and destroyed checkpoints here, such as a
		// lastCheckpoint left over from an unloaded scene.
		if (checkpoint) {
			checkpoint.checkpointAnimator.SetBool(ACTIVATE_ANIMATION_NAME, false);
			checkpoint.gameObject.SetActive(false);
		}
	}

	public int GetCheckpointId() {
		return this.checkPointId;
	}  
  
	public Vector3 GetPlayerSpawnPos() {
		return this.playerSpawnPos.transform.position;
	}

}
