/*
 * Counts the displayed score up toward score by adddelta per frame, so the final number ticks up
 * instead of appearing at once. nines.gameOver sets the target and the step size.
 */
using UnityEngine;
using UnityEngine.UI;

public class gameScore : MonoBehaviour
{
    public GameObject textObj;
    public GameObject cubeObj;
    Text textText;
    cube cubesc;
    public int score;
    public int curShowScore;
    public int adddelta=1;
	// Use this for initialization
	void Start ()
    {
        textText = textObj.GetComponent<Text>();
        curShowScore = 0;
	}

    void setscore()
    {
        curShowScore = score;
        score = cubesc.score;
        // The step is a tenth of the gain, at least 1. Going from 40 to 95 gives a step of 5 per
        // frame.
        adddelta = (score - curShowScore) / 10;
        if (adddelta <= 0)
            adddelta = 1;
    }
	
	// Update is called once per frame
	void Update ()
    {
	    if(gameObject.activeSelf)
        {
            if(score>curShowScore)
            {
                if (null==textText)
                {
                    textText = textObj.GetComponent<Text>();
                }
                curShowScore += adddelta;
                // Clamps so the last step can't overshoot. For example, with 7 shown, a step of 5
                // and a target of 10, the display ends at 10.
                if (curShowScore > score)
                    curShowScore = score;
                textText.text = curShowScore.ToString ();
            }
        }
	}
}
