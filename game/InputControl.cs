/*
 * Tracks whether keyboard or joystick input was used last and reports each switch by sending
 * InputAtivo on this object, with "Keyboard" or "Joystick&n", n being a zero-based joystick index.
 * Awake picks the first state from the saved Device value, and OnGUI changes state as events come
 * in.
 */
using UnityEngine;

public class InputControl : MonoBehaviour
{
    public enum eInputState
    {
        Mouse,
        Keyboard,
        Controler,
    }

    /// <summary>
    /// Stays Keyboard when Device is above 3, since no branch in Awake matches.
    /// </summary>
    eInputState m_State = eInputState.Keyboard;
    /// <summary>
    /// Index of the joystick last reported, or -1 for none; isControlerInput skips this index, so
    /// only a different pad triggers a new announcement.
    /// </summary>
    int joyIndex = -1;

    void Awake()
    {
        // Saved values 1 and 2, and any negative value, select Controler; only 3 also announces
        // the keyboard at start.
        if (PlayerPrefs.GetInt("Device") == 0)
        {
            m_State = eInputState.Keyboard;
        }
        else if (PlayerPrefs.GetInt("Device") < 3)
        {
            m_State = eInputState.Controler;
        }
        else if (PlayerPrefs.GetInt("Device") == 3)
        {
            m_State = eInputState.Keyboard;
            SendMessage("InputAtivo", "Keyboard");
        }
    }

    void OnGUI()
    {
        switch (m_State)
        {
            case eInputState.Mouse:
                if (isKeyboard())
                {
                    m_State = eInputState.Keyboard;
                    SendMessage("InputAtivo", "Keyboard");
                }
                if (isControlerInput())
                {
                    m_State = eInputState.Controler;
                    SendMessage("InputAtivo", "Joystick" + "&" + joyIndex);
                }
                break;
            // Mouse or keyboard input clears joyIndex and returns to Keyboard, so the last check
            // can switch straight back in the same event if a pad button is held or a stick is off
            // centre.
            case eInputState.Controler:
                if (isMouse())
                {
                    joyIndex = -1;
                    m_State = eInputState.Keyboard;
                    SendMessage("InputAtivo", "Keyboard");
                }
                if (isKeyboard())
                {
                    joyIndex = -1;
                    m_State = eInputState.Keyboard;
                    SendMessage("InputAtivo", "Keyboard");
                }
                if (isControlerInput())
                {
                    m_State = eInputState.Controler;
                    SendMessage("InputAtivo", "Joystick" + "&" + joyIndex);
                }
                break;
            case eInputState.Keyboard:
                if (isControlerInput())
                {
                    m_State = eInputState.Controler;
                    SendMessage("InputAtivo", "Joystick" + "&" + joyIndex);
                }
                break;
        }
    }

    public eInputState GetInputState()
    {
        return m_State;
    }

    bool isKeyboard()
    {
        if (Event.current.isKey)
        {
            return true;
        }

        return false;
    }

    bool isMouse()
    {
        if (Event.current.isMouse)
        {
            return true;
        }
        if (Input.GetAxis("Mouse X") != 0 || Input.GetAxis("Mouse Y") != 0)
        {
            return true;
        }

        return false;
    }

    bool isControlerInput()
    {
        for (int joy = 0; joy < Input.GetJoystickNames().Length; joy++)
        {
            // Buttons 0 to 19 are polled for each pad, with Unity's joystick numbers starting at 1
            // while joy starts at 0; the axis check sits inside this loop.
            for (int button = 0; button < 20; button++)
            {
                if (Input.GetKey("joystick " + (joy + 1) + " button " + button) && joy != joyIndex)
                {
                    joyIndex = joy;
                    return true;
                }

                if ((Mathf.Abs(Input.GetAxis("Joy" + (joy + 1) + " Axis 1")) != 0 || Mathf.Abs(Input.GetAxis("Joy" + (joy + 1) + " Axis 2")) != 0))
                {
                    if (joy != joyIndex)
                    {
                        joyIndex = joy;
                        return true;
                    }
                }
            }



        }

        return false;
    }
}
