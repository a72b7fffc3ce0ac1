/*
 * Sets the character up when a scene opens, moves the desktop cursor onto the soul, and starts
 * stage changes. Start caches scene objects by name, picks button bindings, and seeds the
 * positions and transition 0. After one frame it measures cursorDiff, the gap between desktop and
 * in-game mouse coordinates, which MoveCursor adds back when windowed. MoveCursor also resets
 * movingCursor, which Up reads to hold the soul still for about a tenth of a second. SkipStage and
 * SHUTDOWN set the flag SendData reports before they start it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using Cursor = UnityEngine.Cursor;
using Screen = UnityEngine.Screen;

public partial class PERSONAGEM
{
    private float movingCursor = 2;

    /// <summary>
    /// Places the desktop pointer at POStD by writing the Windows Forms cursor position. POStD
    /// counts from Unity's bottom-left pixel, while Windows Forms counts from the top-left, so y is
    /// flipped.
    /// </summary>
    public virtual IEnumerator MoveCursor()
    {
        // Phones have no desktop cursor to move.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) yield break;
        movingCursor = 0;

        if (Screen.fullScreen)
        {
            // Fullscreen scales game pixels to the first monitor. Example: with a monitor 1920
            // wide and a game 960 wide, sScaler is 2, so POStD (100, 50) becomes desktop (200,
            // monitorHeight - 100).
            float sScaler = System.Windows.Forms.Screen.AllScreens[0].Bounds.Width * 1f / (Screen.width * 1f);
            System.Windows.Forms.Cursor.Position = new System.Drawing.Point(
            (int)(POStD.x * sScaler),
            (int)(System.Windows.Forms.Screen.AllScreens[0].Bounds.Height - (POStD.y * sScaler)));
        }
        else
        {
            cursorDiff = new Vector2(System.Windows.Forms.Cursor.Position.X - Input.mousePosition.x, System.Windows.Forms.Cursor.Position.Y - (Screen.height - Input.mousePosition.y));
            yield return null;
            System.Windows.Forms.Cursor.Position = new System.Drawing.Point((int)(POStD.x + cursorDiff.x),
                (int)(Screen.height - POStD.y + cursorDiff.y));
        }

        // movingCursor rises by ten per second, so this loop ends after about 0.1 s. Until then Up
        // holds the soul at POStDolder.
        while (movingCursor < 1)
        {
            movingCursor += Time.deltaTime * 10;
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Waits one second, then loads the build index offset by dir: dir -1 from scene 3 loads scene
    /// 2. skipping is set and not cleared here, so later calls on this instance return at once.
    /// </summary>
    public virtual IEnumerator SkipStage(int dir)
    {
        if (skipping) yield break;
        skipping = true;
        s_skip = true;
        // StartCoroutine runs SendData right away up to its first yield, and the form is built in
        // that stretch, so s_skip has to be set before this call.
        StartCoroutine(SendData());

        yield return new WaitForSeconds(1);

        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + dir);
    }

    /// <summary>
    /// Starts the win sequence and acts only while transition is below 2 (intro or play), so repeat
    /// calls do nothing. It moves POStD onto the target's world x and y, sets transition 3 so
    /// Update runs the glide and vortex, flags s_win for SendData, and plays the stage-change sound
    /// at the target.
    /// </summary>
    public virtual void SHUTDOWN()
    {
        Cursor.visible = false;
        if (transition < 2)
        {
            transition = 2;
            Vector3 v = target.position;
            POStD.x = v.x; // convertendo vetor 3D em 2D
            POStD.y = v.y;
            pulou = false;
            onTarget = true; // ja que nao precisa sair da caixa nao morre
            timerTransition = 0;
            POSinit = POStD;
            transition = 3;
            s_win = true;
            StartCoroutine(SendData());

            // aumenta velocidade da explosao
            ParticleSystem ps = GameObject.Find("P_Vertical").GetComponent<ParticleSystem>();
            var pSh = ps.shape;
            pSh.randomDirectionAmount = 0;

            GameObject.Find("P_Vertical").GetComponent<ParticleSystem>().startSpeed = 0.5f;

            // desanexa o background da camera
            Camera.main.transform.DetachChildren();
            GameObject.Find("BackgroundImage").transform.SetParent(Camera.main.transform);

            if (!isLastStage)
                restartFade = true;

            PlayAudio("Troca").transform.position = target.position;
        }
    }

    public virtual IEnumerator Start()
    {
        if (SceneManager.GetActiveScene().buildIndex == SceneManager.sceneCountInBuildSettings - 1)
            isLastStage = true;

        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            mobileControls[0] = Resources.Load("Botao Esquerda") as Texture2D;
            mobileControls[1] = Resources.Load("Botao Direita") as Texture2D;
            mobileControls[2] = Resources.Load("Botao Jump") as Texture2D;
        }

        phraseEnter = GameObject.Find("PhraseA").GetComponent<CanvasGroup>();
        // dead is static, so it survives the scene reload after a death. The entry phrase is then
        // hidden and timerTransition starts at 1, which cuts the first second of the transition-0
        // intro.
        if (dead == true)
        {
            phraseEnter.alpha = 0;
            timerTransition = 1;
        }

        phraseExit = GameObject.Find("PhraseB").GetComponent<CanvasGroup>();

        whiteBG = GameObject.Find("WhiteFade").GetComponent<GUITexture>();
        whiteBG.transform.SetParent(null);

        inputDevice = PlayerPrefs.GetInt("Device");

        Cursor.visible = false;
        Cursor.lockState = CursorLockMode.Confined;
        instructions = GameObject.Find("Instructions").GetComponent<UnityEngine.UI.Image>();
        backgroundTransform = GameObject.Find("BackgroundImage").transform;
        backgroundOrigin = backgroundTransform.position;

        if (inputDevice == 0)
        {
            currMousePos = Input.mousePosition;
            lastMousePos = currMousePos;
        }

        if (detectPixel == true)
            camRect = Camera.main.rect;

        if (soul3D == true)
        {
            liveSoul = Instantiate(soul, new Vector3(55.5f, 6, -8), Quaternion.Euler(0, 330, 0));
            if (tutorialScene == false)
            {
                Transform lsEm = liveSoul.transform.Find("P_Border");
                lsEm.localScale = Vector3.zero;
                lsEm = liveSoul.transform.Find("P_Circle");
                lsEm.localScale = Vector3.zero;
            }
        }

        // Bindings are chosen only while one is still empty. They are static, so a choice made
        // here or in InputAtivo carries over to later scenes. With one joystick its name decides,
        // with two either name can match, and with none, or with three or more, the button 2 and 3
        // pair is used.
        if (bBaixo == string.Empty || bEsquerda == string.Empty)
            if (Input.GetJoystickNames().Length == 1)
                if (Input.GetJoystickNames()[0].IndexOf("XBOX") >= 0)
                {
                    bBaixo = "joystick button 0";
                    bEsquerda = "joystick button 2";
                }
                else
                {
                    bBaixo = "joystick button 2";
                    bEsquerda = "joystick button 3";
                }
            else if (Input.GetJoystickNames().Length == 2)
                if (Input.GetJoystickNames()[0].IndexOf("XBOX") >= 0 || Input.GetJoystickNames()[1].IndexOf("XBOX") >= 0)
                {
                    bBaixo = "joystick button 0";
                    bEsquerda = "joystick button 2";
                }
                else
                {
                    bBaixo = "joystick button 2";
                    bEsquerda = "joystick button 3";
                }
            else
            {
                bBaixo = "joystick button 2";
                bEsquerda = "joystick button 3";
            }

        // define a posiçao inicial da caixa e dos tutoriais
        lastCamPos = Camera.main.transform.position;
        POStD = new Vector2(55.5f, 6);
        POSinit = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
        POStuto = new Vector2(44, 13);

        pulou = false;
        puloTuto = false;
        restartFade = true;
        transition = 0;
        tutoState = 8;

        yield return null;

        // Measured after one frame, when the mouse position is valid; phones have no desktop
        // cursor.
        if (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer)
            cursorDiff = new Vector2(System.Windows.Forms.Cursor.Position.X - Input.mousePosition.x, System.Windows.Forms.Cursor.Position.Y - (Screen.height - Input.mousePosition.y));
    }
}
