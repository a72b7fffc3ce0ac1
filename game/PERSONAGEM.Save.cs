/*
 * Declares SalvaTela, an overridable method with an empty body that does nothing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public partial class PERSONAGEM
{
    public virtual void SalvaTela()
    {
    }
}
