/*
 * Shows the next goal piece the player should reach, based on the saved highest index in
 * nines.config. It picks a background for the system language at start. It then checks again after
 * every move, because it subscribes to the cube component's moveAfterEvent.
 */
using UnityEngine;
using UnityEngine.UI;

public class gameChallenge : MonoBehaviour{
    public GameObject cubeObj;
    cube cubesc;

    public GameObject showObj;
    public Sprite[] elesprs;
    public Image BGImg;
    public Sprite bgPic_cn;
    public Sprite bgPic_en;
    public Sprite bgPic_extreme_cn;
    public Sprite bgPic_extreme_en;
    /// <summary>
    /// Index of the sprite shown last. It starts at 0, so the first setchallenge call runs whenever
    /// curMaxIndex is 0 or more.
    /// </summary>
    int curindex;

    // Use this for initialization
    void Start () {
        cubesc = cubeObj.GetComponent<cube>();
        cubesc.moveAfterEvent += setchallenge;
        if(Application.systemLanguage == SystemLanguage.Chinese || Application.systemLanguage == SystemLanguage.ChineseSimplified || Application.systemLanguage == SystemLanguage.ChineseTraditional)
        {
            BGImg.sprite = bgPic_cn;
        }
        else
        {
            BGImg.sprite = bgPic_en;
        }
        setchallenge();
    }
	
    // Update is called once per frame
    void Update () {
		
    }

    void setchallenge()
    {
        // Returns early when the goal has not changed, so moves that don't raise curMaxIndex do no
        // sprite work.
        if(nines.config.curMaxIndex+1==curindex)
        {
            return;
        }
        curindex = nines.config.curMaxIndex + 1;
        if(curindex>elesprs.Length)
        {
            return;
        }
        // When the goal is one past the last sprite, e.g. curMaxIndex 16 with 17 sprites, the last
        // sprite stays shown and the background switches to the extreme variant. Past that point
        // nothing changes.
        if(curindex==elesprs.Length)
        {
            if (Application.systemLanguage == SystemLanguage.Chinese || Application.systemLanguage == SystemLanguage.ChineseSimplified || Application.systemLanguage == SystemLanguage.ChineseTraditional)
            {
                BGImg.sprite = bgPic_extreme_cn;
            }
            else
            {
                BGImg.sprite = bgPic_extreme_en;
            }
            showObj.GetComponent<Image>().sprite = elesprs[elesprs.Length - 1];
            return;
        }
        showObj.GetComponent<Image>().sprite = elesprs[curindex];
    }
}
