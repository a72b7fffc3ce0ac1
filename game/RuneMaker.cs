using UnityEngine;
using UnityEngine.UI;

public class RuneMaker : MonoBehaviour
{

    public Sprite[] runes;
    public GameObject rune;
    public string inscription;

    // Use this for initialization
    void Start()
    {
        if (inscription != string.Empty)
        {
            inscription = inscription.ToUpper();

            char[] runicCharacters = inscription.ToCharArray();

            foreach (var item in runicCharacters)
            {
                int pos = item;
                pos -= 65;
                // A character with no rune from A on, such as a space or a digit, is left out.
                if (pos < 0 || pos >= runes.Length) continue;

                GameObject newRune = Instantiate(rune, transform);
                newRune.transform.localScale = Vector3.one;
                newRune.GetComponent<Image>().sprite = runes[pos];
            }

            Destroy(this);
        }

        // Just in case
        Destroy(this);
    }
}
