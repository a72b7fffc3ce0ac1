/*
 * Declares the character component and the state its partial files share. Static fields belong to
 * the class and outlast scene reloads: target, dead, inputDevice, POSinit, the s_ counters and the
 * button bindings. Instance fields start over with each loaded scene. InputAtivo applies a control
 * choice: it stores Device in PlayerPrefs, sets the bindings and reloads inputDevice 0.1 s later.
 * The other methods declared here have empty bodies.
 */
using UnityEngine;

[System.Serializable]
public partial class PERSONAGEM : MonoBehaviour
{
    /// <summary>
    /// The soul's position, mostly in screen pixels from the bottom-left. SHUTDOWN, the
    /// transition-3 glide and the phone glide without detectPixel write world x and y into it.
    /// </summary>
    private Vector2 POStD;
    private Vector2 POStDold;
    private Vector2 POStDolder;
    /// <summary>
    /// Candidate position in detectPixel mode, kept only after CheckPixels.
    /// </summary>
    private Vector2 POStDtest;
    public static Vector2 POSinit;
    public static int inputDevice;
    public bool tutorialScene;
    private bool soul3D = true;
    private bool salvarDados;
    [HideInInspector]
    public int tutoState;
    private int newTutoState;
    private int delayTuto = 1;
    private Vector2 POStuto;
    private Vector2 POStutoF;
    public static Transform tutoTarget;
    public static bool puloTuto;
    [HideInInspector]
    public float transparenciaGUI;
    public static bool dead;
    public Texture2D tex;
    public Texture2D mapaPixel;
    private Texture2D mapaPixelCol;
    [HideInInspector]
    public Texture2D texMapa;
    /// <summary>
    /// The box the soul possesses, null while the soul is free.
    /// </summary>
    public static Transform target;
    [HideInInspector]
    public string targetName = string.Empty;
    /// <summary>
    /// Start sets this to 0; Update handles 0, 1 and 3 to 9.
    /// </summary>
    public int transition = -1;
    private float timerTransition;
    public static float timerPulo;
    private float tempo;
    private float timerRepulsao;
    public bool isLastStage;
    [System.NonSerialized]
    public bool onTarget;
    public bool detectPixel;
    public static bool pulou;
    private bool restartFade;
    [HideInInspector]
    public bool moverTela;
    private float speed = 5f;
    public float speedCursor = 7f;
    /// <summary>
    /// Mass given back to a box when the soul leaves it.
    /// </summary>
    private float tmpMass = 26;
    [HideInInspector]
    public Color tmpColor;
    public Transform partIn;
    public Transform partOut;
    public Transform soul;
    private Transform liveSoul;
    private Vector3 lastCamPos;
    public Texture2D[] tutoTexture = new Texture2D[12];
    private Texture2D[] mobileControls = new Texture2D[3];
    private Vector2 currMousePos;
    private Vector2 lastMousePos;
    private Vector2 newInitialPos;
    private Vector2 newFinalPos;
    private float newMoveTimer;
    private Rect camRect;
    private bool skipping;
    private float moveSpeed = 20;
    private Vector3 startPosition;
    private Vector3 endPosition;
    private float startTime;
    private float movePercentage = -1;
    private float moveDuration;
    private bool mouseTarget;
    private Transform mouseLastTarget;
    private Vector3 vortexEndPosition;
    private Vector3 vortexStartPosition;
    private ParticleSystem vortexParticleSystem;
    private Material vortexMaterial;
    private float vortexRotation;
    private float vortexEmissionRate = 5;
    private int vortexSpinDirection = 1;
    private float initialVortexTime;
    private Vector2 cursorDiff;
    private GUITexture whiteBG;
    private Transform backgroundTransform;
    private Vector3 backgroundOrigin;
    private CanvasGroup phraseEnter;
    private CanvasGroup phraseExit;
    private UnityEngine.UI.Image instructions;

    /// <summary>
    /// Session counters, summed across scenes until SendData posts them and zeroes them.
    /// </summary>
    public static float s_time;
    public static bool s_skip;
    public static bool s_win;
    public static bool s_quit;
    public static int s_deaths;
    public static int s_jumps;
    public static int s_goinside;
    public static int s_gooutside;
    public static int s_changecontrols;

    /// <summary>
    /// Unity key names for jumping and for the possess toggle, chosen by Start or InputAtivo.
    /// </summary>
    public static string bBaixo = string.Empty;
    public static string bEsquerda = string.Empty;

    public virtual void DADOS(string voup)
    {
    }

    public virtual void RecebeDados(string file)
    {
    }

    public virtual void RePosicionar(string[] listaDados)
    {
    }

    public virtual void ArrumaTempos()
    {
    }

    public virtual void MostraFrases()
    {
    }

    public virtual void TempoFrases()
    {
    }

    public virtual void PegaFrase(string n)
    {
    }

    /// <summary>
    /// i is Keyboard, Mouse, or Joystick&amp;n, where n is the joystick index. Joystick&amp;1
    /// checks the name of joystick 1, stores Device 2 or 1 with its button pair, and trims i to
    /// Joystick before calling MostrarIconeControle. Any other string leaves Device unchanged, but
    /// s_changecontrols still counts the call.
    /// </summary>
    public virtual System.Collections.IEnumerator InputAtivo(string i)
    {
        Cursor.visible = false;
        s_changecontrols++;

        //------------- JOYSTICK -------------
        if (System.Text.RegularExpressions.Regex.Split(i, "&")[0] == "Joystick")
        {
            if (Input.GetJoystickNames()[UnityScript.Lang.UnityBuiltins.parseInt(System.Text.RegularExpressions.Regex.Split(i, "&")[1])].IndexOf("XBOX") >= 0)
            {
                PlayerPrefs.SetInt("Device", 2);
                bBaixo = "joystick button 0";
                bEsquerda = "joystick button 2";
            }
            else
            {
                PlayerPrefs.SetInt("Device", 1);
                bBaixo = "joystick button 2";
                bEsquerda = "joystick button 3";
            }
            i = System.Text.RegularExpressions.Regex.Split(i, "&")[0];
        }
        else if (i == "Keyboard")
            PlayerPrefs.SetInt("Device", 0);
        else if (i == "Mouse")
            PlayerPrefs.SetInt("Device", 0);

        MostrarIconeControle(i);
        yield return new WaitForSeconds(0.1f);
        // inputDevice is read back only after the 0.1 s wait, so other code sees the old device
        // until then.
        inputDevice = PlayerPrefs.GetInt("Device");
    }

    public virtual void MostrarIconeControle(string id)
    {
    }
}
