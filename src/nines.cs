/*
 * Acts as the scene controller: it switches between the select screen and the game screen, starts
 * or resumes play, sets up the game-over UI and fits the camera and canvases to the screen aspect.
 * It also owns the saved profile, a static CConfig that other scripts read directly and update
 * through setMaxIndex and setBestScore, each of which saves it right away. Saving turns the config
 * into JSON, encrypts it with DES, Base64-encodes it and stores it under the PlayerPrefs key
 * "profile". Loading reverses those steps.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public class nines : MonoBehaviour {

    public GameObject gameObj;
    public GameObject selectObj;
    public GameObject cubeObj;
    public GameObject selectRecordObj;

    public GameObject gameMenuObj;
    public GameObject gameRestartObj;
    public GameObject gameSubTitleObj;
    public GameObject gameChallengeObj;
    public GameObject gameScoreObj;
    public GameObject tipObj;
    public GameObject gameUIObj;
    public GameObject selectUIObj;

    public BlurOptimized blurSc;

    cube cubeSc;

    public AdsManager ads;
    public audioManager audio;

    /// <summary>
    /// Persisted state. JsonUtility serializes only public fields here, so historyMatrixCount is
    /// never saved.
    /// </summary>
    [Serializable]
    public class CConfig
    {
        public int curMaxIndex=0;
        public int bestScore=0;
        public List<int> MatrixData_cur;
        public List<int> matrixData_history = new List<int>();
        int historyMatrixCount;
    }

    /// <summary>
    /// Every script shares this through nines.config. readData replaces the instance, so a
    /// reference taken before loading points to the old object.
    /// </summary>
    public static CConfig config=new CConfig();
    // Replace with the application's own 8-byte key.
    static byte[] datakey=new byte[8]{0x11, 0x22, 0x33, 0x44, 0x55, 0x66, 0x77, 0x88};

    // Use this for initialization
    void Start () {
        // Start sizes the view first, then shows the select screen, then loads the profile.
        screenAdapter();
        cubeSc = cubeObj.GetComponent<cube>();
        showSelect();
        readData();
    }



    // Update is called once per frame
    void Update () {
		
    }

    public delegate void startGameDele();
    public event startGameDele startGameEvent;

    /// <summary>
    /// When the board is over (bGameOver), this starts a fresh game, plays the start sound and
    /// raises startGameEvent. Otherwise the paused game resumes and only the tip timer starts
    /// again.
    /// </summary>
    public void showGame()
    {
        gameObj.SetActive(true);
        selectObj.SetActive(false);

        gameMenuObj.SetActive(true);
        gameRestartObj.SetActive(true);
        gameChallengeObj.SetActive(true);
        gameSubTitleObj.SetActive(true);
        gameScoreObj.SetActive(false);
        if (cubeSc.bGameOver)
        {
            cubeSc.setGame();
            audio.playStart();
            if (startGameEvent != null)
            {
                startGameEvent();
            }
        }
        else
        {
            tipObj.GetComponent<gameTips>().continueShow();
        }
        // initEle must come before animIn, which uses the components it caches.
        gameAnim ga = gameObj.GetComponent<gameAnim>();
        ga.initEle();
        ga.animIn();
        ads.admob_showBanner();
    }
    public void showSelect()
    {
        // Tips are paused only when leaving an active game screen, so their timer doesn't fire
        // while the screen is hidden.
        if(gameObj.activeSelf)
        {
            tipObj.GetComponent<gameTips>().pause();
        }
        gameObj.SetActive(false);
        selectObj.SetActive(true);
        selectRecordObj.GetComponent<selectRecord>().setRecord();
        blurSc.enabled = false;
        ads.admob_hideBanner();
    }

    public void gameOver()
    {
        gameMenuObj.SetActive(true);
        gameRestartObj.SetActive(true);
        gameChallengeObj.SetActive(false);
        gameSubTitleObj.SetActive(false);
        gameScoreObj.SetActive(true);
        gameScore gsc = gameScoreObj.GetComponent<gameScore>();
        gsc.score = cubeSc.score;
        gsc.curShowScore = 0;
        // The score counts up in about 60 frames: 600 points gives a step of 10, and below 60
        // points the step is 1.
        gsc.adddelta = gsc.score / 60;
        if (gsc.adddelta <= 0)
            gsc.adddelta = 1;
        gameObj.GetComponent<gameAnim>().animGameOver();
    }

    private void screenAdapter()
    {
        //720x1280 横向屏幕的比 width/height
        float standardAspect = 0.5625f;
        // 0.5625 is 720/1280. Narrower screens keep the visible width fixed: at aspect 0.5 the
        // size is 10.8, giving 2×10.8×0.5 = 10.8 units across, and the canvases match width. Wider
        // screens keep size 9.6 (19.2 units tall) and match height.
        if (Camera.main.aspect < standardAspect)
        {
            Camera.main.orthographicSize = 5.4f / Camera.main.aspect;
            gameUIObj.GetComponent<CanvasScaler>().matchWidthOrHeight = 0;
            selectUIObj.GetComponent<CanvasScaler>().matchWidthOrHeight = 0;
        }
        else
        {
            Camera.main.orthographicSize = 5.4f / standardAspect;
            gameUIObj.GetComponent<CanvasScaler>().matchWidthOrHeight = 1;
            selectUIObj.GetComponent<CanvasScaler>().matchWidthOrHeight = 1;
        }
    }

    public static void setMaxIndex(int i)
    {
        config.curMaxIndex = i;
        writeData();
    }
    public static void setBestScore(int score)
    {
        config.bestScore = score;
        writeData();
    }
    static void readData()
    {
        string eStr = PlayerPrefs.GetString("profile", string.Empty);
        // With no saved profile, the config starts at zero and is saved once so that the key
        // exists.
        if(eStr==string.Empty)
        {
            config.bestScore = 0;
            config.curMaxIndex = 0;
            writeData();
            return;
        }
        string oriStr = decrypt(eStr);
        // Replaces the config object as a whole with the decoded one.
        config = JsonUtility.FromJson<CConfig>(oriStr);
        return;
    }
    public static void writeData()
    {
        string oriStr = JsonUtility.ToJson(config);
        string eStr = encrypt(oriStr);
        PlayerPrefs.SetString("profile", eStr);
    }
    private static string encrypt(string oriStr)
    {
        DESCryptoServiceProvider des = new DESCryptoServiceProvider();
        des.Key = datakey;
        // The key is also used as the IV, so decrypt must do the same to recover the text.
        des.IV = des.Key;
        ICryptoTransform desTransform = des.CreateEncryptor();
        MemoryStream msEncrypt = new MemoryStream();
        CryptoStream csEncrypt = new CryptoStream(msEncrypt, desTransform, CryptoStreamMode.Write);

        // ASCII encoding covers this JSON, which holds field names and numbers.
        byte[] eData = System.Text.Encoding.ASCII.GetBytes(oriStr);
        csEncrypt.Write(eData, 0, eData.Length);
        // FlushFinalBlock writes the padded last block; without it the output would be cut short.
        csEncrypt.FlushFinalBlock();

        byte[] enResultData=msEncrypt.ToArray();

        return Convert.ToBase64String(enResultData);
    }

    private static string decrypt(string encodeStr)
    {
        DESCryptoServiceProvider des = new DESCryptoServiceProvider();
        des.Key = datakey;
        des.IV = des.Key;
        ICryptoTransform desTransform = des.CreateDecryptor();
        byte[] eData = Convert.FromBase64String(encodeStr);
        MemoryStream msEncrypt = new MemoryStream();
        CryptoStream csEncrypt = new CryptoStream(msEncrypt, desTransform, CryptoStreamMode.Write);
        csEncrypt.Write(eData, 0, eData.Length);
        csEncrypt.FlushFinalBlock();
        return System.Text.ASCIIEncoding.ASCII.GetString(msEncrypt.ToArray());
    }
}
