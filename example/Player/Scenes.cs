// The Player's scenes, built in code: every object that the scripts find by name or tag, with the
// components and the values that a scene's inspector would set. Art is blank placeholders.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builders run inside Engine.LoadScene while it is loading, so behaviours added here get Awake
/// only after the whole scene exists. That lets an Awake find objects created after it by name or
/// tag.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// The camera sits at x 50, y 3 with an orthographic half-height of 5.62 world units. It
    /// therefore sees from about y -2.6 to y 8.6.
    /// </summary>
    public const float CameraX = 50, CameraY = 3, CameraSize = 5.62f;
    /// <summary>Screen rows above this (y from the bottom) are red wall pixels of mapaPixel.</summary>
    public const int WallFromY = 540;

    public static void Register()
    {
        // These are build indices 0 to 3, and the Player's "scene NAME" command looks names up in
        // this order.
        Engine.Scenes = new[] { "Password", "DemoMainMenu", "Tutorial", "Stage" };
        Engine.Build = Build;
        // Sounds and buttons are registered once per run, before any scene. LoadScene does not
        // clear resources (only Reset does), so Resources.Load still finds them after every scene
        // change.
        foreach (var sound in new[] { "Cursor Entra Caixa", "Cursor Sai Caixa", "Caixa Pulo", "Troca Fase", "Vence Especial", "Caixa Morte", "MapProgress" })
            Engine.Register(sound, With<AudioSource>(Prefab(sound)).gameObject);
        foreach (var button in new[] { "Botao Esquerda", "Botao Direita", "Botao Jump" })
            Engine.Register(button, Blank(button, 128, 128));
    }

    /// <summary>
    /// Index 2 builds the tutorial and 3 the full stage. Other indices never arrive, because
    /// LoadScene rejects any index outside Scenes first.
    /// </summary>
    static void Build(int index)
    {
        if (index == 0) Password();
        else if (index == 1) Menu();
        else Stage(index == 2);
    }

    static void Password()
    {
        With<Text>(new GameObject("Placeholder")).text = "Password";
        With<InputField>(new GameObject("InputField"));
        // The Password scene's images start disabled.
        With<Image>(new GameObject("Image")).enabled = false;
        var button = new GameObject("Button");
        With<Image>(button).enabled = false;
        With<PasswordManager>(button);
        With<CanvasSceneButtons>(new GameObject("Canvas"));
    }

    static void Menu()
    {
        Camera();
        Ground();
        var menu = new GameObject("MENUINICIAL");
        With<MENUINICIAL>(menu);
        With<InputControl>(menu);
        With<GUITexture>(new GameObject("WhiteFade")).texture = Blank("WhiteFade", 4, 4);
        // Four boxes stand at x 44, 48, 52 and 56. Each is named "CAIXA" and tagged "Caixas", so a
        // lookup by tag gets all four and GameObject.Find("CAIXA") gets the first live one.
        for (int i = 0; i < 4; i++) Box("CAIXA", 44 + 4 * i, 10).tag = "Caixas";
        // The soul is a prefab outside the scene. Its children become prefab parts too (see
        // Child), so nothing in it runs until it is instantiated.
        Transform soul = Prefab("Soul Menu").transform;
        With<ParticleSystem>(Child(soul, "P_Alma"));
        With<Renderer>(soul.Find("P_Alma").gameObject);
        With<MeshRenderer>(Child(soul, "Quad"));
        // partIn is scaled 3 and partOut 1 (see Particles), and both demo characters share these
        // two prefabs.
        Transform partIn = Particles("partIn", EmissionCurveAnimation.Type.In), partOut = Particles("partOut", EmissionCurveAnimation.Type.Out);
        foreach (var x in new[] { 46f, 54f })
        {
            // Two demo characters stand at x 46 and x 54. The second gets the " (1)" name, the way
            // Unity names duplicates.
            var demo = With<PERSONAGEM1>(new GameObject(x < 50 ? "PERSONAGEM1" : "PERSONAGEM1 (1)"));
            demo.transform.position = new Vector3(x, 1.5f, 0);
            demo.tex = Blank("soul", 16, 16);
            demo.part = partIn;
            demo.partOut = partOut;
            demo.soul = soul;
        }
        With<ButtonsContent>(new GameObject("ButtonsContent"));
        var runes = With<RuneMaker>(new GameObject("Runes"));
        // The runes are 26 sprites named "A" to "Z".
        runes.runes = Enumerable.Range(0, 26).Select(i => new Sprite { name = ((char)('A' + i)).ToString() }).ToArray();
        runes.rune = With<Image>(Prefab("Rune")).gameObject;
        runes.inscription = "Alma";
        var slides = With<SpriteBGAnimation>(new GameObject("Background"));
        // The background textures are made in the order 3, 1, 4, 2 and carry those numbers in
        // their names.
        slides.imagens = new[] { 3, 1, 4, 2 }.Select(n => Blank("bg (" + n + ")", 4, 4)).ToArray();
        With<GUITexture>(Child(slides.transform, "First"));
        With<GUITexture>(Child(slides.transform, "Second"));
        var video = With<VideoBGPlayback>(new GameObject("Video"));
        With<MeshRenderer>(video.gameObject);
        With<AudioSource>(video.gameObject);
        video.playAudio = true;
        With<JUKEBOX>(new GameObject("JUKEBOX"));
    }

    /// <summary>Scene 2 (the tutorial) and scene 3 (the last stage): boxes between x 45 and the portal at x 56.</summary>
    static void Stage(bool tutorial)
    {
        Camera();
        Ground();
        var p = With<PERSONAGEM>(new GameObject("PERSONAGEM"));
        With<InputControl>(p.gameObject);
        p.tutorialScene = tutorial;
        // detectPixel makes PERSONAGEM read mapaPixel, which is built by Walls below.
        p.detectPixel = true;
        p.tex = Blank("soul", 16, 16);
        p.mapaPixel = Walls();
        // The tutorial uses 19 blank textures of 64 by 32 pixels.
        p.tutoTexture = Enumerable.Range(0, 19).Select(i => Blank("tuto " + i, 64, 32)).ToArray();
        Transform soul = Prefab("Soul").transform;
        With<ParticleSystem>(Child(soul, "P_Point"));
        With<ParticleSystem>(Child(soul, "P_Border"));
        With<MeshRenderer>(Child(soul, "P_Circle"));
        p.soul = soul;
        p.partIn = Particles("partIn", EmissionCurveAnimation.Type.In);
        p.partOut = Particles("partOut", EmissionCurveAnimation.Type.Out);

        With<CanvasGroup>(new GameObject("PhraseA"));
        // Only PhraseA shows at first.
        With<CanvasGroup>(new GameObject("PhraseB")).alpha = 0;
        With<GUITexture>(new GameObject("WhiteFade")).texture = Blank("WhiteFade", 4, 4);
        With<Image>(new GameObject("Instructions"));
        var end = With<CanvasGroup>(new GameObject("EndScreen"));
        // The end screen starts invisible and lets clicks pass until something raises its alpha
        // and blocksRaycasts.
        end.alpha = 0;
        end.blocksRaycasts = false;
        With<ParticleSystem>(new GameObject("P_Vertical"));
        With<ParticleSystem>(new GameObject("P_Vortex"));
        // The portal is a trigger at x 56 with height 2, so it spans y 0 to 2. PMOVE's
        // OnTriggerEnter sends SHUTDOWN when a possessed box enters it.
        var portal = With<Collider>(new GameObject("PortalPosition"));
        portal.isTrigger = true;
        portal.transform.position = new Vector3(56, 1, 0);
        portal.transform.localScale = new Vector3(1, 2, 1);

        // Boxes weigh 26 here. The tutorial has one box at x 49; the last stage adds a second at x
        // 45.
        With<PMOVE>(Box("CAIXA", 49, 26));
        if (!tutorial) With<PMOVE>(Box("CAIXA 2", 45, 26));
        var tile = new GameObject("Tile");
        // The tile sits above the portal at y 2.5 and swaps to its lit texture when its target box
        // is near.
        tile.transform.position = new Vector3(56, 2.5f, 0);
        With<MeshRenderer>(tile).material.mainTexture = Blank("tile", 4, 4);
        var hover = With<HoverTargetEffect>(tile);
        hover.alternateTexture = Blank("tile lit", 4, 4);
        hover.TargetName("CAIXA");
        hover.ParticleSys(With<ParticleSystem>(tile));
        var distance = With<AudioSource>(new GameObject("Distancia Caixa Final Fase"));
        // At SoundFadeOut's default speed of 1 volume unit a second, a volume of 0.45 falls to
        // zero in 0.45 s, which is 27 frames.
        distance.volume = 0.45f;
        distance.Play();
        With<SoundFadeOut>(distance.gameObject);
        With<CanvasSceneButtons>(new GameObject("Canvas"));
        var progress = With<StageProgress>(new GameObject("StageProgress"));
        progress.border = With<Animator>(Prefab("border")).gameObject;
        progress.fill = With<Animator>(Prefab("fill")).gameObject;
        // The spawner goes on the fill prefab, whose Animator drives it.
        With<AnimationAudioSpawner>(progress.fill);
        if (tutorial)
            foreach (var mark in new[] { "MarcaDorA", "MarcaDorB" })
            {
                var m = With<MeshRenderer>(new GameObject(mark));
                // The tutorial marks are hidden renderers at x 49 and x 53, and they serve only as
                // positions.
                m.enabled = false;
                m.transform.position = new Vector3(mark == "MarcaDorA" ? 49 : 53, 1.5f, 0);
            }
    }

    static void Camera()
    {
        // The MainCamera tag is the tag Unity's Camera.main looks for.
        var cam = new GameObject("Main Camera") { tag = "MainCamera" };
        With<Camera>(cam).orthographicSize = CameraSize;
        cam.transform.position = new Vector3(CameraX, CameraY, -10);
        // The background child is 20 units along z from the camera at -10, which puts it at world
        // z 10, behind the scene at z 0.
        Child(cam.transform, "BackgroundImage").transform.localPosition = new Vector3(0, 0, 20);
    }

    static void Ground()
    {
        var ground = With<Collider>(new GameObject("Ground"));
        // The ground is 40 wide and centred at x 50, so it spans x 30 to 70 with its top at y 0.
        // Boxes placed at y 0.5 with unit height rest on it.
        ground.transform.position = new Vector3(50, -0.5f, 0);
        ground.transform.localScale = new Vector3(40, 1, 4);
        ground.material.dynamicFriction = 0.4f;
    }

    /// <summary>A box on layer 8 with a body and a collider with its own friction.</summary>
    static GameObject Box(string name, float x, float mass)
    {
        // Boxes go on layer 8.
        var box = new GameObject(name) { layer = 8 };
        box.transform.position = new Vector3(x, 0.5f, 0);
        var r = With<MeshRenderer>(box);
        r.material.SetTexture("_Diffuse", Blank("box", 4, 4));
        r.material.SetTexture("_DetailMask", Blank("box possessed", 4, 4));
        // Each box's material gets its plain and possessed textures and a metallic value of 1.
        r.material.SetFloat("_Metallic", 1);
        With<Rigidbody>(box).mass = mass;
        // Boxes and ground both use dynamic friction 0.4.
        With<Collider>(box).material.dynamicFriction = 0.4f;
        return box;
    }

    static Transform Particles(string name, EmissionCurveAnimation.Type type)
    {
        var go = Prefab(name);
        With<ParticleSystem>(go);
        With<EmissionCurveAnimation>(go).animationType = type;
        // "In" particles are three times the size of "Out" particles.
        go.transform.localScale = Vector3.one * (type == EmissionCurveAnimation.Type.In ? 3 : 1);
        return go.transform;
    }

    /// <summary>The pixel map that CheckPixels reads: screen pixels, rows counted from the top.</summary>
    static Texture2D Walls()
    {
        // Rows are counted from the top, as i / width. Rows above the WallFromY line are red; for
        // example, on a 1080-pixel-high screen, rows 0 to 539 from the top are red and the rest
        // black.
        var map = new Texture2D(Screen.width, Screen.height) { name = "mapaPixel" };
        var pixels = new Color[map.width * map.height];
        for (int i = 0; i < pixels.Length; i++)
            pixels[i] = i / map.width < Screen.height - WallFromY ? Color.red : Color.black;
        map.SetPixels(pixels);
        return map;
    }

    static Texture2D Blank(string name, int w, int h)
    {
        var t = new Texture2D(w, h) { name = name };
        // Every pixel is set to white.
        t.SetPixels(Enumerable.Repeat(Color.white, w * h).ToArray());
        return t;
    }

    /// <summary>
    /// The object is marked as an asset before any component is added. Engine.Created therefore
    /// neither wakes its behaviours nor queues them, and GameObject.Find and the frame loop never
    /// see it.
    /// </summary>
    static GameObject Prefab(string name) { return Engine.Asset(new GameObject(name)); }

    static GameObject Child(Transform parent, string name)
    {
        var go = new GameObject(name);
        // A child of an asset becomes an asset itself, so behaviours added to it skip Awake too; a
        // child of a live object stays in the scene.
        if (!parent.gameObject.activeInHierarchy) Engine.Asset(go);
        // Passing false keeps the child's local position at zero, so it sits on its parent.
        go.transform.SetParent(parent, false);
        return go;
    }

    static T With<T>(GameObject go) where T : Component { return go.AddComponent<T>(); }
}
