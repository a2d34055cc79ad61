/*
 * Shows a boss health bar and can limit the boss to one kill per game through a save flag. The
 * flag is keyed by the actor's name and starting position. If oncePerGame is set and the flag
 * already exists, Start deactivates the boss at once. Otherwise the bar appears at start, or on
 * the first entry into State.None when waitForNoneState is set. The kill clears the bar, announces
 * the defeat and sets the flag.
 */
using UnityEngine;

[RequireComponent(typeof(Actor))]
public class BossActor : MonoBehaviour {

	[SerializeField]
	private Actor actor;

	[SerializeField]
	private bool startWithBar;
	[SerializeField]
	private bool waitForNoneState;

	[SerializeField]
	private bool oncePerGame;
	[SerializeField]
	private bool debugCreate;

	private bool barIsActive;

	private Vector3 startPos;

	private string GetString() {
		return SaveGameManager.CreateProgressString("BossActor:" + actor.GetActorInfo().GetActorName(), startPos);
	}

	void Start() {
		if(!actor) {
			actor = GetComponent<Actor>();
		}
		// The start position is part of the flag key, so it must be read before GetString. The
		// same boss placed elsewhere gets a separate flag.
		startPos = actor.gameObject.transform.position;
		// debugCreate is forced off here, so oncePerGame bosses always go through the saved flag
		// check.
		debugCreate = false;
		if(!debugCreate && oncePerGame) {
			if(SaveGameManager.Instance.HasFlag(GetString())) {
				actor.gameObject.SetActive(false);
				return;
			}
		}

		if(actor) {
			actor.GetHealth().onZeroHealth.AddListener(OnKilled);
			if(waitForNoneState) {
				actor.onEnterState.AddListener(OnStateEntered);
				
			}
		}
		if(startWithBar) {
			ShowBar();
		}
      }

      private void OnStateEntered(Actor.State arg0) {
		if(arg0 == Actor.State.None) {
			ShowBar();
		}
      }

      public void ShowBar() {
		// barIsActive stops repeated None entries from setting the bar again.
		if(!barIsActive) {
			barIsActive = true;
			UIManager.Instance.SetBossBar(actor);
		}

	}

    private void OnKilled(Health arg0, float arg1, Actor arg2) {
        UIManager.Instance.SetBossBar(null);
	  UIManager.Instance.BossDefeated();
	  if(oncePerGame && !SaveGameManager.Instance.HasFlag(GetString())) {
		  SaveGameManager.Instance.SetFlag(GetString(), true);
	  }
      }
}
