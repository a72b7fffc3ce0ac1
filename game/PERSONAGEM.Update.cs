/*
 * Runs the character's per-frame state machine, keyed on transition: 0 is the intro fade-in and 1
 * is play. 3 is the win or quit glide, and 4 and 5 the final zoom into the menu or end screen. 6
 * is a death that reloads the scene, 7 and 8 a timed lead-in to the next scene, and 9 the exit
 * from the end screen. timerTransition is the clock each state counts and OnGUI reads for fades,
 * and Tutorial reuses it. Each frame, Update also calls Up during play, starts Tutorial in
 * tutorial scenes, places the soul object and decides whether the cursor is visible.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public partial class PERSONAGEM
{
    private float ControleTimer = 0, ControleTempo = 10;
    private bool ControleParado = false;
    private float CursorTimer = 0, CursorTempo = 10;
    private bool CursorMovendo = false;

    /// <summary>
    /// Escape and the back inputs are read before Up and the transition branches, so a state set
    /// here is handled in the same frame.
    /// </summary>
    public virtual void Update()
    {
        // pulou clears itself once timerPulo, which each jump in MoveAlvo resets, passes 7
        // seconds.
        if (pulou == true)
        {
            timerPulo += Time.deltaTime;
            if (timerPulo > 7)
                pulou = false;
        }

        // escape
        if (Input.GetKeyDown("escape") && PlayerPrefs.GetInt("fIN") == 0 && transition != 3 && transition != 4 && transition != 5 && transition != 9)
        {
            // fIN 1 marks a quit. Transition 3 then skips the vortex, and OnGUI fades to white at
            // 0.6 per second because restartFade is false. After 4 seconds, the path through
            // transitions 4 and 5 loads DemoMainMenu.
            PlayerPrefs.SetInt("fIN", 1);
            s_quit = true;
            StartCoroutine(SendData());
            transition = 3;
            timerTransition = 0;
            restartFade = false;
        }

        // constroi menu para android e ios
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (Input.GetMouseButtonDown(2))
                SceneManager.LoadScene(1);
        }
        else
        // voltar ao lab
        if ((Input.GetKeyDown(KeyCode.Backspace) || Input.GetKeyDown(KeyCode.JoystickButton9) || Input.GetMouseButtonDown(2)) && restartFade == false)
            SairCaixa(target);

        // inicio da fase
        if (Time.timeSinceLevelLoad > 0.5f && transition == 1)
            if (tutorialScene == false || (tutoState > 6 && tutoState < 20))
                Up();
        // tempo is set once, when play first passes one second, and keeps that value.
        if (Time.timeSinceLevelLoad > 1.0f && transition == 1)
            if (tutorialScene == false || (tutoState > 6 && tutoState < 20))
                if (tempo == 0)
                    tempo = Time.timeSinceLevelLoad;

        // During the intro the clock runs at 1 per second, and the instructions fade in as timer -
        // 1 clamped to 0..1. POStD is pinned to the screen centre and MoveCursor is started every
        // frame, so the pointer keeps being moved there.
        if (transition == 0) //fechado
        {
            timerTransition += Time.deltaTime * 1.0f;

            float alphaObj = Mathf.Clamp(timerTransition - 1.0f, 0.0f, 1.0f);

            Color colorAux = instructions.color;
            colorAux.a = alphaObj;
            instructions.color = colorAux;

            POStD = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
            StartCoroutine(MoveCursor());

            // After 1 s the soul's particles come on, and its border and circle grow from 0; at
            // 1.5 s their scales are 0.25 and 0.175.
            if (timerTransition > 1)
            {
                ParticleSystem.EmissionModule lsEm = liveSoul.transform.Find("P_Point").GetComponent<ParticleSystem>().emission;
                lsEm.enabled = true;
                lsEm = liveSoul.transform.Find("P_Border").GetComponent<ParticleSystem>().emission;
                lsEm.enabled = true;
                liveSoul.transform.Find("P_Circle").GetComponent<Renderer>().enabled = true;
                Transform lsTran = liveSoul.transform.Find("P_Border");
                lsTran.localScale = Vector3.one * 0.5f * (timerTransition - 1);
                lsTran = liveSoul.transform.Find("P_Circle");
                lsTran.localScale = Vector3.one * 0.35f * (timerTransition - 1);
            }
            else
            {
                ParticleSystem.EmissionModule lsEm = liveSoul.transform.Find("P_Point").GetComponent<ParticleSystem>().emission;
                lsEm.enabled = false;
                lsEm = liveSoul.transform.Find("P_Border").GetComponent<ParticleSystem>().emission;
                lsEm.enabled = false;
                liveSoul.transform.Find("P_Circle").GetComponent<Renderer>().enabled = false;
            }

            // At 2 s the sizes are fixed, play starts with the clock at 0, and setting restartFade
            // to false stops OnGUI's intro fade.
            if (timerTransition > 2)
            {
                Transform lsTran = liveSoul.transform.Find("P_Border");
                lsTran.localScale = Vector3.one * 0.5f;
                lsTran = liveSoul.transform.Find("P_Circle");
                lsTran.localScale = Vector3.one * 0.35f;
                transition = 1;
                timerTransition = 0;
                restartFade = false;

                // Setting fIN back to 0 arms the escape key and the vortex for this stage.
                PlayerPrefs.SetInt("fIN", 0);

                if (tutorialScene == true)
                {
                    // The guide plays on the first entry only. When it has flown off (play has
                    // begun, so tempo is set) and after a death, the prompts start from 1.
                    if (dead == false && tempo == 0)
                        tutoState = 1;
                    else
                    {
                        tutoState = 8;
                        newTutoState = 1;
                    }
                    if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
                        GameObject.Find("MarcaDorA").GetComponent<Renderer>().enabled = true;
                }
                // dead is cleared only here, so Start and OnGUI's entry phrase can still see the
                // previous death during the intro.
                dead = false;

                // Releasing the lock frees the pointer from the window confinement that Start
                // applied.
                Cursor.lockState = CursorLockMode.None;
                currMousePos = Input.mousePosition;
                lastMousePos = currMousePos;
            }
        }

        // final da fase [3,4,5] - BOX IN
        if (transition == 3) // caixa em animacao de queda
        {
            // In the win or quit glide, the instructions fade at 3 alpha per second, and the
            // vortex runs only when fIN is 0, that is, for a win.
            timerTransition += Time.deltaTime;

            if (instructions.color.a > 0)
            {
                float alphaObj = instructions.color.a - Time.deltaTime * 3;
                Color colorAux = instructions.color;
                colorAux.a = alphaObj;
                instructions.color = colorAux;
            }

            if (PlayerPrefs.GetInt("fIN") == 0)
                VortexEffect();

            // On the last stage or after a quit, the glide is skipped and transition 4 follows at
            // 4 s. Otherwise POStD smooth-steps toward (65, 4.5) with factor (timer - 0.2) x 0.3
            // and reaches it at about 3.53 s. Transition 8 then follows at 6 s, skipping 4 and 5.
            if (timerTransition > 0.2f)
                if (isLastStage || PlayerPrefs.GetInt("fIN") == 1)
                {
                    if (timerTransition > 4)
                    {
                        POSinit.x = 38;
                        POSinit.y = 4.5f;
                        transition = 4;
                        timerTransition = 0;
                    }
                }
                else
                {
                    POStD = new Vector2(Mathf.SmoothStep(POSinit.x, 65, (timerTransition - 0.2f) * 0.3f), Mathf.SmoothStep(POSinit.y, 4.5f, (timerTransition - 0.2f) * 0.3f));

                    if (timerTransition > 6)
                        transition = 8;
                }

            // The camera moves toward a point 7.5 units right of the target, finishing at 2.1 s,
            // and zooms from size 5.62 to 0.01 by about 3.53 s. SmoothStep clamps its factor, so
            // the negative factors in the first fraction of a second hold the start values.
            if (target)
            {
                float xTemp = Mathf.SmoothStep(lastCamPos.x, target.position.x + 7.5f, (timerTransition - 0.1f) * 0.5f);
                Vector3 auxTempM = Camera.main.transform.position;
                auxTempM.x = xTemp;
                Camera.main.transform.position = auxTempM;
                float yTemp = Mathf.SmoothStep(lastCamPos.y, target.position.y, (timerTransition - 0.1f) * 0.5f);
                auxTempM = Camera.main.transform.position;
                auxTempM.y = yTemp;
                Camera.main.transform.position = auxTempM;
                Camera.main.orthographicSize = Mathf.SmoothStep(5.62f, 0.01f, (timerTransition - 0.2f) * 0.3f);
            }
        }

        if (transition == 4) // caixa desaparece
        {
            timerTransition += Time.deltaTime;

            // The clock is above 0 after its first increment, so transition 4 lasts a single
            // frame. On the last stage, unless the player quit, it makes EndScreen block raycasts
            // and confines the cursor.
            if (timerTransition > 0)
            {
                if (isLastStage && PlayerPrefs.GetInt("fIN") != 1)
                {
                    GameObject.Find("EndScreen").GetComponent<CanvasGroup>().blocksRaycasts = true;
                    Cursor.lockState = CursorLockMode.Confined;
                }
                timerTransition = 0;
                transition = 5;
            }

            if (target)
            {
                Vector3 auxTempM = Camera.main.transform.position;
                auxTempM.x = target.position.x;
                Camera.main.transform.position = auxTempM;
                auxTempM = Camera.main.transform.position;
                auxTempM.y = target.position.y;
                Camera.main.transform.position = auxTempM;
            }
            // States 4 and 5 hold the camera on the target at orthographic size 0.01.
            Camera.main.orthographicSize = 0.01f;
        }

        if (transition == 5)
        {
            timerTransition += Time.deltaTime;

            // proxima fase ou segredo
            if (isLastStage && PlayerPrefs.GetInt("fIN") != 1)
            {
                // EndScreen fades in at 0.5 per second and is full at 2 s. The cursor appears at 2
                // s, and from 3 s any key press except a left click moves to transition 9.
                GameObject.Find("EndScreen").GetComponent<CanvasGroup>().alpha = timerTransition * 0.5f;

                if (timerTransition > 2)
                {
                    Cursor.visible = true;
                    Cursor.lockState = CursorLockMode.None;
                }

                if (Input.anyKeyDown && timerTransition > 3 && !Input.GetMouseButtonDown(0))
                {
                    transition = 9;
                    Cursor.visible = false;
                    timerTransition = 0;
                }
            }
            else if (timerTransition > 0)
            {
                // Off the last stage, or after a quit, the first frame of transition 5 stores fIN
                // 1 and loads DemoMainMenu.
                PlayerPrefs.SetInt("fIN", 1);
                SceneManager.LoadScene("DemoMainMenu");
            }

            if (target)
            {
                Vector3 auxTempM = Camera.main.transform.position;
                auxTempM.x = target.position.x;
                Camera.main.transform.position = auxTempM;
                auxTempM = Camera.main.transform.position;
                auxTempM.y = target.position.y;
                Camera.main.transform.position = auxTempM;
            }
            Camera.main.orthographicSize = 0.01f;
        }

        if (transition == 9) // saindo de proxima fase ou secreta
        {
            // The clock runs down from 0, and after one second it loads DemoMainMenu with fIN 2
            // while OnGUI covers the screen in white.
            timerTransition -= Time.deltaTime;

            if (timerTransition < -1)
            {
                PlayerPrefs.SetInt("fIN", 2);
                SceneManager.LoadScene("DemoMainMenu");
            }
        }

        // fim da fase [6]
        if (transition == 6) // caixa morrendo nao consegue mover personagem
        {
            timerTransition += Time.deltaTime;

            if (instructions.color.a > 0)
            {
                float alphaObj = instructions.color.a - Time.deltaTime * 3;
                Color colorAux = instructions.color;
                colorAux.a = alphaObj;
                instructions.color = colorAux;
            }

            // On a death, the soul's border and circle shrink from 0.5 and 0.35 to 0 over the
            // first second. After that their particles and renderer are switched off.
            Transform lsTran = liveSoul.transform.Find("P_Border");
            lsTran.localScale = Vector3.one * 0.5f * (1 - timerTransition);
            lsTran = liveSoul.transform.Find("P_Circle");
            lsTran.localScale = Vector3.one * 0.35f * (1 - timerTransition);
            if (timerTransition > 1)
            {
                ParticleSystem.EmissionModule lsEm = liveSoul.transform.Find("P_Point").GetComponent<ParticleSystem>().emission;
                lsEm.enabled = false;
                lsEm = liveSoul.transform.Find("P_Border").GetComponent<ParticleSystem>().emission;
                lsEm.enabled = false;
                liveSoul.transform.Find("P_Circle").GetComponent<Renderer>().enabled = false;
            }

            // The same scene reloads after 3 s when dead is set, as SairTela and SairCaixa do, and
            // after 5 s otherwise. dead is static, so the new instance's Start sees it.
            if (timerTransition > 5 || (dead == true && timerTransition > 3))
                SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        }

        // fim da fase [7]
        if (transition == 7) // carregando proxima fase
        {
            timerTransition += Time.deltaTime;

            // Transition 7 hands over to 8 after 1.8 s and restarts the clock.
            if (timerTransition > 1.8f)
            {
                timerTransition = 0;
                transition = 8;
            }
        }

        // fim da fase [8]
        if (transition == 8) // proxima fase momento do fade in da fase nova
        {
            timerTransition += Time.deltaTime;

            if (timerTransition > 2)
            {
                POSinit.x = 38;
                POSinit.y = POStD.y;
                // After 2 s the next build index loads. From transition 3, this state is reached
                // only when isLastStage is false.
                SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
            }
        }

        // tutorial
        if (transition < 2 && tutorialScene == true)
            StartCoroutine(Tutorial());

        // The soul follows the scripted POStuto in guide states (below 3, 21 to 29, and 7). It
        // follows POStD when free in tutoState 8, and otherwise sits on the held box or tutoTarget
        // with its effects off.
        if (soul3D)
        {
            // atualiza posicao da soul
            if (tutoState < 3 || (tutoState > 20 && tutoState < 30) || tutoState == 7)
            {
                if (tutoState != 9)
                {
                    ParticleSystem.EmissionModule lsEm = liveSoul.transform.Find("P_Point").GetComponent<ParticleSystem>().emission;
                    if (!lsEm.enabled)
                    {
                        // ResetTrails turns P_Point back on 0.01 s later, while the border
                        // emission and circle renderer come on immediately.
                        Invoke("ResetTrails", 0.01f);
                        lsEm = liveSoul.transform.Find("P_Border").GetComponent<ParticleSystem>().emission;
                        lsEm.enabled = true;
                        liveSoul.transform.Find("P_Circle").GetComponent<Renderer>().enabled = true;
                    }
                    // y is clamped to 13% to 88% of the screen height, which is 130 to 880 on a
                    // 1000-high screen. The point is placed 3 units in front of the camera and
                    // then lowered one unit.
                    float POStutoY = Mathf.Clamp(POStuto.y, Screen.height * 0.13f, Screen.height * 0.88f);
                    liveSoul.position = (Camera.main.ScreenToWorldPoint(new Vector3(POStuto.x, POStutoY, 3)));
                    Vector3 soulPos = liveSoul.position;
                    soulPos.y = soulPos.y - 1; // corrige altura do player
                    liveSoul.position = soulPos;
                }
            }
            else
            {
                if (onTarget == false && tutoState == 8)
                {
                    // The effects are not switched on during transition 0 or 6, whose branches
                    // above set them.
                    if (transition != 0 && transition != 6)
                    {
                        ParticleSystem.EmissionModule lsEm = liveSoul.transform.Find("P_Point").GetComponent<ParticleSystem>().emission;
                        if (!lsEm.enabled)
                        {
                            Invoke("ResetTrails", 0.01f);
                            lsEm = liveSoul.transform.Find("P_Border").GetComponent<ParticleSystem>().emission;
                            lsEm.enabled = true;
                            liveSoul.transform.Find("P_Circle").GetComponent<Renderer>().enabled = true;
                        }
                    }
                    float POStDy = Mathf.Clamp(POStD.y, Screen.height * 0.13f, Screen.height * 0.88f);
                    liveSoul.position = (Camera.main.ScreenToWorldPoint(new Vector3(POStD.x, POStDy, 3)));
                }
                else
                {
                    // tutoTarget is used only when no box is held and tutoState is above 2 and is
                    // neither 8 nor 9.
                    if (onTarget && target)
                        liveSoul.position = target.position;
                    else if (tutoState != 8 && tutoState != 9 && tutoState > 2)
                        liveSoul.position = tutoTarget.position;
                    ParticleSystem.EmissionModule lsEm = liveSoul.transform.Find("P_Point").GetComponent<ParticleSystem>().emission;
                    lsEm.enabled = false;
                    lsEm = liveSoul.transform.Find("P_Border").GetComponent<ParticleSystem>().emission;
                    lsEm.enabled = false;
                    liveSoul.transform.Find("P_Circle").GetComponent<Renderer>().enabled = false;
                }
            }
        }
        if (transition == 1)
            CameraParallax();

        if (!Cursor.visible)
        {
            // A hidden cursor reappears when a mouse user moves into the bottom 7% of the screen.
            // It stays hidden in end states 3, 4, 5, 8 and 9 and after a win.
            if (Input.mousePosition.y < Screen.height * 0.07f && 
                    transition != 3 && 
                    transition != 4 && 
                    transition != 5 && 
                    transition != 8 && 
                    transition != 9 && 
                    !s_win && 
                    inputDevice == 0)
                Cursor.visible = true;
        }
        else if (inputDevice == 0)
        {
            // A visible cursor hides again once the pointer leaves that strip or after a win, but
            // not on the end screen from 2 s into transition 5.
            if (Input.mousePosition.y > Screen.height * 0.07f || s_win)
            {
                // Returning here keeps the end screen's cursor visible.
                if (timerTransition > 2 && transition == 5)
                    return;

                if (Cursor.visible)
                    Cursor.visible = false;
            }
        }
    }

    /// <summary>
    /// Step counter for VortexEffect. It is never reset here, so the effect runs once per instance
    /// and then rests in step 3.
    /// </summary>
    private int vortexSteps;
    /// <summary>
    /// Pulls the held box into PortalPosition in steps. Step 0 records the start, end and material
    /// and turns off gravity. Step 1 slerps to the portal over 1 s while spinning. Step 2 freezes
    /// physics and shrinks the box to zero over 1.5 s, and step 3 winds the particle emission down.
    /// Update calls it once per frame during transition 3 on a win.
    /// </summary>
    public virtual void VortexEffect()
    {
        switch (vortexSteps)
        {
            case 0:
                vortexParticleSystem = GameObject.Find("P_Vortex").GetComponent<ParticleSystem>();
                vortexMaterial = target.GetComponent<Renderer>().materials[0];
                vortexStartPosition = target.position;
                vortexEndPosition = GameObject.Find("PortalPosition").transform.position;
                vortexEndPosition.z = target.position.z;
                // The box spins with +1 when it starts at or right of the portal, and with -1 when
                // it starts to the left.
                if (vortexStartPosition.x >= vortexEndPosition.x)
                    vortexSpinDirection = 1;
                else
                    vortexSpinDirection = -1;
                target.GetComponent<Rigidbody>().useGravity = false;
                initialVortexTime = Time.time;
                vortexSteps = 1;
                break;
            case 1:
                float vortexSpeed = 1;
                // Progress is elapsed time over 1 s, so fracComplete reaches 1 one second after
                // step 0.
                float fracComplete = (Time.time - initialVortexTime) / vortexSpeed;
                target.position = Vector3.Slerp(vortexStartPosition, vortexEndPosition, fracComplete);
                // Rotate turns by deltaTime x vortexRotation degrees, so the spin rate in degrees
                // per second grows by 12 each frame; after 60 frames it is 720.
                vortexRotation += vortexSpinDirection * 12;
                target.Rotate(Vector3.forward * Time.deltaTime * vortexRotation, Space.Self);
                ParticleSystem.EmissionModule pEsm = vortexParticleSystem.emission;
                // Emission rises by 3 a frame within 5..500, so starting from 5 it reaches 500
                // after 165 frames.
                vortexEmissionRate += 3;
                vortexEmissionRate = Mathf.Clamp(vortexEmissionRate, 5, 500);
                pEsm.rateOverTime = vortexEmissionRate;
                // _Metallic falls by 0.5 per second for the whole pull.
                float value = vortexMaterial.GetFloat("_Metallic") - (Time.deltaTime * 0.5f);
                vortexMaterial.SetFloat("_Metallic", value);
                if (fracComplete >= 1)
                {
                    vortexSteps = 2;
                    // The box is kinematic from here, so physics no longer moves it during the
                    // shrink. The end point is read again with its own z, so this step also moves
                    // the box along z.
                    target.GetComponent<Rigidbody>().velocity = Vector3.zero;
                    target.GetComponent<Rigidbody>().isKinematic = true;
                    initialVortexTime = Time.time;
                    vortexStartPosition = target.position;
                    vortexEndPosition = GameObject.Find("PortalPosition").transform.position;
                }
                break;
            case 2:
                vortexRotation += vortexSpinDirection * 12;
                target.Rotate(Vector3.forward * Time.deltaTime * vortexRotation, Space.Self);
                float vortexShrinkSpeed = 1.5f;
                float fracCompleted = (Time.time - initialVortexTime) / vortexShrinkSpeed;
                target.position = Vector3.Slerp(vortexStartPosition, vortexEndPosition, fracCompleted);
                // Scale slerps from one to zero, whatever the box's scale was before.
                target.localScale = Vector3.Slerp(Vector3.one, Vector3.zero, fracCompleted);
                ParticleSystem.EmissionModule pEsm2 = vortexParticleSystem.emission;
                vortexEmissionRate += 3;
                vortexEmissionRate = Mathf.Clamp(vortexEmissionRate, 5, 500);
                pEsm2.rateOverTime = vortexEmissionRate;
                float value2 = vortexMaterial.GetFloat("_Metallic") - (Time.deltaTime * 0.5f);
                vortexMaterial.SetFloat("_Metallic", value2);
                if (fracCompleted >= 1)
                    vortexSteps = 3;
                break;
            case 3:
                ParticleSystem.EmissionModule pEsm3 = vortexParticleSystem.emission;
                // Emission falls by 12 a frame, from 500 to 0 in about 42 frames.
                vortexEmissionRate -= 12;
                vortexEmissionRate = Mathf.Clamp(vortexEmissionRate, 0, 500);
                pEsm3.rateOverTime = vortexEmissionRate;
                break;
        }
    }

    /// <summary>
    /// Shifts the background by -0.0003 times the focus point's pixel offset from the screen
    /// centre. A focus 500 pixels right of centre moves it 0.15 units left. The focus is the held
    /// box when possessing, and POStD otherwise.
    /// </summary>
    public virtual void CameraParallax()
    {
        if (onTarget)
            backgroundTransform.position = backgroundOrigin + new Vector3(Camera.main.WorldToScreenPoint(target.position).x - Screen.width * 0.5f, Camera.main.WorldToScreenPoint(target.position).y - Screen.height * 0.5f, 0) * -0.0003f;
        else
            backgroundTransform.position = backgroundOrigin + new Vector3(POStD.x - Screen.width * 0.5f, POStD.y - Screen.height * 0.5f, 0.0f) * -0.0003f;
    }

    public virtual void ResetTrails()
    {
        ParticleSystem.EmissionModule lsEm = liveSoul.transform.Find("P_Point").GetComponent<ParticleSystem>().emission;
        lsEm.enabled = true;
    }

    /// <summary>
    /// Instantiates the Resources prefab for a known sound name. Any other name returns null, and
    /// every caller here reads .transform on the result at once.
    /// </summary>
    public virtual GameObject PlayAudio(string name)
    {
        if (name == "Entrar")
            return Instantiate(Resources.Load("Cursor Entra Caixa")) as GameObject;
        else if (name == "Sair")
            return Instantiate(Resources.Load("Cursor Sai Caixa")) as GameObject;
        else if (name == "Pular")
            return Instantiate(Resources.Load("Caixa Pulo")) as GameObject;
        else if (name == "Troca")
            return Instantiate(Resources.Load("Troca Fase")) as GameObject;
        else if (name == "Especial")
            return Instantiate(Resources.Load("Vence Especial")) as GameObject;
        else if (name == "Morrer")
            return Instantiate(Resources.Load("Caixa Morte")) as GameObject;
        return null;
    }

    /// <summary>
    /// Update starts a new copy of this coroutine every frame while transition is below 2 in
    /// tutorial scenes. Each copy runs at once up to the only yield, in tutoState 7, so the guide
    /// moves about one step per frame. tutoState 2 flies the soul in from above-left to the box
    /// CAIXA, 3 possesses it, and 4 pushes it left to x 47. 5 jumps, 501 waits for the landing, 6
    /// leaves the box, and 7 flies off above-right and restarts the intro, with pauses between
    /// these states. newTutoState then steps through the player's prompts.
    /// </summary>
    public virtual System.Collections.IEnumerator Tutorial()
    {
        switch (tutoState)
        {
            case 0: break;
            case 1:
                tutoState = 2;
                timerTransition = 0;
                tutoTarget = GameObject.Find("CAIXA").transform;
                break;
            case 2:
                timerTransition += Time.deltaTime;
                // Both coordinates smooth-step from just off the top-left, (-50, height + 50),
                // with factor 0.3 x timer, so the approach takes about 3.3 s.
                POStuto = new Vector2(Mathf.SmoothStep(-50, Camera.main.WorldToScreenPoint(tutoTarget.position - Vector3.right * 0.3f).x, timerTransition * 0.3f), Mathf.SmoothStep(Screen.height + 50, Camera.main.WorldToScreenPoint(tutoTarget.position + Vector3.up).y, timerTransition * 0.3f));
                // Arrival needs y down to one unit above the box and x past 0.4 units left of it;
                // the path, aimed 0.3 units left of the box, crosses that point.
                if (POStuto.y <= Camera.main.WorldToScreenPoint(tutoTarget.position + Vector3.up).y &&
                    POStuto.x >= Camera.main.WorldToScreenPoint(tutoTarget.position - Vector3.right * 0.4f).x)
                {
                    restartFade = false;
                    tutoState = 21;
                    timerTransition = 0;
                }
                break;
            case 21:
                tutoState = 22;
                // The timer is set to 1 and counted down at 2 per second, which gives a
                // half-second pause.
                timerTransition = 1.0f;
                break;
            case 22:
                timerTransition -= Time.deltaTime * 2;
                if (timerTransition < 0)
                {
                    tutoState = 3;
                    timerTransition = 0;
                }
                break;
            case 3:
                Texture tmpTex = tutoTarget.GetComponent<Renderer>().materials[0].GetTexture("_Diffuse");
                tutoTarget.GetComponent<Renderer>().materials[0].SetTexture("_Diffuse", tutoTarget.GetComponent<Renderer>().materials[0].GetTexture("_DetailMask"));
                tutoTarget.GetComponent<Renderer>().materials[0].SetTexture("_DetailMask", tmpTex);
                tutoTarget.GetComponent<Renderer>().materials[0].SetColor("_CrossColor", Color.white);
                tutoTarget.GetComponent<PMOVE>().IsControlled(true);
                tutoTarget.GetComponent<Collider>().material.dynamicFriction = 0.2f;
                Instantiate(partIn).SetParent(tutoTarget, false);
                PlayAudio("Entrar").transform.position = tutoTarget.position;
                ParticleSystem.EmissionModule lsEm = liveSoul.transform.Find("P_Point").GetComponent<ParticleSystem>().emission;
                lsEm.enabled = false;
                lsEm = liveSoul.transform.Find("P_Border").GetComponent<ParticleSystem>().emission;
                lsEm.enabled = false;
                liveSoul.transform.Find("P_Circle").GetComponent<Renderer>().enabled = false;
                tutoState = 4;
                break;
            case 4:
                {
                    // Pushes left with a force scaled by mass and caps x speed at 3 in either
                    // direction, until the box passes x 47.
                    tutoTarget.GetComponent<Rigidbody>().AddForce(new Vector3(-0.8f * Time.deltaTime * tutoTarget.GetComponent<Rigidbody>().mass * speed * 90.0f, 0, 0));
                    float xTemp = Mathf.Clamp(tutoTarget.GetComponent<Rigidbody>().velocity.x, -3.0f, 3.0f);
                    Vector3 auxTempV = tutoTarget.GetComponent<Rigidbody>().velocity;
                    auxTempV.x = xTemp;
                    tutoTarget.GetComponent<Rigidbody>().velocity = auxTempV;
                    if (tutoTarget.position.x < 47)
                        tutoState = 41;
                }
                break;
            case 41:
                timerTransition += Time.deltaTime;
                tutoState = 42;
                timerTransition = 1.0f;
                break;
            case 42:
                timerTransition -= Time.deltaTime * 2;
                if (timerTransition < 0)
                {
                    tutoState = 5;
                    // Starting the clock at delayTuto means state 5's delay is already met, so it
                    // jumps on the first frame PodePular allows.
                    timerTransition = delayTuto;
                }
                break;
            case 5:
                timerTransition += Time.deltaTime;
                if (timerTransition > delayTuto && tutoTarget.GetComponent<PMOVE>().PodePular() == true)
                {
                    PlayAudio("Pular").transform.position = tutoTarget.position;
                    puloTuto = true;
                    if (tutoTarget.GetComponent<Rigidbody>().velocity.y > 2)
                    {
                        float yTemp = tutoTarget.GetComponent<Rigidbody>().velocity.y + 5;
                        Vector3 auxTempV = tutoTarget.GetComponent<Rigidbody>().velocity;
                        auxTempV.y = yTemp;
                        tutoTarget.GetComponent<Rigidbody>().velocity = auxTempV;
                    }
                    else
                    {
                        Vector3 auxTempV = tutoTarget.GetComponent<Rigidbody>().velocity;
                        auxTempV.y = 5;
                        tutoTarget.GetComponent<Rigidbody>().velocity = auxTempV;
                    }
                    timerTransition = 0;
                    tutoState = 501;
                }
                break;
            case 501:
                // The scripted jump sets puloTuto and PuloFalso clears it. Once it is clear, this
                // state waits delayTuto more seconds.
                if (puloTuto == false)
                {
                    timerTransition += Time.deltaTime;
                    if (timerTransition > delayTuto)
                    {
                        tutoState = 51;
                        timerTransition = 0;
                    }
                }
                break;
            case 51:
                timerTransition += Time.deltaTime;
                tutoState = 52;
                timerTransition = 1.0f;
                break;
            case 52:
                timerTransition -= Time.deltaTime * 2;
                if (timerTransition < 0)
                {
                    tutoState = 6;
                    // The same head start applies here: state 6 leaves the box as soon as puloTuto
                    // is clear.
                    timerTransition = delayTuto;
                }
                break;
            case 6:
                if (puloTuto == false)
                {
                    timerTransition += Time.deltaTime;
                    if (timerTransition > delayTuto)
                    {
                        Texture tmpTexF = tutoTarget.GetComponent<Renderer>().materials[0].GetTexture("_DetailMask");
                        tutoTarget.GetComponent<Renderer>().materials[0].SetTexture("_DetailMask", tutoTarget.GetComponent<Renderer>().materials[0].GetTexture("_Diffuse"));
                        tutoTarget.GetComponent<Renderer>().materials[0].SetTexture("_Diffuse", tmpTexF);
                        tutoTarget.GetComponent<Renderer>().materials[0].SetColor("_CrossColor", Color.black);
                        tutoTarget.GetComponent<PMOVE>().IsControlled(false);
                        tutoTarget.GetComponent<Collider>().material.dynamicFriction = 0.4f;
                        Instantiate(partOut).SetParent(tutoTarget, false);
                        PlayAudio("Sair").transform.position = tutoTarget.position;
                        ParticleSystem.EmissionModule lsEmF = liveSoul.transform.Find("P_Point").GetComponent<ParticleSystem>().emission;
                        lsEmF.enabled = true;
                        lsEmF = liveSoul.transform.Find("P_Border").GetComponent<ParticleSystem>().emission;
                        lsEmF.enabled = true;
                        liveSoul.transform.Find("P_Circle").GetComponent<Renderer>().enabled = true;
                        // The soul reappears one unit above and 0.3 units left of the box.
                        Vector3 tempF = Camera.main.WorldToScreenPoint(tutoTarget.position + Vector3.up - Vector3.right * 0.3f);
                        POStutoF.x = tempF.x;
                        POStutoF.y = tempF.y;
                        POStuto = POStutoF;
                        puloTuto = false;
                        tutoTarget = null;
                        tutoState = 7;
                        timerTransition = 0;
                    }
                }
                break;
            case 7:
                timerTransition += Time.deltaTime;
                // The exit path aims at height + 200, so it crosses height + 150 and ends the
                // guide. The soul is reset to the screen centre, and one frame later the intro
                // restarts with the clock at 3, which puts transition 0 past its 2-second mark at
                // once.
                if (timerTransition > delayTuto)
                    if (POStuto.y >= Screen.height + 150)
                    {
                        tutoState = 9;
                        ParticleSystem.EmissionModule lsEmF = liveSoul.transform.Find("P_Point").GetComponent<ParticleSystem>().emission;
                        lsEmF.enabled = false;
                        lsEmF = liveSoul.transform.Find("P_Border").GetComponent<ParticleSystem>().emission;
                        lsEmF.enabled = false;
                        liveSoul.transform.Find("P_Circle").GetComponent<Renderer>().enabled = false;
                        Transform lsTran = liveSoul.transform.Find("P_Border");
                        lsTran.localScale = Vector3.zero;
                        lsTran = liveSoul.transform.Find("P_Circle");
                        lsTran.localScale = Vector3.zero;
                        POStuto.x = Screen.width * 0.5f;
                        POStuto.y = Screen.height * 0.5f;
                        liveSoul.position = (Camera.main.ScreenToWorldPoint(new Vector3(POStuto.x, POStuto.y, 3)));
                        yield return null;
                        tutoState = 8;
                        timerTransition = 3;
                        transition = 0;
                    }
                    else
                        POStuto = new Vector2(Mathf.SmoothStep(POStutoF.x, Screen.width * 0.9f, (timerTransition - delayTuto) * 0.3f), Mathf.SmoothStep(POStutoF.y, Screen.height + 200, (timerTransition - delayTuto) * 0.3f));
                break;
        }

        // Prompt states count up to fade a prompt in and count down at 3 per second to fade it
        // out. On desktop, state 1 waits for the soul to come within 12.6 of CAIXA, then 8 passes
        // straight on to 2. State 2 waits for a possess input with a target held. States 4 and 5
        // wait for the box to pass x 48 and then x 50, 6 waits for a jump key, and 7 fades out to
        // 9, which has no case.
        switch (newTutoState)
        {
            case 1:
                timerTransition += Time.deltaTime;
                if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    if (Vector3.Distance(liveSoul.position, GameObject.Find("MarcaDorA").transform.position) < 3.04f)
                    {
                        // On phones, reaching MarcaDorA hides it, and state 8 then shows
                        // MarcaDorB.
                        timerTransition = 1;
                        newTutoState = 8;
                        GameObject.Find("MarcaDorA").GetComponent<Renderer>().enabled = false;
                    }
                    if (Vector3.Distance(liveSoul.position, GameObject.Find("MarcaDorB").transform.position) < 3.1f && onTarget == true)
                    {
                        timerTransition = 0;
                        newTutoState = 9;
                        GameObject.Find("MarcaDorA").GetComponent<Renderer>().enabled = false;
                    }
                }
                else if (Vector3.Distance(liveSoul.position, GameObject.Find("CAIXA").transform.position) < 12.6f)
                {
                    timerTransition = 0;
                    newTutoState = 8;
                }
                break;
            case 2:
                timerTransition += Time.deltaTime;
                if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
                {
                }
                else if (Vector3.Distance(liveSoul.position, GameObject.Find("CAIXA").transform.position) > 12.6f)
                {
                    // On desktop, moving more than 12.6 units from CAIXA sends the prompt to state
                    // 3, which fades it until the soul comes back.
                    timerTransition = 1;
                    newTutoState = 3;
                }
                if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    if (Vector3.Distance(liveSoul.position, GameObject.Find("MarcaDorB").transform.position) < 12.6f && onTarget == true)
                    {
                        timerTransition = 1;
                        newTutoState = 7;
                        GameObject.Find("MarcaDorB").GetComponent<Renderer>().enabled = false;
                    }
                }
                else if (inputDevice == 0 && Input.GetMouseButtonDown(0))
                {
                    if (target)
                    {
                        timerTransition = 0;
                        newTutoState = 4;
                    }
                }
                else if (Input.GetKeyDown(bEsquerda) && target)
                {
                    timerTransition = 0;
                    newTutoState = 4;
                }
                break;
            case 3:
                timerTransition -= Time.deltaTime * 3;
                if (Vector3.Distance(liveSoul.position, GameObject.Find("CAIXA").transform.position) < 12.6f)
                {
                    timerTransition = 0;
                    newTutoState = 2;
                }
                break;
            case 4:
                timerTransition += Time.deltaTime;
                // States 4 and 5 read target.position, so they need a held box.
                if (target.position.x > 48)
                {
                    timerTransition = 1;
                    newTutoState = 5;
                }
                break;
            case 5:
                timerTransition -= Time.deltaTime * 3;
                if (target.position.x > 50)
                {
                    timerTransition = 0;
                    newTutoState = 6;
                }
                break;
            case 6:
                timerTransition += Time.deltaTime;
                if (inputDevice == 0)
                    if (Input.GetKeyDown("up") || Input.GetKeyDown("w"))
                    {
                        timerTransition = 1;
                        newTutoState = 7;
                    }
                if (Input.GetKeyDown(bBaixo))
                {
                    timerTransition = 1;
                    newTutoState = 7;
                }
                break;
            case 7:
                timerTransition -= Time.deltaTime * 3;
                // The instructions image is capped at half opacity while this prompt fades.
                float alphaObj = Mathf.Clamp(timerTransition, 0.0f, 0.5f);
                Color colorAux = instructions.color;
                colorAux.a = alphaObj;
                instructions.color = colorAux;
                if (timerTransition <= 0)
                    newTutoState = 9;
                break;
            case 8:
                timerTransition -= Time.deltaTime * 3;
                if (timerTransition <= 0)
                {
                    timerTransition = 0;
                    newTutoState = 2;
                    if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
                        GameObject.Find("MarcaDorB").GetComponent<Renderer>().enabled = true;
                }
                break;
        }
    }
}
