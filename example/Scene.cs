// The start: does Unity's part. It builds the game's scene in code, with every public field of
// every script wired, blank placeholder prefabs and sprites, runs the player loop at 60 frames a
// second and takes typed commands (see README.md). Tests build the scene through it too.
using System;
using System.Collections.Generic;
using System.Text;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public class Scene
{
	/// <summary>
	/// Frames per simulated second: each Frame advances the clock by 1/60 s, and click, key,
	/// Release and close each run fps / 2 = 30 frames, so timed animations and Invokes move on half
	/// a second after each of those commands.
	/// </summary>
	public const int fps = 60;

	public Camera cam;
	public nines ninesSc;
	public cube cubeSc;
	public gameTips tipsSc;
	public BlurOptimized blurSc;
	public AdsManager adsSc;
	public audioManager audioSc;

	public GameObject gameObj;
	public GameObject selectObj;
	public GameObject playObj;
	public GameObject menuObj;
	public GameObject restartObj;
	public GameObject challengeObj;
	public GameObject challengePicObj;
	public GameObject scoreObj;
	public GameObject scoreTextObj;
	public GameObject tipObj;
	public GameObject eleScoreObj;
	public GameObject recordTextObj;
	public GameObject recordPicObj;
	public GameObject gameUIObj;
	public GameObject selectUIObj;

	/// <summary>
	/// One prefab per level; index i stands for the value 3^i, and Board maps a tile back to its
	/// prefab by its clone name, so block2(Clone) shows as 9.
	/// </summary>
	GameObject[] prefab_blocks = new GameObject[18];

	/// <summary>
	/// A new scene on a screen of width by height pixels, after its first frame.
	/// </summary>
	public Scene(int width = 720, int height = 1280)
	{
		// Empties the engine's lists, clock, input and recorded sounds, so behaviours of an
		// earlier Scene stop running when a second one is built.
		PlayerLoop.Clear();
		GameObject camObj = new GameObject("Main Camera");
		camObj.transform.localPosition = new Vector3(0, 0, -10);
		cam = camObj.AddComponent<Camera>();
		cam.pixelWidth = width;
		cam.pixelHeight = height;
		// Clear resets Camera.main to null, so the new camera is set here for code that reads it;
		// its pixel size is what aspect and ScreenToWorldPoint use.
		Camera.main = cam;
		ninesSc = camObj.AddComponent<nines>();
		blurSc = camObj.AddComponent<BlurOptimized>();

		GameObject audioObj = new GameObject("audio");
		audioSc = audioObj.AddComponent<audioManager>();
		// Each sound is a child object with an AudioSource; Play records that child's name, which
		// is why Screen reports sounds as click, move, merge and start.
		audioSc.clickObj = source(audioObj, "click");
		audioSc.moveObj = source(audioObj, "move");
		audioSc.mergeObj = source(audioObj, "merge");
		audioSc.startObj = source(audioObj, "start");
		adsSc = new GameObject("ads").AddComponent<AdsManager>();
		adsSc.waitObj = new GameObject("wait");
		adsSc.waitObj.SetActive(false);

		Sprite[] levelSprs = new Sprite[prefab_blocks.Length];
		for(int i = 0; i < prefab_blocks.Length; i++)
		{
			prefab_blocks[i] = new GameObject("block" + i);
			// Sprite names carry the level and its value, e.g. i = 3 gives level 3 (27); the same
			// array serves the challenge and record pictures, so Screen reads them by name.
			levelSprs[i] = new Sprite { name = "level " + i + " (" + Math.Pow(3, i) + ")" };
		}
		GameObject prefab_eleScore = new GameObject("eleScore", typeof(RectTransform), typeof(Text));

		gameObj = new GameObject("game");
		// Inactive until shown: a frame runs Awake and Start only on behaviours whose object is
		// active in the hierarchy, so the game's scripts wait for SetActive(true).
		gameObj.SetActive(false);
		gameAnim anim = gameObj.AddComponent<gameAnim>();
		GameObject cubeObj = new GameObject("cube");
		cubeObj.transform.SetParent(gameObj.transform);
		cubeSc = cubeObj.AddComponent<cube>();
		// ui gives each of these UI objects a RectTransform; the canvas scalers here are read back
		// by Main and the tests.
		gameUIObj = ui(gameObj, "gameUI", typeof(CanvasScaler));
		menuObj = ui(gameUIObj, "menu", typeof(Image));
		restartObj = ui(gameUIObj, "restart", typeof(Image));
		GameObject subtitleObj = ui(gameUIObj, "subtitle", typeof(Image));
		challengeObj = ui(gameUIObj, "challenge", typeof(Image), typeof(gameChallenge));
		challengePicObj = ui(challengeObj, "challengePic", typeof(Image));
		scoreObj = ui(gameUIObj, "score", typeof(Image), typeof(gameScore));
		scoreTextObj = ui(scoreObj, "scoreText", typeof(Text));
		tipObj = ui(gameUIObj, "tip", typeof(Text), typeof(gameTips));
		tipsSc = tipObj.GetComponent<gameTips>();
		// No components of its own: Labels reads the Text of its children, and Screen prints the
		// tile score grid only while it has any.
		eleScoreObj = ui(gameUIObj, "eleScore");

		selectObj = new GameObject("select");
		selectUIObj = ui(selectObj, "selectUI", typeof(CanvasScaler));
		GameObject recordObj = ui(selectUIObj, "record", typeof(selectRecord));
		recordTextObj = ui(recordObj, "recordText", typeof(Text));
		recordPicObj = ui(recordObj, "recordPic", typeof(Image));
		playObj = ui(selectUIObj, "play", typeof(Image));

		ninesSc.gameObj = gameObj;
		ninesSc.selectObj = selectObj;
		ninesSc.cubeObj = cubeObj;
		ninesSc.selectRecordObj = recordObj;
		ninesSc.gameMenuObj = menuObj;
		ninesSc.gameRestartObj = restartObj;
		ninesSc.gameSubTitleObj = subtitleObj;
		ninesSc.gameChallengeObj = challengeObj;
		ninesSc.gameScoreObj = scoreObj;
		ninesSc.tipObj = tipObj;
		ninesSc.gameUIObj = gameUIObj;
		ninesSc.selectUIObj = selectUIObj;
		ninesSc.blurSc = blurSc;
		ninesSc.ads = adsSc;
		ninesSc.audio = audioSc;

		// Board recognises tiles by these prefabs' names plus (Clone), the name Instantiate gives
		// a copy.
		cubeSc.prefab_blocks = prefab_blocks;
		cubeSc.prefab_eleScore = prefab_eleScore;
		cubeSc.eleScoreObj = eleScoreObj;
		cubeSc.audioSc = audioSc;
		cubeSc.tipsc = tipsSc;
		cubeSc.blurSc = blurSc;
		cubeSc.ads = adsSc;

		anim.menuObj = menuObj;
		anim.restartObj = restartObj;
		anim.subtitleObj = subtitleObj;
		anim.challengeObj = challengeObj;
		anim.challengePicObj = challengePicObj;
		anim.scoreObj = scoreObj;
		anim.scoreTextObj = scoreTextObj;

		gameChallenge challenge = challengeObj.GetComponent<gameChallenge>();
		challenge.cubeObj = cubeObj;
		challenge.showObj = challengePicObj;
		challenge.elesprs = levelSprs;
		challenge.BGImg = challengeObj.GetComponent<Image>();
		challenge.bgPic_cn = new Sprite { name = "challenge_cn" };
		challenge.bgPic_en = new Sprite { name = "challenge_en" };
		challenge.bgPic_extreme_cn = new Sprite { name = "challenge_extreme_cn" };
		challenge.bgPic_extreme_en = new Sprite { name = "challenge_extreme_en" };

		gameScore score = scoreObj.GetComponent<gameScore>();
		score.textObj = scoreTextObj;
		score.cubeObj = cubeObj;
		tipsSc.cubeObj = cubeObj;

		selectRecord record = recordObj.GetComponent<selectRecord>();
		record.textObj = recordTextObj;
		record.picObj = recordPicObj;
		record.picSprs = levelSprs;

		// Awake and Start of active behaviours run inside this first frame, so they see every
		// reference wired above; running a frame earlier would call them on unset fields.
		Frames(1);
	}

	/// <summary>
	/// Makes a named child holding an AudioSource and returns that source.
	/// </summary>
	static AudioSource source(GameObject parent, string name)
	{
		GameObject obj = new GameObject(name, typeof(AudioSource));
		obj.transform.SetParent(parent.transform);
		return obj.GetComponent<AudioSource>();
	}

	/// <summary>
	/// RectTransform goes first; the GameObject constructor takes it as the object's transform
	/// instead of adding it as a component. Parenting makes the new object's activeInHierarchy
	/// follow its parent.
	/// </summary>
	static GameObject ui(GameObject parent, string name, params Type[] components)
	{
		List<Type> types = new List<Type>(components);
		types.Insert(0, typeof(RectTransform));
		GameObject obj = new GameObject(name, types.ToArray());
		obj.transform.SetParent(parent.transform);
		return obj;
	}

	/// <summary>
	/// Zero or a negative count runs no frame.
	/// </summary>
	public void Frames(int count)
	{
		for(int i = 0; i < count; i++)
			PlayerLoop.Frame(1f / fps);
	}

	/// <summary>
	/// Runs one typed command and returns what the screen shows after it.
	/// </summary>
	public string Run(string line)
	{
		// Removing empty entries lets extra spaces pass; an empty line falls to default as an
		// unknown command, and words after a command that takes none are ignored.
		string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		switch(w.Length > 0 ? w[0] : string.Empty)
		{
		case "play":
			// Calls the handler directly, as the button's click would, but only while the button
			// is on screen.
			click(playObj, ninesSc.showGame);
			break;
		case "menu":
			click(menuObj, ninesSc.showSelect);
			break;
		case "restart":
			click(restartObj, cubeSc.setGame);
			break;
		case "left":
			key(KeyCode.LeftArrow);
			break;
		case "right":
			key(KeyCode.RightArrow);
			break;
		case "up":
			key(KeyCode.UpArrow);
			break;
		case "down":
			key(KeyCode.DownArrow);
			break;
		case "drag":
			// drag needs exactly four numbers: the press point and the release point in screen
			// pixels, origin bottom-left.
			if(w.Length != 5)
				return "drag takes X1 Y1 X2 Y2\n";
			Drag(float.Parse(w[1]), float.Parse(w[2]), float.Parse(w[3]), float.Parse(w[4]), false);
			// The status is taken while the button is still held, so the output shows ad and blur
			// state mid-drag as a held: line, followed by the screen after release.
			string held = "held: " + status();
			Release();
			return held + Screen();
		case "wait":
			if(w.Length != 2)
				return "wait takes S\n";
			// Seconds become rounded frames: wait 1.5 runs 90 frames, wait 0.01 runs 1 and wait 0
			// none.
			Frames((int)Math.Round(float.Parse(w[1]) * fps));
			break;
		case "close":
			// Closing raises the ad's OnAdClosed; with no ad open the command only waits half a
			// second.
			if(InterstitialAd.open != null)
				InterstitialAd.open.Close();
			Frames(fps / 2);
			break;
		default:
			// An unknown command runs no frame, so nothing in the game changes.
			return "unknown command: " + line + "\n";
		}
		return Screen();
	}

	/// <summary>
	/// A button works only while it is on screen, and plays the click sound.
	/// </summary>
	void click(GameObject button, Action onClick)
	{
		// An inactive button gets no sound and no handler, but the half second still passes, so
		// timing is the same either way.
		if(button.activeInHierarchy)
		{
			audioSc.playClick();
			onClick();
		}
		Frames(fps / 2);
	}

	void key(KeyCode k)
	{
		// keyUp lasts one frame only, since each Frame resets it to None at its end; the remaining
		// frames let animations and Invokes advance.
		Input.keyUp = k;
		Frames(fps / 2);
	}

	/// <summary>
	/// Presses the mouse at (x1, y1), moves it to (x2, y2) over 10 frames and, with release,
	/// lets go there.
	/// </summary>
	public void Drag(float x1, float y1, float x2, float y2, bool release = true)
	{
		Input.mousePosition = new Vector3(x1, y1);
		// mouseDown is seen in this first frame only, since Frame clears it; mouseHeld stays on
		// through the moves until Release.
		Input.mouseDown = true;
		Input.mouseHeld = true;
		Frames(1);
		for(int i = 1; i <= 10; i++)
		{
			// Step i of 10 puts the mouse i tenths of the way, so the last step lands exactly on
			// (x2, y2); from 500 to 460 x goes 496, 492 and so on to 460.
			Input.mousePosition = new Vector3(x1 + (x2 - x1) * i / 10, y1 + (y2 - y1) * i / 10);
			Frames(1);
		}
		if(release)
			Release();
	}

	public void Release()
	{
		Input.mouseHeld = false;
		// mouseUp, like mouseDown, lasts a single frame; the following half second lets what the
		// release started play out.
		Input.mouseUp = true;
		Frames(fps / 2);
	}

	static string text(GameObject obj)
	{
		// Newlines become a slash between spaces so a multi-line text stays on one output line.
		return obj.GetComponent<Text>().text.Replace("\n", " / ");
	}

	static string image(GameObject obj)
	{
		Sprite spr = obj.GetComponent<Image>().sprite;
		// A missing sprite shows as none.
		return spr == null ? "none" : spr.name;
	}

	/// <summary>
	/// The tiles as cube places them: (column - 3) * 1.5 + 0.75 across, the same for the row up.
	/// </summary>
	public string[,] Board()
	{
		// Each tile shows 3 to the power of the index of the prefab it was copied from, found by
		// its clone name.
		return cells(cubeSc.transform, 0, 0, 1, obj => Math.Pow(3, Array.FindIndex(prefab_blocks, p => p.name + "(Clone)" == obj.name)).ToString());
	}

	/// <summary>
	/// The score labels, placed at 100 times the tile's position, 40 left and 40 up.
	/// </summary>
	public string[,] Labels()
	{
		return cells(eleScoreObj.transform, -40, 40, 100, obj => obj.GetComponent<Text>().text);
	}

	/// <summary>
	/// Inverts the placement: col = round(((x - dx) / scale - 0.75) / 1.5 + 3), so a tile at x =
	/// -2.25 gives column 1 and a label at x = -415 gives (-375 / 100 - 0.75) / 1.5 + 3 = 0.
	/// Rounding puts a tile caught mid-slide in the nearest cell; positions outside 0..5 are
	/// dropped, and a later child in the same cell overwrites an earlier one. Row 0 is the bottom.
	/// </summary>
	static string[,] cells(Transform parent, float dx, float dy, float scale, Func<GameObject, string> show)
	{
		string[,] cell = new string[6, 6];
		foreach(Transform t in parent.children)
		{
			int col = (int)Math.Round(((t.localPosition.x - dx) / scale - 0.75f) / 1.5f + 3);
			int row = (int)Math.Round(((t.localPosition.y - dy) / scale - 0.75f) / 1.5f + 3);
			if(row >= 0 && row < 6 && col >= 0 && col < 6)
				cell[row, col] = show(t.gameObject);
		}
		return cell;
	}

	static void grid(StringBuilder s, string[,] cell)
	{
		// Each cell is padded to the longest entry, at least 1 wide, so columns line up; with 81
		// the widest, an empty cell prints as a space and a dot.
		int width = 1;
		foreach(string c in cell)
			width = Math.Max(width, c == null ? 1 : c.Length);
		// Row 5 is printed first, so the top of the board comes first as on screen.
		for(int row = 5; row >= 0; row--)
		{
			string[] line = new string[6];
			for(int col = 0; col < 6; col++)
				line[col] = (cell[row, col] ?? ".").PadLeft(width);
			s.AppendLine("  " + string.Join(" ", line));
		}
	}

	string status()
	{
		// Ad state comes from the ads' static fields and blur from the blur component, with the
		// size to one decimal.
		return string.Format("banner {0}, interstitial {1}, blur {2} (size {3:0.0}, iterations {4})\n", BannerView.shown != null ? "shown" : "hidden", InterstitialAd.open != null ? "open" : "closed", blurSc.enabled ? "on" : "off", blurSc.blurSize, blurSc.blurIterations);
	}

	/// <summary>
	/// What the screen shows, and the sounds played since it was last shown.
	/// </summary>
	public string Screen()
	{
		StringBuilder s = new StringBuilder();
		// The select and game screens are checked apart, so the output shows whichever is active,
		// both or neither.
		if(selectObj.activeInHierarchy)
			s.AppendLine("select screen: record " + text(recordTextObj) + ", picture " + image(recordPicObj));
		if(gameObj.activeInHierarchy)
		{
			s.AppendLine("game screen:");
			grid(s, Board());
			s.AppendLine("tip: " + text(tipObj));
			if(challengeObj.activeInHierarchy)
				s.AppendLine("challenge: " + image(challengePicObj) + " on " + image(challengeObj));
			if(scoreObj.activeInHierarchy)
				s.AppendLine("score: " + text(scoreTextObj));
			if(eleScoreObj.transform.children.Count > 0)
			{
				s.AppendLine("tile scores:");
				grid(s, Labels());
			}
		}
		s.Append(status());
		s.AppendLine("sounds: " + (AudioSource.played.Count > 0 ? string.Join(", ", AudioSource.played) : "none"));
		// Reported sounds are cleared, so each Screen lists only sounds played since the previous
		// call or since the scene was built.
		AudioSource.played.Clear();
		return s.ToString();
	}

	public static void Main(string[] args)
	{
		// Two arguments give the screen width and height; any other count keeps 720 by 1280.
		Scene scene = args.Length == 2 ? new Scene(int.Parse(args[0]), int.Parse(args[1])) : new Scene();
		// Reports camera size and canvas match as the first frame left them, so the screen
		// adaptation can be checked by eye.
		Console.WriteLine(string.Format("screen {0}x{1}: camera size {2:0.0}, canvases match {3} and {4}", scene.cam.pixelWidth, scene.cam.pixelHeight, scene.cam.orthographicSize, scene.gameUIObj.GetComponent<CanvasScaler>().matchWidthOrHeight, scene.selectUIObj.GetComponent<CanvasScaler>().matchWidthOrHeight));
		Console.Write(scene.Screen());
		string line;
		// Reads commands until end of input or quit; blank lines are skipped and each command is
		// echoed after > before its result.
		while((line = Console.ReadLine()) != null && line.Trim() != "quit")
		{
			if(line.Trim().Length > 0)
				Console.Write("> " + line.Trim() + "\n" + scene.Run(line));
		}
	}
}
