/*
 * Shows the number of completed sets in its UI text every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetsScoreCounterScript : MonoBehaviour
{
    public Text text;
    public int SetsComplete;

    void Update()
    {
        text.text = SetsComplete.ToString();
    }
}
