/*
 * Tests each effect script in a one-off scene built by Run.Scene, then advance the stub engine
 * with Run.Frames or call the script's methods directly. Each test then checks the values the stub
 * keeps: child names, animator states, texture offsets, particle velocities, colors and enabled
 * flags. Scripts that instantiate objects get prefabs made by Prefab, so their copies show up as
 * "(Clone)" names. Run.Scene calls Fresh and Engine.Reset first, so every test starts from reset
 * static fields and an empty engine.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The jobs that need no scene: their objects are made as a scene would, and frames run.</summary>
public class EffectsTests
{
    /// <summary>
    /// Registers a bare GameObject carrying only T as an asset, for the script fields that take a
    /// prefab. The later "(Clone)" names come from copies of it.
    /// </summary>
    static GameObject Prefab<T>(string name) where T : Component
    {
        var go = Engine.Asset(new GameObject(name));
        go.AddComponent<T>();
        return go;
    }

    [Fact]
    public void StageProgress_FillsTheMarkersBeforeTheActiveSceneAndAnimatesTheNewest()
    {
        // The same scene is run twice, first with PERSONAGEM.dead false and then true. Only the
        // newest marker's animation is expected to differ between the runs.
        foreach (bool died in new[] { false, true })
        {
            StageProgress progress = null;
            // Five scenes with scene 3 active. The expectation is three fills for scenes 0–2
            // followed by one border for the active scene.
            Run.Scene(5, 3, () =>
            {
                progress = new GameObject("StageProgress").AddComponent<StageProgress>();
                progress.border = Prefab<Animator>("border");
                progress.fill = Prefab<Animator>("fill");
            });
            // This is set after Run.Scene, because its Fresh call resets static fields and would
            // wipe an earlier value.
            PERSONAGEM.dead = died;
            Run.Frames(1);
            var markers = progress.gameObject.GetComponentsInChildren<Animator>();
            Assert.Equal(new[] { "fill(Clone)", "fill(Clone)", "fill(Clone)", "border(Clone)" }, markers.Select(m => m.name));
            // markers[2] is the fill for the scene just before the active one. It is the only
            // marker expected to play "Animation", and only when the player did not die.
            Assert.Equal(died ? null : "Animation", markers[2].state);
            Assert.Null(markers[1].state);
            // The component is expected to remove itself after building the markers in its first
            // frame.
            Assert.True(GameObject.Find("StageProgress").GetComponent<StageProgress>() == null);
        }
    }

    [Fact]
    public void RuneMaker_MakesOneRunePerLetterWithTheLettersSprite()
    {
        // Twenty-six sprites named A to Z, one per index, so a rune's sprite name shows which
        // letter picked it.
        var sprites = Enumerable.Range(0, 26).Select(i => new Sprite { name = ((char)('A' + i)).ToString() }).ToArray();
        Run.Scene(1, 0, () =>
        {
            var maker = new GameObject("Runes").AddComponent<RuneMaker>();
            maker.runes = sprites;
            maker.rune = Prefab<Image>("Rune");
            // The inscription is mixed case, but every expected sprite is uppercase. The letters
            // are therefore expected to match regardless of case.
            maker.inscription = "Alma";
        });
        Run.Frames(1);
        var runes = GameObject.Find("Runes").GetComponentsInChildren<Image>();
        Assert.Equal(new[] { "A", "L", "M", "A" }, runes.Select(r => r.sprite.name));
        Assert.True(GameObject.Find("Runes").GetComponent<RuneMaker>() == null);
    }

    [Fact]
    public void DecalMaterialAnimation_SphereAndSideDecals()
    {
        DecalMaterialAnimation sphere = null, side = null;
        Run.Scene(1, 0, () =>
        {
            sphere = new GameObject("Sphere").AddComponent<DecalMaterialAnimation>();
            sphere.gameObject.AddComponent<MeshRenderer>();
            side = new GameObject("Side").AddComponent<DecalMaterialAnimation>();
            side.gameObject.AddComponent<MeshRenderer>();
            side.SphereAnimation = false;
            side.HorizontalTex = new Texture2D(1, 1) { name = "horizontal" };
            // A 90° turn about z is the case whose expected offset (2, 0) and scale (−1, 1) differ
            // from an unrotated side decal.
            side.transform.rotation = Quaternion.Euler(0, 0, 90);
        });
        Run.Frames(1);
        Material s = sphere.GetComponent<Renderer>().materials[0], c = side.GetComponent<Renderer>().materials[0];
        Assert.Equal(new Vector2(-14.85f, -14.85f), s.GetTextureOffset("_DecalTex"));
        Assert.Equal(new Vector2(30.3f, 30.3f), s.GetTextureScale("_DecalTex"));
        Assert.Equal("horizontal", c.GetTexture("_DecalTex").name);
        Assert.Equal(new Vector2(2, 0), c.GetTextureOffset("_DecalTex"));
        Assert.Equal(new Vector2(-1, 1), c.GetTextureScale("_DecalTex"));

        // Animate is called directly, without running a frame. The expected sphere pair fits
        // offset = 0.5 − scale / 2 (0.35 = 0.5 − 0.3 / 2), which keeps the decal centred.
        sphere.Animate(1, 0);
        side.Animate(1, 0);
        Assert.Equal(new Vector2(0.35f, 0.35f), s.GetTextureOffset("_DecalTex"));
        Assert.Equal(new Vector2(0.3f, 0.3f), s.GetTextureScale("_DecalTex"));
        Assert.Equal(new Vector2(0.5f, 0), c.GetTextureOffset("_DecalTex"));

        // TurnOff is expected to restore the values seen after the first frame.
        side.TurnOff();
        sphere.TurnOff();
        Assert.Equal(new Vector2(2, 0), c.GetTextureOffset("_DecalTex"));
        Assert.Equal(new Vector2(-14.85f, -14.85f), s.GetTextureOffset("_DecalTex"));
        Assert.Equal(new Vector2(30.3f, 30.3f), s.GetTextureScale("_DecalTex"));

        sphere.NoTexture();
        Assert.Null(s.GetTexture("_DecalTex"));
        Assert.False(sphere.enabled);
    }

    [Fact]
    public void EmissionCurveAnimation_InShrinksWhileEmissionRisesAndOutGrowsWhileItFalls()
    {
        Run.Scene(1, 0, () =>
        {
            foreach (var type in new[] { EmissionCurveAnimation.Type.In, EmissionCurveAnimation.Type.Out })
            {
                var go = new GameObject(type.ToString());
                go.AddComponent<ParticleSystem>();
                go.AddComponent<EmissionCurveAnimation>().animationType = type;
                // In starts at scale 3 and Out at scale 1. The final checks expect the two to swap
                // those ends.
                go.transform.localScale = Vector3.one * (type == EmissionCurveAnimation.Type.In ? 3 : 1);
            }
        });
        Run.Frames(5);
        ParticleSystem pIn = Run.Get<ParticleSystem>("In"), pOut = Run.Get<ParticleSystem>("Out");
        // After five frames, In's rate is expected at 110 and Out's at 0, showing the two types
        // run opposite curves.
        Assert.Equal(110, pIn.emission.rateOverTime.constant);
        Assert.Equal(0, pOut.emission.rateOverTime.constant);
        Assert.True(pIn.transform.localScale.x < 3 && pOut.transform.localScale.x > 1);
        // After 45 frames in all, both animations are expected to have finished, stopped emitting
        // and disabled their own scripts.
        Run.Frames(40);
        Assert.Equal(Vector3.one, pIn.transform.localScale);
        Assert.Equal(Vector3.one * 3, pOut.transform.localScale);
        Assert.False(pIn.emission.enabled || pOut.emission.enabled);
        Assert.False(Run.Get<EmissionCurveAnimation>("In").enabled || Run.Get<EmissionCurveAnimation>("Out").enabled);
    }

    [Fact]
    public void ParticleBehaviour_EmitsMaxParticlesWithNoZVelocity()
    {
        Run.Scene(1, 0, () =>
        {
            var go = new GameObject("Burst");
            // The cap of 40 is what limits the burst. The buffer of 100 is larger, so GetParticles
            // returns the full list.
            go.AddComponent<ParticleSystem>().maxParticles = 40;
            go.AddComponent<ParticleBehaviour>();
        });
        Run.Frames(1);
        var particles = new ParticleSystem.Particle[100];
        int n = Run.Get<ParticleSystem>("Burst").GetParticles(particles);
        Assert.Equal(40, n);
        // The stub's Emit gives each particle a random z. Zero z on every particle is therefore
        // expected from the script's own handling of the velocities.
        Assert.All(particles.Take(n), p => Assert.Equal(0, p.velocity.z));
        Assert.Contains(particles.Take(n), p => p.velocity.magnitude > 0);
    }

    [Fact]
    public void SpriteFadeOut_FadesByVelocidadeThenHidesAndTurnsWhite()
    {
        Run.Scene(1, 0, () =>
        {
            var go = new GameObject("Sprite");
            go.AddComponent<SpriteRenderer>();
            go.AddComponent<SpriteFadeOut>().velocidade = 2;
        });
        var sprite = Run.Get<SpriteRenderer>("Sprite");
        Run.Frames(15);
        // The alpha is compared to three decimals, to allow for float drift over the 15 frames.
        Assert.Equal(0.5f, sprite.color.a, 3);
        Run.Frames(16);
        // After 31 frames in all, the sprite is expected hidden and reset to opaque white rather
        // than left transparent.
        Assert.False(sprite.enabled);
        Assert.Equal(Color.white, sprite.color);
    }

    [Fact]
    public void GUITextureFollow_FollowsItsTargetOnOneAxis()
    {
        Run.Scene(1, 0, () =>
        {
            // The stub's Camera.main finds only an active object tagged MainCamera that has a
            // Camera, so both are set here.
            var cam = new GameObject("Main Camera") { tag = "MainCamera" };
            cam.AddComponent<Camera>();
            cam.transform.position = new Vector3(0, 0, -10);
            var label = new GameObject("Label").AddComponent<GUITexture>();
            label.pixelInset = new Rect(0, 100, 50, 20);
            var follow = label.gameObject.AddComponent<GUITEXTUREFOLLOW>();
            follow.perPixel = true;
            follow.target = new GameObject("Target").transform;
        });
        var inset = Run.Get<GUITexture>("Label");
        // The target is placed before the first frame, so the first reading already follows it.
        GameObject.Find("Target").transform.position = new Vector3(2, 1, 0);
        Run.Frames(1);
        float first = inset.pixelInset.x;
        GameObject.Find("Target").transform.position = new Vector3(3, 1, 0);
        Run.Frames(1);
        // The expected x is the target's rounded screen x minus 0.47 of the inset width (50 × 0.47
        // = 23.5). The y of 100 must stay as it was.
        Assert.Equal(Mathf.Round(Camera.main.WorldToScreenPoint(new Vector3(3, 0, 0)).x - 50 * 0.47f), inset.pixelInset.x);
        Assert.True(inset.pixelInset.x > first);
        Assert.Equal(100, inset.pixelInset.y);
    }

    [Fact]
    public void SplitMesh_OneBodyPerTriangleAndTheOriginalGoesAfter08s()
    {
        Run.Scene(1, 0, () =>
        {
            var go = new GameObject("Glass");
            var mesh = new Mesh { vertices = new[] { Vector3.zero, Vector3.right, Vector3.up, Vector3.one }, normals = new Vector3[4], uv = new Vector2[4] };
            // Two triangles share the edge from vertex 1 to vertex 2. The split is expected to
            // give each its own three vertices.
            mesh.triangles = new[] { 0, 1, 2, 1, 3, 2 };
            go.AddComponent<MeshFilter>().mesh = mesh;
            go.AddComponent<MeshRenderer>();
            go.AddComponent<SplitMeshIntoTriangles>();
        });
        // SendMessage runs the split at once with no frame step. The checks right after it see the
        // state immediately.
        GameObject.Find("Glass").SendMessage("SplitMesh");
        Assert.False(Run.Get<MeshRenderer>("Glass").enabled);
        foreach (var name in new[] { "Triangle 0", "Triangle 1" })
            Assert.Equal(3, Run.Get<MeshFilter>(name).mesh.vertices.Length);
        Assert.True(Run.Get<Rigidbody>("Triangle 1").velocity.magnitude > 0);
        // Frames 47 and 49 bracket the 0.8 s of the name if a frame is 1/60 s (0.8 × 60 = 48).
        Run.Frames(47);
        Assert.NotNull(GameObject.Find("Glass"));
        Run.Frames(2);
        Assert.Null(GameObject.Find("Glass"));
    }

    [Fact]
    public void AnimationEvents_SpawnAudioAndDebugLines()
    {
        Run.Scene(1, 0, () =>
        {
            // The audio prefab is registered under the name that the spawn is expected to clone
            // from.
            Engine.Register("MapProgress", Prefab<AudioSource>("MapProgress"));
            var line = new GameObject("Line").AddComponent<DrawDebugLine>();
            line.transform.SetParent(new GameObject("Parent").transform);
            line.segundoPonto = new GameObject("Second").transform;
            line.gameObject.AddComponent<AnimationAudioSpawner>();
        });
        GameObject.Find("Line").SendMessage("SpawnAudio");
        Assert.NotNull(GameObject.Find("MapProgress(Clone)").GetComponent<AudioSource>());
        // No assertion follows, so the test passes as long as drawing with a parent and a second
        // point throws nothing. The stub's Gizmos.DrawLine draws nothing.
        GameObject.Find("Line").GetComponent<DrawDebugLine>().OnDrawGizmos();
    }
}
