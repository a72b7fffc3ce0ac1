using UnityEngine;

/// <summary>
/// Box that the soul can possess. While possessed it tells PERSONAGEM when it lands and when it
/// reaches the portal.
/// </summary>
[System.Serializable]
public class PMOVE : MonoBehaviour
{
    /// <summary>
    /// MoveAlvo gives no control while this is set.
    /// </summary>
    public bool colidindo;

    private bool controlado;
    private bool noChao = true;

    /// <summary>
    /// True when the box is possessed, false when it is freed.
    /// </summary>
    public virtual void IsControlled(bool c)
    {
        controlado = c;
    }

    /// <summary>
    /// True while the box stands on something.
    /// </summary>
    public virtual bool PodePular()
    {
        return Physics.Raycast(transform.position, Vector3.down, transform.localScale.y * 0.5f + 0.05f);
    }

    public virtual void FixedUpdate()
    {
        bool chao = PodePular();
        // Landing of a possessed box ends its jump.
        if (chao && !noChao && controlado)
            GameObject.Find("PERSONAGEM").SendMessage("PuloFalso");
        noChao = chao;
    }

    public virtual void OnTriggerEnter(Collider other)
    {
        if (controlado && other.name == "PortalPosition")
            GameObject.Find("PERSONAGEM").SendMessage("SHUTDOWN");
    }
}
