/*
 * Fills the select screen's record panel from nines.config, showing the best score as text and a
 * picture for the highest index reached.
 */
using UnityEngine.UI;
using UnityEngine;

public class selectRecord : MonoBehaviour{
    public GameObject textObj;
    public GameObject picObj;
    public Sprite[] picSprs;

    // Use this for initialization
    void Start () {
        setRecord();
    }
	
    // Update is called once per frame
    void Update () {
		
    }

    public void setRecord()
    {
        setScore();
        setEle();
    }
    void setScore()
    {
        string str = nines.config.bestScore.ToString();
        // Pads on the left to 8 digits, so 1234 becomes 00001234; longer scores are shown as they
        // are.
        if(str.Length<8)
        {
            int index = 8 - str.Length;
            string strAdd = string.Empty;
            for (int i = 0; i < index; ++i)
                strAdd += "0";
            strAdd += str;
            str = strAdd;
        }
        textObj.GetComponent<Text>().text = str;
    }

    void setEle()
    {
        // picSprs needs an entry for every curMaxIndex value the game can store.
        picObj.GetComponent<Image>().sprite = picSprs[nines.config.curMaxIndex];
    }
}
