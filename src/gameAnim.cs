/*
 * Drives the game screen's UI transitions with timed steps rather than Update. animIn slides the
 * menu and restart buttons inward and fades the subtitle and challenge images up, while
 * animGameOver slides the buttons back out and fades the score image in. Each public animation
 * method resets every completion flag, cancels both step methods and starts its own through
 * InvokeRepeating every 0.02 s, so only one animation runs at a time. initEle must have run before
 * either animation, since both use the components it caches.
 */
using UnityEngine;
using UnityEngine.UI;

public class gameAnim : MonoBehaviour{
    public GameObject menuObj;
    public GameObject restartObj;
    public GameObject subtitleObj;
    public GameObject challengeObj;
    public GameObject challengePicObj;
    public GameObject scoreObj;
    public GameObject scoreTextObj;

    /// <summary>
    /// Components cached by initEle; they stay null until it runs.
    /// </summary>
    RectTransform menuTrans;
    RectTransform restartTrans;
    Image subtitileImg;
    Image challengeImg;
    Image challengePicImg;
    Image scoreImg;
    Text scoreTextText;

    /// <summary>
    /// Completion flags, set by the step methods when a part reaches its end state; animInDelta
    /// cancels itself once the four flags it checks are all true.
    /// </summary>
    bool menuOK=false;
    bool restartOK=false;
    bool subtitleOK=false;
    bool challengeOK=false;
    bool scoreOK=false;
    bool endOK=false;

    // Use this for initialization
    void Start () {
		
    }
	
    // Update is called once per frame
    void Update () {
		
    }

    /// <summary>
    /// Each component is looked up only if it is not cached yet, so repeated calls (nines.showGame
    /// calls this every time the game screen opens) cost one null check each.
    /// </summary>
    public void initEle()
    {
        if(null==menuTrans)
        {
            menuTrans = menuObj.GetComponent<RectTransform>();
        }
        if(null==restartTrans)
        {
            restartTrans = restartObj.GetComponent<RectTransform>();
        }
        if(null==subtitileImg)
        {
            subtitileImg = subtitleObj.GetComponent<Image>();
        }
        if(null==challengeImg)
        {
            challengeImg = challengeObj.GetComponent<Image>();
        }
        if(null==challengePicImg)
        {
            challengePicImg = challengePicObj.GetComponent<Image>();
        }
        if(null==scoreImg)
        {
            scoreImg = scoreObj.GetComponent<Image>();
        }
        if(null==scoreTextText)
        {
            scoreTextText = scoreTextObj.GetComponent<Text>();
        }
    }

    public void animGameOver()
    {
        // Start pose for game over: buttons at their on-screen x of ±440, subtitle and challenge
        // opaque, and the score image fully transparent.
        menuTrans.localPosition = new Vector3(-440, 660);
        restartTrans.localPosition = new Vector3(440, 660);
        subtitileImg.material.color = Color.white;
        challengeImg.material.color = Color.white;
        scoreImg.material.color = new Color(1, 1, 1, 0);
        scoreTextText.color = Color.white;

        menuOK = false;
        restartOK = false;
        subtitleOK = false;
        challengeOK = false;
        scoreOK = false;
        endOK = false;

        // Stopping both step methods first keeps an unfinished animIn from moving the same
        // transforms in the opposite direction.
        CancelInvoke("animInDelta");
        CancelInvoke("animGameOverDelta");
        InvokeRepeating("animGameOverDelta",0.02f,0.02f);
    }
    void animGameOverDelta()
    {
        // Each tick moves the buttons 20 units outward, clamped at ±800. Starting from ±440 that
        // takes 18 ticks, about 0.36 s.
        Vector3 vt = menuTrans.localPosition;
        vt.x -= 20;
        if(vt.x<-800)
        {
            vt.x = -800;
            menuOK = true;
        }
        menuTrans.localPosition = vt;
        vt = restartTrans.localPosition;
        vt.x += 20;
        if (vt.x > 800)
        {
            vt.x = 800;
            restartOK = true;
        }
        restartTrans.localPosition = vt;
        // The score image's alpha rises 0.02 per tick, so it takes about 50 ticks, or 1 s, to go
        // from 0 to opaque.
        Color cr = scoreImg.material.color;
        cr.a += 0.02f;
        if(cr.a>=1)
        {
            cr.a = 1;
            scoreOK = true;
        }
        scoreImg.material.color = cr;
        if(menuOK&&restartOK&&scoreOK&&endOK)
        {
            CancelInvoke("animGameOverDelta");
        }
    }

    public void animIn()
    {
        // This start pose mirrors animGameOver's end pose: buttons off at ±800 and every faded
        // element at alpha 0.
        menuTrans.localPosition = new Vector3(-800, 660);
        restartTrans.localPosition = new Vector3(800, 660);
        subtitileImg.material.color = new Color(1, 1, 1, 0);
        challengeImg.material.color = new Color(1, 1, 1, 0);
        challengePicImg.material.color = new Color(1, 1, 1, 0);
        scoreImg.material.color = new Color(1, 1, 1, 0);
        scoreTextText.color = new Color(1, 1, 1, 0);
        menuOK = false;
        restartOK = false;
        subtitleOK = false;
        challengeOK = false;
        scoreOK = false;
        endOK = false;

        CancelInvoke("animInDelta");
        CancelInvoke("animGameOverDelta");
        InvokeRepeating("animInDelta", 0.02f, 0.02f);
    }
    void animInDelta()
    {
        // The buttons move 20 units inward per tick and clamp at ±440, taking 18 ticks from ±800.
        Vector3 vt = menuTrans.localPosition;
        vt.x += 20;
        if (vt.x > -440)
        {
            vt.x = -440;
            menuOK = true;
        }
        menuTrans.localPosition = vt;
        vt = restartTrans.localPosition;
        vt.x -= 20;
        if (vt.x < 440)
        {
            vt.x = 440;
            restartOK = true;
        }
        restartTrans.localPosition = vt;
        Color cr = subtitileImg.material.color;
        // Alpha grows 0.05 per tick, reaching 1 in about 20 ticks (0.4 s).
        cr.a += 0.05f;
        if(cr.a>=1)
        {
            cr.a = 1;
            subtitleOK = true;
        }
        subtitileImg.material.color = cr;
        Color cr2 = challengeImg.material.color;
        cr2.a += 0.05f;
        if (cr2.a >= 1)
        {
            cr2.a = 1;
        }
        challengeImg.material.color = cr2;
        // challengeOK needs both challenge images to be opaque. Both start together and step by
        // the same amount, so the check is made when the picture image reaches 1.
        Color cr3 = challengePicImg.material.color;
        cr3.a += 0.05f;
        if (cr3.a >= 1)
        {
            cr3.a = 1;
            if(cr2.a>=1)
            {
                challengeOK = true;
            }
        }
        challengePicImg.material.color = cr3;

        if (menuOK && restartOK && subtitleOK && challengeOK)
        {
            CancelInvoke("animInDelta");
        }
    }

}
