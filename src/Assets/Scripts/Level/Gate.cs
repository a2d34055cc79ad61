/*
 * Door that opens and closes through an Animator whenever its Activatable fires. Animator triggers
 * start the motion, and GateBehavior state behaviours report back through OnStateEnter, which
 * stores the state and toggles the blocking collider. Because of this, state stays Closed until
 * the animator reports otherwise. Opening can be held back by a lock, a required key item, or the
 * player standing on the wrong side of the pivot. A progress flag built from the gate's position
 * and scene remembers a used key or a saved open state, and Start restores it with the quick
 * animation.
 */
using UnityEngine;

[RequireComponent(typeof(Collider2D), typeof(Activatable))]
public class Gate : MonoBehaviour
{

    /// <summary>
    /// The same trigger is set both for animated opening and for closing.
    /// </summary>
    private const string GATE_ANIMATION_TRIGGER_NAME = "Activate";

    public enum OpenDirection
    {
        Up,
        Down,
     
        Any
    }

    public enum State
    {
        Closed,
        Open,
        /// <summary>
        /// Reported while the gate animates; OnActivate ignores input in this state.
        /// </summary>
        Moving
    }

    /// <summary>
    /// Up and Down require the player to be above or below openPivot, for both opening and closing;
    /// Any skips the check.
    /// </summary>
    [SerializeField] private OpenDirection openDirection = OpenDirection.Any;


    [SerializeField] private Collider2D blockerCollider;
    [SerializeField] private Animator gateAnimator;

    // Represents the State when player is left/down of gate 
    // So pivot is kind of relative mesured from that
    [SerializeField] private GameObject openPivot;

    [SerializeField] private Activatable activatable;


    [SerializeField] private bool startOpen;

    [SerializeField] private float openCloseTime = 1.5f;
    [SerializeField] private Item keyItem;

    [SerializeField] private bool removeKeyOnUse;


    /// <summary>
    /// Only MakeNonInteractive reads this; ForceMakeNonInteractive ignores it.
    /// </summary>
    [SerializeField] private bool makeNonInteractive = true;
    [SerializeField] private MySound gateSound;

    [SerializeField] private Dialogue lockedDialogue;

    [SerializeField] private Dialogue wrongDirectionDialogue;


    [SerializeField] private bool saveOpenState;

    /// <summary>
    /// When false, a gate that opens is also made non-interactive, and OnActivate never closes it.
    /// </summary>
    [SerializeField] private bool canBeClosed;

    [SerializeField] private VoidEvent onOpen;

    /// <summary>
    /// Layer captured in Start and restored by ForceMakeInteractive; it is 0 until Start runs.
    /// </summary>
    private int normalLayer;

    private WorldTextBox createdDialogue = null;
    private State state;
    /// <summary>
    /// Changed only by Lock and Unlock; TryOpen refuses to open while it is true.
    /// </summary>
    private bool locked;


    public bool IsOpen
    {
        get { return state == State.Open; }
    }

    private void Start()
    {
        normalLayer = gameObject.layer;

        if (!openPivot)
        {
            openPivot = this.gameObject;
        }

        if (!activatable)
        {
            activatable = GetComponent<Activatable>();
        }

        activatable.onActivation.AddListener(OnActivate);

        if (gateAnimator)
        {
            // Animation speed is the inverse of the time, so 1.5 seconds gives about 0.67.
            gateAnimator.SetFloat("OpenCloseSpeed", 1f / openCloseTime);

            GateBehavior[] behaviours = gateAnimator.GetBehaviours<GateBehavior>();

            // Behaviours need this gate before they can report state changes; any state entries
            // before this point go unreported.
            for (int i = 0; i < behaviours.Length; i++)
            {
                behaviours[i].SetGate(this);
            }
        }



        // A gate that starts open no longer needs its key and plays the quick animation.
        if (startOpen)
        {
            keyItem = null;
            if (state == State.Closed)
            {
                QuickOpenClose();
                if (!canBeClosed)
                {
                    MakeNonInteractive();
                }
            }
        }

        // A set flag means the key was already used, so the key is no longer asked for.
        if (keyItem)
        {
            if (SaveGameManager.Instance.HasFlag(GetProgressString()))
            {
                keyItem = null;
                if (state == State.Closed)
                {
                    QuickOpenClose();
                    if (!canBeClosed)
                    {
                        MakeNonInteractive();
                    }
                }
            }
        }

        // This uses the same flag as the key check, here recording that the gate was left open.
        if (saveOpenState)
        {
            if (SaveGameManager.Instance.HasFlag(GetProgressString()))
            {
                if (state == State.Closed)
                {
                    QuickOpenClose();

                    if (!canBeClosed)
                    {
                        MakeNonInteractive();
                    }
                }
            }
        }


    }


    private void QuickOpenClose()
    {
        // Separate trigger, used only from Start, to restore a starting or saved open state.
        gateAnimator.SetTrigger("QuickActivate");
    }


    private void OnClosed()
    {
        if (blockerCollider)
        {
            blockerCollider.enabled = true;
        }

    }

    private void OnOpened()
    {
        if (blockerCollider)
        {
            blockerCollider.enabled = false;
        }

        if (saveOpenState)
        {
            // Only save the open state if it is still interactable (and doesnt need a key)
            if (!SaveGameManager.Instance.HasFlag(GetProgressString()) && keyItem == null)
            {
                SaveGameManager.Instance.SetFlag(GetProgressString(), true);
            }
        }

    }

    /// <summary>
    /// Called by GateBehavior on each animator state entry. Closed enables the blocker, Open
    /// disables it, and Moving only updates the stored state.
    /// </summary>
    public void OnStateEnter(State newState)
    {
        if (newState == State.Closed)
        {
            OnClosed();
        }
        else if (newState == State.Open)
        {
            OnOpened();
        }

        this.state = newState;
    }




    private void OnActivate()
    {
        // Activations while the gate is animating are dropped.
        if (state == State.Moving)
            return;


        if (state == State.Closed)
        {
            TryOpen();
        }
        else if (canBeClosed && state == State.Open)
        {
            TryClose();
        }
    }

    private void SetDialogue(Dialogue dialogue)
    {
        // The box is created once and kept after its dialogue ends. Later messages replace its
        // dialogue only while it is hidden, so a message on screen is not cut off.
        if (!createdDialogue)
        {
            createdDialogue = LevelManager.Instance.CreateDialogueBox(dialogue, gameObject);
            createdDialogue.SetDestroyOnDialogueEnd(false);
        }
        else if (!createdDialogue.gameObject.activeSelf)
        {
            createdDialogue.SetDialogue(dialogue);
        }
    }

    private bool CheckOpenDir()
    {
        if (this.openDirection == OpenDirection.Any)
        {
            return true;
        }

        Actor playerActor = LevelManager.Instance.GetPlayer().GetPlayerActor();

        // The comparisons are strict, so a player exactly level with the pivot counts as being on
        // neither side.
        if (this.openDirection == OpenDirection.Up)
        {
            // Player has to be above the pivot
            if (playerActor.GetPosition().y > openPivot.transform.position.y)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        else if (this.openDirection == OpenDirection.Down)
        {
            // Player has to be below the pivot
            if (playerActor.GetPosition().y < openPivot.transform.position.y)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        return true;
    }


    // Depending on the makeNonInteractive bool also makes  the gate non interactive
    private void MakeNonInteractive()
    {
        if (makeNonInteractive)
        {
            ForceMakeNonInteractive();
        }
    }

    public void ForceMakeNonInteractive()
    {
        // Only the layer changes; the collider and state stay as they are.
        gameObject.layer = LevelManager.Instance.NoneLayer;
    }

    public void ForceMakeInteractive()
    {
        gameObject.layer = normalLayer;
    }



    private string GetProgressString()
    {
        // Position is scaled by 20 and truncated toward zero. For example, (1.23, -0.5) in scene
        // Cave gives GateUnlocked24_-10Cave, so moving the gate changes the key.
        return "GateUnlocked" + ((int)(gameObject.transform.position.x * 20)).ToString() + "_" +
        ((int)(gameObject.transform.position.y * 20)).ToString() + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
    }

    // Force Gate to Close
    public void ForceClose()
    {
        if (state == State.Open)
        {
            // Closes without a sound or any lock change, and only when the gate is fully open.
            gateAnimator.SetTrigger(GATE_ANIMATION_TRIGGER_NAME);
        }
    }

    // Force Gate to close and Lock
    public void ForceCloseAndLock()
    {
        if (state == State.Open)
        {
            gateAnimator.SetTrigger(GATE_ANIMATION_TRIGGER_NAME);
            if (gateSound)
            {
                gateSound.Play();
            }
        }
        // Locks even if the gate was not open, so a closed or moving gate also stays locked.
        Lock();
    }

    // Force Gate to open and Unlock
    public void ForceUnlockAndOpen()
    {
        if (state == State.Closed)
        {
            gateAnimator.SetTrigger(GATE_ANIMATION_TRIGGER_NAME);
            if (gateSound)
            {
                gateSound.Play();
            }
        }
        // Unlocks in any state; the trigger is set only when the gate is fully closed.
        Unlock();
    }

    // Locks the gate so that only ForceUnlockAndOpen can actually open it
    public void Lock()
    {
        locked = true;
    }

    // Unlocks the gate
    public void Unlock()
    {
        locked = false;
    }

    // Tries to open the gate if it is closed, shows the locked dialogue if locked.
    public void TryOpen()
    {
        if (state == State.Closed)
        {
            // Checks run in the order lock, key, side, and the first one that fails shows its
            // dialogue.
            if (locked)
            {
                if (lockedDialogue)
                {
                    SetDialogue(lockedDialogue);
                }
                return;
            }

            if (keyItem)
            {
                PlayerInventory inv = LevelManager.Instance.GetPlayer().GetInventory();

                // The key is spent and the flag saved before the side check. A player on the wrong
                // side therefore still uses the key up, and later opens the gate without it.
                if (inv.HasItem(keyItem))
                {
                    if (removeKeyOnUse)
                    {
                        inv.RemoveItem(keyItem);
                    }
                    keyItem = null;
                    SaveGameManager.Instance.SetFlag(GetProgressString(), true);

                }
                else
                {
                    if (lockedDialogue)
                    {
                        SetDialogue(lockedDialogue);
                    }
                    return;
                }

            }

            // Check if the player is on a valid side
            bool directionRight = this.CheckOpenDir();

            if (directionRight)
            {
                if (gateSound)
                {
                    gateSound.Play();
                }
                // onOpen fires when opening starts, before the animator reports Open.
                onOpen.Invoke();
                gateAnimator.SetTrigger(GATE_ANIMATION_TRIGGER_NAME);
                // Gates that cannot be closed stop being interactive as soon as they start
                // opening.
                if (!canBeClosed)
                {
                    MakeNonInteractive();
                }
            }
            else
            if (wrongDirectionDialogue)
            {
                SetDialogue(wrongDirectionDialogue);
            }


        }
    }

    // Tries to close the gate if it is open
    public void TryClose()
    {
        // Closing repeats the side check but needs no key and ignores the lock.
        if (state == State.Open)
        {
            // Check if player is on valid side
            bool directionRight = this.CheckOpenDir();
            if (directionRight)
            {
                if (gateSound)
                {
                    gateSound.Play();
                }
                gateAnimator.SetTrigger(GATE_ANIMATION_TRIGGER_NAME);
            }
            else
            if (wrongDirectionDialogue)
            {
                SetDialogue(wrongDirectionDialogue);
            }
        }
    }



}
