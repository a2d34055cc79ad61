/*
 * Polls the input system every two seconds for a named joystick and publishes the result through
 * static members. The dead zone is read from the first instance that registered.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class JoystickManager : MonoBehaviour
{
    private const float WAIT_TIME = 2f;
    private static JoystickManager instance = null;

    /// <summary>
    /// Static and false until the first poll, which only happens after the first two-second wait.
    /// </summary>
    private static bool joystickConnected = false;
    public static bool IsJoystickConnected { get { return joystickConnected; } }

    private bool keepCheckingJoystick = true;
    [SerializeField]
    private float joystickDeadZone = 0.25f;
    public static float JoyStickDeadZone
    {
        get
        {
            if (!instance)
            {
                // With no registered instance the dead zone falls back to zero.
                return 0f;
            }
            return instance.joystickDeadZone;
        }
    }

    void Awake()
    {
        if (instance)
        {
            return;
        }

        instance = this;
    }

    void OnEnable()
    {
        keepCheckingJoystick = true;
        StartCoroutine(CheckJoystickRoutine());
    }

    void OnDisable()
    {
        // Clearing the flag ends the loop after its current wait rather than stopping the
        // coroutine at once.
        keepCheckingJoystick = false;
    }

    private IEnumerator CheckJoystickRoutine()
    {
        while (keepCheckingJoystick)
        {
            yield return new WaitForSeconds(WAIT_TIME);
            CheckJoystick();
        }
    }

    private void CheckJoystick()
    {
        string[] names = Input.GetJoystickNames();
        for (int x = 0; x < names.Length; x++)
        {
            // Empty entries are skipped, and the first non-empty name counts as a connected
            // joystick.
            if (names[x] != string.Empty)
            {
                joystickConnected = true;
                return;
            }
        }

        joystickConnected = false;
    }

}
