/*
 * Controls the single tip line on the game screen. It shows a start or game-over message, captions
 * for reaching a power of 3, and proverbs at random intervals. randomShow schedules itself again
 * with Invoke, forming a chain that pause and showgameover break with CancelInvoke and that
 * showstart, continueShow and showPower start again. Each call picks the language from
 * Application.systemLanguage, and any of the three Chinese values selects the _cn tables.
 */
using System;
using UnityEngine.UI;
using UnityEngine;

public class gameTips : MonoBehaviour{
    public GameObject cubeObj;
    cube cubesc;
    Text tex;
    /// <summary>
    /// Proverb pools that randomShow picks from uniformly; the two languages may have different
    /// lengths.
    /// </summary>
    string[] randomtext_cn = new string[]
    {"三三见九，九九归一",
        "三人行，必有我师焉",
        "三十年河东，三十年河西",
        "事无三不成",
        "三个臭皮匠，赛过诸葛亮",
        "三百六十行，行行出状元",
        "一个和尚挑水喝，两个和尚抬水喝，三个和尚没水喝",
        "冰冻三尺,非一日之寒",
        "三思而后行",
        "三过家门而不入"
    };
    string[] randomtext_en = new string[]
    {"Three generations to make a gentleman", "When three know it,all know it", "Tow is company, three is none"};
    /// <summary>
    /// Captions indexed by the exponent reached, 0 through 17; showPower ignores larger indexes.
    /// </summary>
    string[] powertext_cn = new string[]
    {"3的0次方是1",
        "3的1次方是3",
        "3的2次方是9",
        "3的3次方是27",
        "3的4次方是81",
        "3的5次方是243",
        "3的6次方是729",
        "3的7次方是2187",
        "3的8次方是6561",
        "3的9次方是19683",
        "3的10次方是59049",
        "3的11次方是177147",
        "3的12次方是531441",
        "3的13次方是1594323",
        "3的14次方是4782969",
        "3的15次方是14348907",
        "3的16次方是43046721",
        "3的17次方是129140163\n到极限了，你太棒了！"
    };
    string[] powertext_en = new string[]
    {"3 power of 0 is 1",
        "3 power of 1 is 3",
        "3 power of 2 is 9",
        "3 power of 3 is 27",
        "3 power of 4 is 81",
        "3 power of 5 is 243",
        "3 power of 6 is 729",
        "3 power of 7 is 2187",
        "3 power of 8 is 6561",
        "3 power of 9 is 19683",
        "3 power of 10 is 59049",
        "3 power of 11 is 177147",
        "3 power of 12 is 531441",
        "3 power of 13 is 1594323",
        "3 power of 14 is 4782969",
        "3 power of 15 is 14348907",
        "3 power of 16 is 43046721",
       "3 power of 17 is 129140163\nget Maximum, great!! "
    };


    // Use this for initialization
    void Start () {
        // Caches this object's Text. showstart fetches it again if it is called before Start.
        tex = GetComponent<Text>();
    }
	
    // Update is called once per frame
    void Update () {
		
    }
    public void showstart()
    {
        if(null==tex)
        {
            tex = GetComponent<Text>();
        }
        if (Application.systemLanguage == SystemLanguage.Chinese || Application.systemLanguage == SystemLanguage.ChineseSimplified || Application.systemLanguage == SystemLanguage.ChineseTraditional)
        {
            tex.text = "滑动来移动\n合并得到更大的数字";
        }
        else
        {
            tex.text = "slide to move,merge to get larger one";
        }
       
        // Cancels first so that repeated showstart calls leave at most one proverb pending.
        CancelInvoke("randomShow");
        Invoke("randomShow",UnityEngine.Random.Range(20f, 35f));
    }
    public void showgameover()
    {
        if (Application.systemLanguage == SystemLanguage.Chinese || Application.systemLanguage == SystemLanguage.ChineseSimplified || Application.systemLanguage == SystemLanguage.ChineseTraditional)
        {
            tex.text = "游戏结束，滑动返回";
        }
        else
        {
            tex.text = "game end. slide back";
        }
        CancelInvoke("randomShow");
    }
    void randomShow()
    {
        if (Application.systemLanguage == SystemLanguage.Chinese || Application.systemLanguage == SystemLanguage.ChineseSimplified || Application.systemLanguage == SystemLanguage.ChineseTraditional)
        {
            tex.text = randomtext_cn[UnityEngine.Random.Range(0, randomtext_cn.Length)];
        }
        else
        {
            tex.text = randomtext_en[UnityEngine.Random.Range(0, randomtext_en.Length)];
        }
        // Schedules itself again 20–35 s later; this keeps proverbs appearing until the chain is
        // cancelled.
        Invoke("randomShow", UnityEngine.Random.Range(20f, 35f));
    }
    public void pause()
    {
        CancelInvoke("randomShow");
    }
    /// <summary>
    /// Used when returning to a game in progress, so the first proverb comes sooner, after 3–10 s.
    /// It does not cancel a pending call first.
    /// </summary>
    public void continueShow()
    {
        Invoke("randomShow", UnityEngine.Random.Range(3, 10f));
    }

    /// <summary>
    /// An index past the table leaves the text unchanged, but the proverb timer is still reset.
    /// </summary>
    public void showPower(int index)
    {
        if (Application.systemLanguage == SystemLanguage.Chinese || Application.systemLanguage == SystemLanguage.ChineseSimplified || Application.systemLanguage == SystemLanguage.ChineseTraditional)
        {
            if(index<powertext_cn.Length)
            {
                tex.text = powertext_cn[index];
            }
        }
        else
        {
            if (index < powertext_en.Length)
            {
                tex.text = powertext_en[index];
            }
        }
        // The next proverb follows 20–35 s after a power caption, in place of the one pending.
        CancelInvoke("randomShow");
        Invoke("randomShow", UnityEngine.Random.Range(20f, 35f));
    }
}
