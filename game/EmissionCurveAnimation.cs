/*
 * Each frame, scales a particle object and shifts its emission rate, then turns itself off at a
 * scale bound. In shrinks by 3% and adds 20 to the rate, Out grows by 3% and subtracts 20, both
 * clamped to 0 through 800; steps are per frame, so speed follows the frame rate.
 */
using UnityEngine;

public class EmissionCurveAnimation : MonoBehaviour
{

    public enum Type
    {
        In,
        Out
    }

    public Type animationType;
    private ParticleSystem.EmissionModule eM;

    private float emissionRate;

    // Use this for initialization
    void Start()
    {
        eM = GetComponent<ParticleSystem>().emission;
        emissionRate = eM.rateOverTime.constant;
    }

    // Update is called once per frame
    void Update()
    {
        if (animationType == Type.In)
        {
            Vector3 a = transform.localScale;
            a *= 0.97f;
            transform.localScale = a;

            emissionRate += 20;
            emissionRate = Mathf.Clamp(emissionRate, 0, 800);
            eM.rateOverTime = emissionRate;

            // From scale 2, x reaches 1 after 23 frames (2 × 0.97^23 ≈ 0.99) and then snaps to
            // exactly one.
            if (transform.localScale.x <= 1)
            {
                transform.localScale = Vector3.one;
                eM.enabled = false;
                this.enabled = false;
            }
        }
        if (animationType == Type.Out)
        {
            Vector3 a = transform.localScale;
            a *= 1.03f;
            transform.localScale = a;

            emissionRate -= 20;
            emissionRate = Mathf.Clamp(emissionRate, 0, 800);
            eM.rateOverTime = emissionRate;

            if (transform.localScale.x >= 3)
            {
                transform.localScale = Vector3.one * 3;
                eM.enabled = false;
                this.enabled = false;
            }
        }
    }
}
