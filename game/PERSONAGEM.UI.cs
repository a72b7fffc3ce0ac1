/*
 * Moves the soul and the box it possesses each frame, tests the soul against a pixel mask, and
 * draws tutorial prompts and fades. Update calls Up during play. While the soul is free, Up steers
 * POStD by smoothed mouse, tap glides or joystick axes, and in detectPixel mode it first writes a
 * candidate to POStDtest for CheckPixels to test. While the soul possesses a box, Up hands input
 * to MoveAlvo. InOrOut switches between the two by swapping the box's textures, mass, friction and
 * PMOVE control. OnGUI turns transition and timerTransition into alpha values.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public partial class PERSONAGEM
{
    /// <summary>
    /// When the soul is free, this sphere-casts from the soul along the camera's forward axis
    /// against layer 8 only and possesses the best hit. When the soul is inside a box, it releases
    /// the box and puts the soul back at the box's screen point. The enter and leave branches must
    /// alternate, because each one swaps the same two textures.
    /// </summary>
    public virtual void InOrOut()
    {
        if (!onTarget)
        {
            Ray ray = new Ray(liveSoul.position, Camera.main.transform.TransformDirection(Vector3.forward));
            RaycastHit chosenHit = new RaycastHit();
            LayerMask mask = 1 << 8;
            RaycastHit[] targets = Physics.SphereCastAll(liveSoul.position, 0.3f, Camera.main.transform.TransformDirection(Vector3.forward), 100, mask);
            if (targets.Length > 0)
                chosenHit = targets[0];
            // Keeps the hit whose x is nearest a point shifted away from x 65. A soul at x 41
            // gives 41 - (65 - 41) / 2.4 = 31, so the hit closest to x 31 wins.
            for (int j = 0; j < targets.Length; j++)
                if (Mathf.Abs(liveSoul.position.x - (65 - liveSoul.position.x) / 2.4f - chosenHit.point.x) >
                    Mathf.Abs(liveSoul.position.x - (65 - liveSoul.position.x) / 2.4f - targets[j].point.x))
                    chosenHit = targets[j];

            // nao esta na frente de nenhuma caixa no mouse
            if (targets.Length == 0)
            {
                mouseTarget = false;
                mouseLastTarget = null;
            }
            else
            {
                RaycastHit hit = new RaycastHit();
                // A straight ray along the same axis takes priority over the sphere-cast pick
                // whenever it hits.
                if (Physics.Raycast(ray, out hit, 100, mask) && hit.transform)
                    chosenHit = hit;
                // Picking the transform stored in mouseLastTarget clears both mouse fields and
                // possesses nothing.
                if (chosenHit.transform)
                    if (mouseLastTarget == chosenHit.transform)
                    {
                        mouseTarget = false;
                        mouseLastTarget = null;
                    }
                    else
                    {
                        target = chosenHit.transform;
                        // Exchanging _Diffuse and _DetailMask on the first material marks the box
                        // as possessed. The leave branch and ExpulsoCaixa swap them back.
                        Texture tmpTex = target.GetComponent<Renderer>().materials[0].GetTexture("_Diffuse");
                        target.GetComponent<Renderer>().materials[0].SetTexture("_Diffuse", target.GetComponent<Renderer>().materials[0].GetTexture("_DetailMask"));
                        target.GetComponent<Renderer>().materials[0].SetTexture("_DetailMask", tmpTex);
                        target.GetComponent<Renderer>().materials[0].SetColor("_CrossColor", Color.white);
                        target.GetComponent<PMOVE>().IsControlled(true);
                        // A possessed box weighs 13 and slides with friction 0.2. Leaving restores
                        // tmpMass, which is 26, and friction 0.4.
                        target.GetComponent<Rigidbody>().mass = 13;
                        target.GetComponent<Collider>().material.dynamicFriction = 0.2f;
                        targetName = target.name;
                        onTarget = true;
                        Instantiate(partIn).SetParent(target, false);
                        currMousePos = Input.mousePosition;
                        lastMousePos = currMousePos;
                        PlayAudio("Entrar").transform.position = target.position;
                        s_goinside++;
                        // Outside scene 0 nothing happens here. In scene 0, a missing FIMTUTORIAL
                        // object makes Find return null, and the exception from SendMessage is
                        // swallowed.
                        try
                        {
                            if (SceneManager.GetActiveScene().buildIndex == 0)
                                GameObject.Find("FIMTUTORIAL").SendMessage("Possess");
                        }
                        catch (System.Exception) { }
                    }
            }
        }
        else
        {
            // expulsa caixa
            Texture tmpTex = target.GetComponent<Renderer>().materials[0].GetTexture("_DetailMask");
            target.GetComponent<Renderer>().materials[0].SetTexture("_DetailMask", target.GetComponent<Renderer>().materials[0].GetTexture("_Diffuse"));
            target.GetComponent<Renderer>().materials[0].SetTexture("_Diffuse", tmpTex);
            target.GetComponent<Renderer>().materials[0].SetColor("_CrossColor", Color.black);
            Instantiate(partOut).SetParent(target, false);
            PlayAudio("Sair").transform.position = target.position;
            target.GetComponent<PMOVE>().IsControlled(false);
            target.GetComponent<Rigidbody>().mass = tmpMass;
            target.GetComponent<Collider>().material.dynamicFriction = 0.4f;
            // POStD goes back to screen pixels at the box, and POStDold and POStDolder are set to
            // match it. The hold Up applies while MoveCursor runs therefore keeps the soul on the
            // box.
            Vector3 temp = Camera.main.WorldToScreenPoint(target.position);
            POStD.x = temp.x;
            POStD.y = temp.y;
            POStDold = POStD;
            POStDolder = POStD;
            pulou = false;
            targetName = string.Empty;
            target = null;
            onTarget = false;
            s_gooutside++;

            Cursor.visible = false;
            // MoveCursor puts the desktop pointer at the new POStD. Without this, the mouse
            // smoothing in Up would pull the soul back toward wherever the pointer was.
            StartCoroutine(MoveCursor());

            currMousePos = Input.mousePosition;
            lastMousePos = currMousePos;
        }
    }

    /// <summary>
    /// SmoothDamp's velocity, carried between frames and shared by both mouse branches of Up.
    /// </summary>
    private Vector2 dampVelocity;
    /// <summary>
    /// Smooth time in seconds passed to SmoothDamp; smaller values make the soul trail the pointer
    /// less.
    /// </summary>
    private float dampSmooth = 0.011f;

    /// <summary>
    /// Update calls this only during transition 1, after half a second, and in tutorial scenes only
    /// while tutoState is 7 through 19. The first block reads the possess or leave input and may
    /// call InOrOut. That call can change onTarget before the second block reads it in the same
    /// frame.
    /// </summary>
    public virtual void Up()
    {
        // Layout scale: at 1024 x 576 both factors are 1, and at 2048 x 1152 both are 2, so the
        // button rects below grow with the screen.
        float cursorX = 0.0009765625f * Screen.width;
        float cursorY = 0.0017361111f * Screen.height;

        // newTutoState stays 0 outside tutorial scenes. In tutorial scenes, prompt states 4 and
        // above stop this input from toggling possession.
        if (newTutoState < 4)
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                // On phones, a tap while possessing that falls outside both on-screen button rects
                // starts a glide. The tap becomes the end point, in screen pixels and in world
                // units, and the box becomes the start.
                if (onTarget && (Input.GetKeyDown(bEsquerda) || Input.GetMouseButtonDown(0)))
                {
                    Vector2 touch = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
                    Rect botao0Esq = new Rect(20 * cursorX, 470 * cursorY, 120 * cursorX + mobileControls[1].width * cursorX * 0.65f, mobileControls[1].width * cursorX * 0.75f);
                    Rect botao2Dir = new Rect(895 * cursorX, 460 * cursorY, mobileControls[2].width * cursorX * 0.65f, mobileControls[2].width * cursorX * 0.62f);

                    if (!botao0Esq.Contains(touch))
                        if (!botao2Dir.Contains(touch))
                        {
                            // newInitialPos and newFinalPos are screen pixels, as POStDtest is;
                            // startPosition and endPosition are world points.
                            newFinalPos.x = Input.mousePosition.x;
                            newFinalPos.y = Input.mousePosition.y;
                            endPosition.x = Camera.main.ScreenToWorldPoint(Input.mousePosition).x;
                            endPosition.y = Camera.main.ScreenToWorldPoint(Input.mousePosition).y;

                            Ray ray = new Ray(new Vector3(endPosition.x, endPosition.y, -5), Camera.main.transform.TransformDirection(Vector3.forward));
                            RaycastHit hit = new RaycastHit();
                            LayerMask mask = 1 << 8;
                            // The soul leaves only when the tap's ray misses every box or hits a
                            // box other than the one held. Tapping the held box keeps possession.
                            if (Physics.Raycast(ray, out hit, 100, mask))
                            {
                                if (target != hit.transform)
                                {
                                    newInitialPos.x = Camera.main.WorldToScreenPoint(target.position).x;
                                    newInitialPos.y = Camera.main.WorldToScreenPoint(target.position).y;
                                    startPosition.x = target.position.x;
                                    startPosition.y = target.position.y;
                                    InOrOut();
                                }
                            }
                            else
                            {
                                newInitialPos.x = Camera.main.WorldToScreenPoint(target.position).x;
                                newInitialPos.y = Camera.main.WorldToScreenPoint(target.position).y;
                                startPosition.x = target.position.x;
                                startPosition.y = target.position.y;
                                InOrOut();
                            }

                            startTime = Time.time;
                            // Glide time is the world distance divided by moveSpeed 20, so a
                            // 10-unit gap takes 0.5 s.
                            moveDuration = Vector3.Distance(startPosition, endPosition) / moveSpeed;
                        }
                }
            }
            else if (inputDevice == 0)
            {
                if (Input.GetMouseButtonDown(0))
                    InOrOut();
            }
            else if (Input.GetKeyDown(bEsquerda))
                InOrOut();

        if (onTarget == false)
        {
            cursorX = 0.0009765625f * Screen.width;
            cursorY = 0.0017361111f * Screen.height;

            currMousePos = Input.mousePosition;

            // In this mode each movement is first written to POStDtest, checked by CheckPixels,
            // and only then copied to POStD.
            if (detectPixel == true)
            {
                if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    POStDtest = POStD;
                    // newFinalPos equal to zero means no glide is running. The lerp runs in screen
                    // pixels. On arrival, newFinalPos is cleared and InOrOut tries to possess
                    // whatever lies under the soul.
                    if (newFinalPos != Vector2.zero)
                    {
                        movePercentage = (Time.time - startTime) / moveDuration;
                        POStDtest = Vector2.Lerp(new Vector2(newInitialPos.x, newInitialPos.y), new Vector2(newFinalPos.x, newFinalPos.y), movePercentage);
                        if (movePercentage >= 1)
                        {
                            newFinalPos = Vector2.zero;
                            InOrOut();
                        }
                    }

                    if (Input.GetKeyDown(bEsquerda) || Input.GetMouseButtonDown(0))
                    {
                        // The tap is in screen pixels, as POStDtest is.
                        newFinalPos.x = Input.mousePosition.x;
                        newFinalPos.y = Input.mousePosition.y;
                        newInitialPos = POStDtest;
                        startTime = Time.time;
                        // Duration is measured between the two screen points projected through the
                        // camera, then divided by moveSpeed.
                        moveDuration = Vector3.Distance(Camera.main.ScreenToWorldPoint(newInitialPos), Camera.main.ScreenToWorldPoint(newFinalPos)) / moveSpeed;
                    }
                }
                else if (inputDevice == 0)
                {
                    POStDtest = POStD;
                    Vector2 curTemp = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
                    // Follows the pointer with SmoothDamp capped at 4000 pixels per second; the
                    // branch without detectPixel allows 10000.
                    POStDtest = Vector2.SmoothDamp(POStDtest, curTemp, ref dampVelocity, dampSmooth, 4000.0f, Time.deltaTime);
                    // While MoveCursor is moving the pointer, the candidate is held at POStDolder.
                    if (movingCursor < 1)
                        POStDtest = POStDolder;
                    // With mouseTarget set, InOrOut fires once the soul is within 2 pixels of the
                    // pointer.
                    if (mouseTarget && Vector2.Distance(curTemp, POStD) < 2)
                    {
                        mouseTarget = false;
                        InOrOut();
                    }
                    // When the pointer is in the outer tenth on any side, the two stored mouse
                    // positions are made equal. On a 1920-wide screen that means x above 1728 or
                    // below 192.
                    if (Input.mousePosition.x > Screen.width * 0.9f ||
                        Input.mousePosition.x < Screen.width * 0.1f ||
                        Input.mousePosition.y > Screen.height * 0.9f ||
                        Input.mousePosition.y < Screen.height * 0.1f)
                    {
                        currMousePos = Input.mousePosition;
                        lastMousePos = currMousePos;
                    }
                }
                else
                {
                    POStDtest = POStD;
                    // Joystick speed is axis x deltaTime x speedCursor x 50 x cursorX. At full
                    // tilt, 60 fps, speedCursor 7 and a 1024-wide screen, that moves 350 / 60,
                    // about 5.8 pixels per frame.
                    POStDtest.x += Input.GetAxis("Horizontal_Joy") * Time.deltaTime * speedCursor * 50 * cursorX;
                    POStDtest.y += Input.GetAxis("Vertical_Joy") * Time.deltaTime * speedCursor * 50 * cursorY;
                }

                // On overlap, SairTela starts the death, and POStD still takes the candidate on
                // the next line.
                if (CheckPixels() == true)
                    SairTela();
                POStD = POStDtest;
            }
            else
            {
                if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    // Without detectPixel, the phone glide lerps between the world points
                    // startPosition and endPosition and writes the result straight into POStD.
                    if (newFinalPos != Vector2.zero)
                    {
                        movePercentage = (Time.time - startTime) / moveDuration;
                        POStD = Vector2.Lerp(new Vector2(startPosition.x, startPosition.y), new Vector2(endPosition.x, endPosition.y), movePercentage);
                        if (movePercentage >= 1)
                        {
                            newFinalPos = Vector2.zero;
                            InOrOut();
                        }
                    }

                    if (Input.GetKeyDown(bEsquerda) || Input.GetMouseButtonDown(0))
                    {
                        newFinalPos.x = Camera.main.ScreenToWorldPoint(Input.mousePosition).x;
                        newFinalPos.y = Camera.main.ScreenToWorldPoint(Input.mousePosition).y;
                        newInitialPos = POStD;
                        endPosition.x = Camera.main.ScreenToWorldPoint(Input.mousePosition).x;
                        endPosition.y = Camera.main.ScreenToWorldPoint(Input.mousePosition).y;
                        startPosition.x = POStD.x;
                        startPosition.y = POStD.y;
                        startTime = Time.time;
                        moveDuration = Vector3.Distance(startPosition, endPosition) / moveSpeed;
                    }
                }
                else if (inputDevice == 0)
                {
                    Vector2 curTemp = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
                    POStD = Vector2.SmoothDamp(POStD, curTemp, ref dampVelocity, dampSmooth, 10000.0f, Time.deltaTime);
                    if (movingCursor < 1)
                        POStD = POStDolder;
                    if (mouseTarget && Vector2.Distance(curTemp, POStD) < 2)
                    {
                        mouseTarget = false;
                        InOrOut();
                    }

                    if (Input.mousePosition.x > Screen.width * 0.9f ||
                        Input.mousePosition.x < Screen.width * 0.1f ||
                        Input.mousePosition.y > Screen.height * 0.9f ||
                        Input.mousePosition.y < Screen.height * 0.1f)
                    {
                        currMousePos = Input.mousePosition;
                        lastMousePos = currMousePos;
                    }
                }
                else
                {
                    POStD.x += Input.GetAxis("Horizontal_Joy") * Time.deltaTime * speedCursor * 50 * cursorX;
                    POStD.y += Input.GetAxis("Vertical_Joy") * Time.deltaTime * speedCursor * 50 * cursorY;
                }
            }

            // Unless moverTela is set, POStD stays in the inner 96% of the screen. On a 1000 x 500
            // screen, x stays between 20 and 980 and y between 10 and 490.
            if (!moverTela)
            {
                POStD.x = Mathf.Clamp(POStD.x, Screen.width * 0.02f, Screen.width * 0.98f);
                POStD.y = Mathf.Clamp(POStD.y, Screen.height * 0.02f, Screen.height * 0.98f);
            }
            POStDold = POStD;
        }
        else
        {
            // While possessing, phones read the button touches only more than 2 seconds into the
            // level during transition 1, and in a tutorial only while tutoState is 7 through 19.
            // Other platforms call MoveAlvo(0), which reads the axes and keys itself.
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                if (onTarget && Time.timeSinceLevelLoad > 2 && transition == 1)
                    if (tutorialScene == false || (tutoState > 6 && tutoState < 20))
                    {
                        cursorX = 0.0009765625f * Screen.width;
                        cursorY = 0.0017361111f * Screen.height;

                        Rect botao0Esq = new Rect(20 * cursorX, 470 * cursorY, mobileControls[0].width * cursorX * 0.65f, mobileControls[0].width * cursorX * 0.75f);
                        Rect botao1Esq = new Rect(120 * cursorX, 470 * cursorY, mobileControls[1].width * cursorX * 0.65f, mobileControls[1].width * cursorX * 0.75f);
                        Rect botao2Dir = new Rect(895 * cursorX, 460 * cursorY, mobileControls[2].width * cursorX * 0.65f, mobileControls[2].width * cursorX * 0.62f);
                        bool tocado = false;
                        int i = 0;
                        // Every touch is tested, so one touch can push left or right while another
                        // jumps in the same frame. MoveAlvo(1) pushes left, 2 pushes right and 3
                        // jumps.
                        for (; i < Input.touches.Length; i++)
                        {
                            // Touch y is flipped to a top-left origin to match the button rects.
                            Vector2 touch = new Vector2(Input.touches[i].position.x, Screen.height - Input.touches[i].position.y);
                            if (botao0Esq.Contains(touch))
                                MoveAlvo(1);
                            else if (botao1Esq.Contains(touch))
                                MoveAlvo(2);
                            if (botao2Dir.Contains(touch))
                            {
                                tocado = true;
                                MoveAlvo(3);
                            }
                            else
                                tocado = false;
                        }
                    }
            }
            else
                MoveAlvo(0);

            if (!moverTela)
            {
                POStD.x = Mathf.Clamp(POStD.x, Screen.width * 0.02f, Screen.width * 0.98f);
                POStD.y = Mathf.Clamp(POStD.y, Screen.height * 0.02f, Screen.height * 0.98f);
            }
        }
    }

    /// <summary>
    /// Returns true when the soul's sprite tex overlaps the mask mapaPixel. It copies the tex-sized
    /// block of mapaPixel under POStDtest and looks for an index where both have red above 0.5. Up
    /// calls it only in detectPixel mode, which is also the only case in which Start captures
    /// camRect.
    /// </summary>
    public virtual bool CheckPixels()
    {
        float cursorX = 0.0009765625f * Screen.width;
        float cursorY = 0.0017361111f * Screen.height * camRect.height;

        Vector3 pos = new Vector3(POStDtest.x, POStDtest.y, -5);

        // Converts screen pixels to mask pixels, centred on the sprite. At 2048 wide, cursorX is
        // 2, so POStDtest.x 1000 with a 32-wide tex gives x = 500 - 16 = 484.
        int x = Mathf.FloorToInt(pos.x / cursorX - tex.width * 0.5f);
        // y mirrors the position within the viewport. With a full-screen camRect and Screen.height
        // 1152, cursorY is 2, so pos.y 600 with a 32-high tex gives 576 - (300 - 16) - 32 = 260.
        int y = Mathf.FloorToInt(Screen.height * (camRect.height + camRect.y) / cursorY - (pos.y / cursorY - tex.height * 0.5f) - tex.height);

        // These clamps slide the block inward at the edges instead of shrinking it. GetPixels
        // therefore reads a tex-sized block inside mapaPixel, as long as tex is no larger than the
        // mask.
        if (y < 0)
            y = 0;
        if (x < 0)
            x = 0;
        if (y + tex.height > mapaPixel.height)
            y = mapaPixel.height - tex.height;
        if (x + tex.width > mapaPixel.width)
            x = mapaPixel.width - tex.width;

        int sizeX = Mathf.FloorToInt(tex.width);
        int sizeY = Mathf.FloorToInt(tex.height);

        Color[] map = mapaPixel.GetPixels(x, y, sizeX, sizeY);
        // A new texture every call; texMapa holds only the latest one, and the one before is
        // destroyed.
        Texture2D mapa = new Texture2D(sizeX, sizeY);
        mapa.SetPixels(map);
        mapa.Apply();
        if (texMapa) Destroy(texMapa);
        texMapa = mapa;

        Color[] texPlayerCp = mapa.GetPixels();
        bool vazio = true;
        // The first pass only asks whether the block has any red. The second compares the two
        // arrays index by index, which lines up because both hold sizeX x sizeY pixels in the same
        // order.
        for (int i = 0; i < texPlayerCp.Length; i++)
            if (texPlayerCp[i].r > 0.5f)
                vazio = false;

        if (!vazio)
        {
            Color[] mapPersonagem = tex.GetPixels();
            for (int i = 0; i < texPlayerCp.Length; i++)
                if (texPlayerCp[i].r > 0.5f && mapPersonagem[i].r > 0.5f)
                    return true;
        }

        return false;
    }

    /// <summary>
    /// Kills the free soul. It counts a death, adds the level time to s_time and sets transition 6.
    /// Because dead is set, Update then shrinks the soul and reloads the scene after 3 seconds. The
    /// death sound is placed 3 units in front of the camera at POStD.
    /// </summary>
    public virtual void SairTela()
    {
        // desaparece a caixa
        Cursor.visible = false;
        dead = true;
        s_deaths++;
        s_time += Time.timeSinceLevelLoad;
        transition = 6;
        timerTransition = 0;
        POSinit = POStD;
        pulou = false;
        targetName = string.Empty;
        target = null;
        onTarget = false;
        restartFade = true;
        PlayAudio("Morrer").transform.position = Camera.main.ScreenToWorldPoint(new Vector3(POStD.x, POStD.y, 3));
    }

    /// <summary>
    /// Forwards to SairCaixa only while no fade is running, that is, while restartFade is false.
    /// </summary>
    public virtual void SairCaixaChamada()
    {
        if (restartFade == false)
            SairCaixa(target);
    }

    /// <summary>
    /// Ends a life from inside a box without touching possession or POStD; MoveCursor still
    /// realigns the pointer. s_deaths and s_time grow on every call, but transition and restartFade
    /// are set only the first time transition reaches 6.
    /// </summary>
    public virtual void SairCaixa(Transform newTarg)
    {
        // desaparece a caixa
        Cursor.visible = false;
        dead = true;
        s_deaths++;
        s_time += Time.timeSinceLevelLoad;
        timerTransition = 0;
        StartCoroutine(MoveCursor());
        if (transition != 6)
        {
            transition = 6;
            restartFade = true;
        }
    }

    /// <summary>
    /// Lets the box newTarg throw the soul out. Nothing happens while dead or when newTarg is not
    /// the held box. The rest mirrors InOrOut's leave branch, without the leave sound.
    /// </summary>
    public virtual void ExpulsoCaixa(Transform newTarg)
    {
        if (dead == true) return;

        if (onTarget == true && target == newTarg)
        {
            Cursor.visible = false;
            Texture txtAux = target.GetComponent<Renderer>().materials[0].GetTexture("_DetailMask");
            target.GetComponent<Renderer>().materials[0].SetTexture("_DetailMask", target.GetComponent<Renderer>().materials[0].GetTexture("_Diffuse"));
            target.GetComponent<Renderer>().materials[0].SetTexture("_Diffuse", txtAux);
            target.GetComponent<Renderer>().materials[0].SetColor("_CrossColor", Color.black);
            Instantiate(partOut).SetParent(target, false);
            target.GetComponent<PMOVE>().IsControlled(false);
            target.GetComponent<Rigidbody>().mass = tmpMass;
            target.GetComponent<Collider>().material.dynamicFriction = 0.4f;

            Vector3 vecAux = Camera.main.WorldToScreenPoint(target.position);
            POStD.x = vecAux.x;
            POStD.y = vecAux.y;
            POStDold = POStD;
            POStDolder = POStD;
            pulou = false;
            targetName = string.Empty;
            target = null;
            onTarget = false;
            s_gooutside++;
            Cursor.visible = false;
            StartCoroutine(MoveCursor());
            currMousePos = Input.mousePosition;
            lastMousePos = currMousePos;
        }
    }

    public virtual void OnGUI()
    {
        // Scale factors for this drawing: at 1920 x 1080 both are about 1.
        float cursorX = 0.00052083336f * Screen.width;
        float cursorY = 0.0009259259f * Screen.height;

        // Prompts are drawn only while newTutoState is above 0, which happens only in tutorial
        // scenes. Each prompt sets GUI.color's alpha to timerTransition, which Tutorial raises or
        // lowers, so the prompt fades with it.
        if (newTutoState > 0)
        {
            Vector3 sch = liveSoul.position;
            sch.y = sch.y + 1;
            Vector3 Av = Camera.main.WorldToScreenPoint(sch);
            Texture2D tutoSoulA = tutoTexture[0];

            if (newTutoState == 8)
                if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
                { 
                    GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, timerTransition);
                    tutoSoulA = tutoTexture[17];
                    Av = Camera.main.WorldToScreenPoint(GameObject.Find("MarcaDorA").transform.position + Vector3.up);
                    // Rect y is flipped because WorldToScreenPoint counts from the bottom while
                    // GUI counts from the top.
                    GUI.DrawTexture(new Rect(Av.x - tutoSoulA.width * cursorY * 0.25f, Screen.height - (Av.y - tutoSoulA.height * cursorY * 0.75f) - tutoSoulA.height * cursorY, tutoSoulA.width * cursorY * 0.5f, tutoSoulA.height * cursorY * 0.5f), tutoSoulA);
                }

            // For newTutoState 1, the texture depends on input: device 2 and device 1 use
            // tutoTexture[8], phones use [17] placed at MarcaDorA, and the mouse uses [0]. Device
            // 2 is tested before the phone check, so it wins on any platform.
            if (newTutoState == 1 && inputDevice == 2)
            {
                GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, timerTransition);
                tutoSoulA = tutoTexture[8];
                GUI.DrawTexture(new Rect(Av.x - tutoSoulA.width * cursorX * 0.4f, Screen.height - (Av.y - tutoSoulA.height * cursorY * 0.5f) - tutoSoulA.height * cursorY, tutoSoulA.width * cursorX * 0.8f, tutoSoulA.height * cursorY * 0.8f), tutoSoulA);
            }
            else
            {
                if (newTutoState == 1)
                    if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) 
                    {
                        GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, timerTransition);
                        tutoSoulA = tutoTexture[17];
                        Av = Camera.main.WorldToScreenPoint(GameObject.Find("MarcaDorA").transform.position + Vector3.up);
                        GUI.DrawTexture(new Rect(Av.x - tutoSoulA.width * cursorY * 0.25f, Screen.height - (Av.y - tutoSoulA.height * cursorY * 0.75f) - tutoSoulA.height * cursorY, tutoSoulA.width * cursorY * 0.5f, tutoSoulA.height * cursorY * 0.5f), tutoSoulA);
                    }
                    else if (newTutoState == 1 && inputDevice == 1)
                    {
                        GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, timerTransition);
                        tutoSoulA = tutoTexture[8];
                        GUI.DrawTexture(new Rect(Av.x - tutoSoulA.width * cursorX * 0.4f, Screen.height - (Av.y - tutoSoulA.height * cursorY * 0.5f) - tutoSoulA.height * cursorY, tutoSoulA.width * cursorX * 0.8f, tutoSoulA.height * cursorY * 0.8f), tutoSoulA);
                    }
                    else if (newTutoState == 1)
                    {
                        GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, timerTransition);
                        tutoSoulA = tutoTexture[0];
                        GUI.DrawTexture(new Rect(Av.x - tutoSoulA.width * cursorX * 0.5f, Screen.height - (Av.y - tutoSoulA.height * cursorY * 0.4f) - tutoSoulA.height * cursorY, tutoSoulA.width * cursorX, tutoSoulA.height * cursorY), tutoSoulA);
                    }
            }

            if (newTutoState == 2 || newTutoState == 3)
                if (inputDevice == 2)
                {
                    GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, timerTransition);
                    Texture2D tutoSoulC = tutoTexture[10];
                    GUI.DrawTexture(new Rect(Av.x - tutoSoulC.width * cursorX * 0.4f, Screen.height - (Av.y - tutoSoulC.height * cursorY * 0.5f) - tutoSoulC.height * cursorY, tutoSoulC.width * cursorX * 0.8f, tutoSoulC.height * cursorY * 0.8f), tutoSoulC);
                }
                else if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) 
                {
                    GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, timerTransition);
                    tutoSoulA = tutoTexture[18];
                    Av = Camera.main.WorldToScreenPoint(GameObject.Find("MarcaDorB").transform.position + Vector3.up);
                    GUI.DrawTexture(new Rect(Av.x - tutoSoulA.width * cursorY * 0.12f, Screen.height - (Av.y - tutoSoulA.height * cursorY * 0.65f) - tutoSoulA.height * cursorY, tutoSoulA.width * cursorY * 0.5f, tutoSoulA.height * cursorY * 0.5f), tutoSoulA);
                }
                else if (inputDevice == 1)
                {
                    GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, timerTransition);
                    // Joystick prompts in states 2 and 3 are capped at alpha 0.8.
                    GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, Mathf.Clamp(GUI.color.a, 0.0f, 0.8f));
                    Texture2D tutoSoulC = tutoTexture[10];
                    GUI.DrawTexture(new Rect(Av.x - tutoSoulC.width * cursorX * 0.4f, Screen.height - (Av.y - tutoSoulC.height * cursorY * 0.5f) - tutoSoulC.height * cursorY, tutoSoulC.width * cursorX * 0.8f, tutoSoulC.height * cursorY * 0.8f), tutoSoulC);
                }
                else
                {
                    GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, timerTransition);
                    Texture2D tutoSoulC = tutoTexture[2];
                    GUI.DrawTexture(new Rect(Av.x - tutoSoulC.width * cursorX * 0.5f, Screen.height - (Av.y - tutoSoulC.height * cursorY * 0.4f) - tutoSoulC.height * cursorY, tutoSoulC.width * cursorX, tutoSoulC.height * cursorY), tutoSoulC);
                }

            // States 4 to 7 anchor the prompt one unit above the held box, so target must be set.
            // Phones are the exception: they draw nothing in states 4 and 5 and use MarcaDorB in
            // states 6 and 7.
            if (newTutoState == 4 || newTutoState == 5)
                if (inputDevice == 2)
                {
                    sch = target.position;
                    sch.y = sch.y + 1;
                    Av = Camera.main.WorldToScreenPoint(sch);
                    GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, timerTransition);
                    tutoSoulA = tutoTexture[8];
                    GUI.DrawTexture(new Rect(Av.x - tutoSoulA.width * cursorX * 0.4f, Screen.height - (Av.y - tutoSoulA.height * cursorY * 0.5f) - tutoSoulA.height * cursorY, tutoSoulA.width * cursorX * 0.8f, tutoSoulA.height * cursorY * 0.8f), tutoSoulA);
                }
                else if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
                }
                else if (inputDevice == 1)
                {
                    sch = target.position;
                    sch.y = sch.y + 1;
                    Av = Camera.main.WorldToScreenPoint(sch);
                    GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, timerTransition);
                    tutoSoulA = tutoTexture[8];
                    GUI.DrawTexture(new Rect(Av.x - tutoSoulA.width * cursorX * 0.4f, Screen.height - (Av.y - tutoSoulA.height * cursorY * 0.5f) - tutoSoulA.height * cursorY, tutoSoulA.width * cursorX * 0.8f, tutoSoulA.height * cursorY * 0.8f), tutoSoulA);
                }
                else
                {
                    sch = target.position;
                    sch.y = sch.y + 1;
                    Av = Camera.main.WorldToScreenPoint(sch);
                    GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, timerTransition);
                    tutoSoulA = tutoTexture[4];
                    GUI.DrawTexture(new Rect(Av.x - tutoSoulA.width * cursorX * 0.4f, Screen.height - (Av.y - tutoSoulA.height * cursorY * 0.5f) - tutoSoulA.height * cursorY, tutoSoulA.width * cursorX * 0.8f, tutoSoulA.height * cursorY * 0.8f), tutoSoulA);
                }

            if (newTutoState == 6 || newTutoState == 7)
                if (inputDevice == 2)
                {
                    sch = target.position;
                    sch.y = sch.y + 1;
                    Av = Camera.main.WorldToScreenPoint(sch);
                    GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, timerTransition);
                    tutoSoulA = tutoTexture[12];
                    GUI.DrawTexture(new Rect(Av.x - tutoSoulA.width * cursorX * 0.4f, Screen.height - (Av.y - tutoSoulA.height * cursorY * 0.5f) - tutoSoulA.height * cursorY, tutoSoulA.width * cursorX * 0.8f, tutoSoulA.height * cursorY * 0.8f), tutoSoulA);
                }
                else if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) 
                {
                    GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, timerTransition);
                    tutoSoulA = tutoTexture[18];
                    Av = Camera.main.WorldToScreenPoint(GameObject.Find("MarcaDorB").transform.position + Vector3.up);
                    GUI.DrawTexture(new Rect(Av.x - tutoSoulA.width * cursorY * 0.12f, Screen.height - (Av.y - tutoSoulA.height * cursorY * 0.65f) - tutoSoulA.height * cursorY, tutoSoulA.width * cursorY * 0.5f, tutoSoulA.height * cursorY * 0.5f), tutoSoulA);
                }
                else if (inputDevice == 1)
                {
                    sch = target.position;
                    sch.y = sch.y + 1;
                    Av = Camera.main.WorldToScreenPoint(sch);
                    GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, timerTransition);
                    tutoSoulA = tutoTexture[12];
                    GUI.DrawTexture(new Rect(Av.x - tutoSoulA.width * cursorX * 0.4f, Screen.height - (Av.y - tutoSoulA.height * cursorY * 0.5f) - tutoSoulA.height * cursorY, tutoSoulA.width * cursorX * 0.8f, tutoSoulA.height * cursorY * 0.8f), tutoSoulA);
                }
                else
                {
                    sch = target.position;
                    sch.y = sch.y + 1;
                    Av = Camera.main.WorldToScreenPoint(sch);
                    GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, timerTransition);
                    tutoSoulA = tutoTexture[5];
                    GUI.DrawTexture(new Rect(Av.x - tutoSoulA.width * cursorX * 0.4f, Screen.height - (Av.y - tutoSoulA.height * cursorY * 0.5f) - tutoSoulA.height * cursorY, tutoSoulA.width * cursorX * 0.8f, tutoSoulA.height * cursorY * 0.8f), tutoSoulA);
                }
        }

        // White fade by transition: 4 sets alpha 1, 5 sets 1 - 0.2 x timer (0.5 at 2.5 s), and 9
        // paints a white texture over the whole screen. The chain below can still overwrite these
        // alphas.
        if (transition == 4)
            whiteBG.color = new Color(whiteBG.color.r, whiteBG.color.g, whiteBG.color.b, 1);
        if (transition == 5)
            whiteBG.color = new Color(whiteBG.color.r, whiteBG.color.g, whiteBG.color.b, 1.0f - (timerTransition * 0.2f));
        if (transition == 9)
        {
            GUI.color = Color.white;
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), whiteBG.texture);
        }

        // Only the first matching case applies. A death with restartFade goes opaque as timer - 1,
        // from 0 at 1 s to 1 at 2 s. A win off the last stage fades in from 2.2 s and shows the
        // exit phrase from 3.2 s. The intro clears as 2 - timer, while the entry phrase fades as 1
        // - timer.
        if (transition == 6 && restartFade)
            whiteBG.color = new Color(whiteBG.color.r, whiteBG.color.g, whiteBG.color.b, (timerTransition - 1) * 1);
        else if (transition == 3 && restartFade)
        {
            whiteBG.color = new Color(whiteBG.color.r, whiteBG.color.g, whiteBG.color.b, (timerTransition - 2.2f) * 1);
            phraseExit.alpha = (timerTransition - 3.2f) * 1;
        }
        else if (transition == 3 && PlayerPrefs.GetInt("fIN") == 1)
            whiteBG.color = new Color(whiteBG.color.r, whiteBG.color.g, whiteBG.color.b, timerTransition * 0.6f);
        else if (transition == 3 && isLastStage)
            whiteBG.color = new Color(whiteBG.color.r, whiteBG.color.g, whiteBG.color.b, (timerTransition - 2.2f) * 1);
        else if (transition == 3)
            whiteBG.color = new Color(whiteBG.color.r, whiteBG.color.g, whiteBG.color.b, timerTransition * 0.6f);
        else if (transition < 6 && restartFade)
        {
            whiteBG.color = new Color(whiteBG.color.r, whiteBG.color.g, whiteBG.color.b, (2 - timerTransition) * 1);
            if (!dead)
                phraseEnter.alpha = (1 - timerTransition) * 1;
        }
        else if (transition == 7)
            whiteBG.color = new Color(whiteBG.color.r, whiteBG.color.g, whiteBG.color.b, 1 - timerTransition);
        else if (transition == 8)
            whiteBG.color = new Color(whiteBG.color.r, whiteBG.color.g, whiteBG.color.b, timerTransition * 0.8f);

        // On phones, holding any key prints its key code at the top-left.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            if (Input.anyKey)
                GUILayout.Label("Botao " + Event.current.keyCode);
    }

    public virtual void GetOuyaButtons()
    {
    }

    /// <summary>
    /// Pushes the held box along x and makes it jump. It does nothing without a target or while the
    /// box's PMOVE reports colidindo. Forces are scaled by the box's mass, so a push gives the same
    /// acceleration at mass 13 or 26. For example, axis 1 at 60 fps with mass 13 gives 13 x 5 x 70
    /// / 60, about 76.
    /// </summary>
    public virtual void MoveAlvo(int id)
    {
        if (!target)
            return;

        if (target && target.GetComponent<PMOVE>().colidindo == true)
            return;

        // Phone buttons 1 and 2 push left and right with factor 60; the axis branches below use
        // 70.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            if (id == 1)
                target.GetComponent<Rigidbody>().AddForce(new Vector3(-1 * Time.deltaTime * target.GetComponent<Rigidbody>().mass * speed * 60.0f, 0, 0));
            else if (id == 2)
                target.GetComponent<Rigidbody>().AddForce(new Vector3(1 * Time.deltaTime * target.GetComponent<Rigidbody>().mass * speed * 60.0f, 0, 0));

        if (inputDevice == 0)
        {
            // Friction drops to 0.2 while the axis is held and returns to 0.4 on release.
            if (Input.GetAxisRaw("Horizontal_Depricated") != 0)
                target.GetComponent<Collider>().material.dynamicFriction = 0.2f;
            else
                target.GetComponent<Collider>().material.dynamicFriction = 0.4f;
            target.GetComponent<Rigidbody>().AddForce(new Vector3(Input.GetAxis("Horizontal_Depricated") * Time.deltaTime * target.GetComponent<Rigidbody>().mass * speed * 70.0f, 0, 0));
        }
        else if (Input.GetAxisRaw("Horizontal_Joy") != 0)
        {
            target.GetComponent<Collider>().material.dynamicFriction = 0.2f;
            target.GetComponent<Rigidbody>().AddForce(new Vector3(Input.GetAxis("Horizontal_Joy") * Time.deltaTime * target.GetComponent<Rigidbody>().mass * speed * 70.0f, 0, 0));
        }
        else
        {
            target.GetComponent<Collider>().material.dynamicFriction = 0.4f;
            target.GetComponent<Rigidbody>().AddForce(new Vector3(Input.GetAxis("Horizontal_Joy") * Time.deltaTime * target.GetComponent<Rigidbody>().mass * speed * 70.0f, 0, 0));
        }

        // The jump input is bBaixo on devices 1 and 2, up or w on device 0, or phone button 3. A
        // jump also needs vertical speed between -10 and 10, x scale below 4, and PMOVE.PodePular.
        if ((Input.GetKeyDown(bBaixo) && (inputDevice == 1 || inputDevice == 2)) || (((Input.GetKeyDown("up") || Input.GetKeyDown("w")) && inputDevice == 0) || id == 3))
            if (target.GetComponent<Rigidbody>().velocity.y < 10 && target.GetComponent<Rigidbody>().velocity.y > -10 && target.localScale.x < 4)
                if (target.GetComponent<PMOVE>().PodePular() == true)
                {
                    timerPulo = 0;
                    s_jumps++;
                    PlayAudio("Pular").transform.position = target.position;
                    // If the box is rising faster than 2, this adds 5, so 3 becomes 8. Otherwise
                    // vertical speed is set to 5, so -4 becomes 5.
                    if (target.GetComponent<Rigidbody>().velocity.y > 2)
                    {
                        float yTemp = target.GetComponent<Rigidbody>().velocity.y + 5;
                        Vector3 auxTempV = target.GetComponent<Rigidbody>().velocity;
                        auxTempV.y = yTemp;
                        target.GetComponent<Rigidbody>().velocity = auxTempV;
                    }
                    else
                    {
                        Vector3 auxTempV = target.GetComponent<Rigidbody>().velocity;
                        auxTempV.y = 5;
                        target.GetComponent<Rigidbody>().velocity = auxTempV;
                    }
                }
    }

    /// <summary>
    /// Clears puloTuto and pulou and restarts timerPulo. Tutorial's states 501 and 6 wait for
    /// puloTuto to be false.
    /// </summary>
    public virtual void PuloFalso()
    {
        if (puloTuto == true) puloTuto = false;
        if (pulou) pulou = false;
        timerPulo = 0;
    }
}
