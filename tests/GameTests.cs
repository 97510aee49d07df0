/*
 * Tests drive the game end to end through Scene: fresh resets the static state that outlives a
 * scene and points PlayerPrefs at a new temporary file before building one, lay sets up a board
 * through cube's private matrix and addBlock_fix, and over plays a round to its end. Assertions
 * read what Scene reports, either the Screen text or the Board and Labels grids, plus tip texts,
 * the static config and ad flags. Several tests build a new Scene without fresh to read back what
 * the last one stored, as a restart would. Because the tests share these statics, the clock and
 * input, parallel runs are switched off.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
	/// <summary>
	/// Reaches the private members the tests set up or inspect: AdsManager's static ad fields,
	/// cube's matrix and addBlock_fix.
	/// </summary>
	const BindingFlags hidden = BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

	/// <summary>
	/// A first run: the game's statics reset and an empty PlayerPrefs file of its own.
	/// </summary>
	static Scene fresh(int width = 720, int height = 1280)
	{
		// A new file name per call means no profile from another test is found, so the game starts
		// from its defaults.
		PlayerPrefs.path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
		// The static config outlives a Scene, so it is replaced here; tests also replace it before
		// a new Scene so that only the stored profile can supply what that scene shows.
		nines.config = new nines.CConfig();
		typeof(AdsManager).GetField("bannerView", hidden).SetValue(null, null);
		typeof(AdsManager).GetField("interstitial", hidden).SetValue(null, null);
		AdsManager.interstitialPlaying = false;
		BannerView.shown = null;
		InterstitialAd.open = null;
		return new Scene(width, height);
	}

	/// <summary>
	/// Lays out the board through cube's own addBlock_fix: rows top first, each cell a level or '.'.
	/// </summary>
	static void lay(Scene s, params string[] rows)
	{
		// Destroy only queues the old tiles until the end of a frame, so the array is cleared at
		// once to free every cell for addBlock_fix.
		foreach(GameObject obj in matrix(s))
			UnityEngine.Object.Destroy(obj);
		Array.Clear(matrix(s));
		for(int i = 0; i < rows.Length; i++)
		{
			string[] cells = rows[i].Split(' ');
			for(int col = 0; col < cells.Length; col++)
			{
				if(cells[col] != ".")
					typeof(cube).GetMethod("addBlock_fix", hidden).Invoke(s.cubeSc, new object[] { 5 - i, col, int.Parse(cells[col]) });
			}
		}
		// One frame removes the destroyed tiles before the test goes on.
		s.Frames(1);
	}

	static GameObject[,] matrix(Scene s)
	{
		// The field's own array, so clearing it in lay clears cube's board.
		return (GameObject[,])typeof(cube).GetField("matrix", hidden).GetValue(s.cubeSc);
	}

	/// <summary>
	/// Ends a round: a full board of levels 2 and 3, none three in a line, that one move to the
	/// left fills.
	/// </summary>
	static readonly string[] full = { ". 3 2 3 2 3", "3 2 3 2 3 2", "2 3 2 3 2 3", "3 2 3 2 3 2", "2 3 2 3 2 3", "3 2 3 2 3 2" };

	/// <summary>
	/// full leaves one gap at the top left; after left the board holds 36 tiles.
	/// </summary>
	static Scene over()
	{
		Scene s = fresh();
		s.Run("play");
		lay(s, full);
		s.Run("left");
		return s;
	}

	static string tip(Scene s)
	{
		return s.tipObj.GetComponent<Text>().text;
	}

	static int tiles(Scene s)
	{
		int n = 0;
		foreach(string c in s.Board())
			n += c == null ? 0 : 1;
		return n;
	}

	[Fact]
	public void StartStoresTheDefaultsAndShowsTheRecord()
	{
		Scene s = fresh();
		Assert.NotEqual(string.Empty, PlayerPrefs.GetString("profile", string.Empty));
		// A first start already writes a profile; the record is the best score in eight digits,
		// with the level 0 picture.
		Assert.StartsWith("select screen: record 00000000, picture level 0 (1)", s.Screen());
		Assert.False(s.gameObj.activeInHierarchy);
	}

	[Fact]
	public void PlayStartsARoundOfFourTiles()
	{
		Scene s = fresh();
		string screen = s.Run("play");
		Assert.Equal(4, tiles(s));
		Assert.Contains("tip: slide to move,merge to get larger one", screen);
		Assert.Contains("challenge: level 1 (3)", screen);
		Assert.Contains("banner shown", screen);
		Assert.Contains("sounds: click, start", screen);
		// Half a second after play the menu button stands at -440.
		Assert.Equal(-440, s.menuObj.transform.localPosition.x);
	}

	[Fact]
	public void ArrowKeysSlideAndMergeThreeEqualTiles()
	{
		Scene s = fresh();
		s.Run("play");
		// Left merges the three level 1 tiles of row 0 into one 9 at column 0 and leaves the row 1
		// tile in place; that makes two tiles, and one dealt tile makes three.
		lay(s, ". . . . . .", ". . . . . .", ". . . . . .", ". . . . . .", "0 . . . . .", ". 1 . 1 1 .");
		string screen = s.Run("left");
		Assert.Equal("9", s.Board()[0, 0]);
		Assert.Equal("1", s.Board()[1, 0]);
		Assert.Equal(3, tiles(s));
		Assert.Contains("sounds: merge", screen);
		Assert.Contains("tip: 3 power of 2 is 9", screen);
		Assert.Contains("challenge: level 3 (27)", screen);
		nines.config = new nines.CConfig();
		// A new Scene with a new config reads curMaxIndex 2, the level of the 9, from the stored
		// profile.
		new Scene();
		Assert.Equal(2, nines.config.curMaxIndex);

		s = new Scene();
		s.Run("play");
		lay(s, "0 1 . . . .");
		string before = s.Screen();
		// A move that changes nothing leaves the screen identical, with no sound and no new tile.
		Assert.Equal(before, s.Run("left"));
		Assert.Equal(2, tiles(s));
	}

	[Fact]
	public void DragPreviewsThenMovesOrPutsTheTilesBack()
	{
		Scene s = fresh();
		s.Run("play");
		lay(s, ". 0 . . . .");
		// A 40 pixel drag returns the tile to column 1, x = (1 - 3) * 1.5 + 0.75 = -2.25, and
		// deals nothing.
		s.Drag(500, 640, 460, 640);
		Assert.Equal(-2.25f, matrix(s)[5, 1].transform.localPosition.x);
		Assert.Equal(1, tiles(s));

		s.Drag(500, 640, 400, 640, false);
		// While held, the tile sits between columns 0 and 1; the release moves it to column 0 and
		// deals a tile.
		Assert.InRange(matrix(s)[5, 1].transform.localPosition.x, -3.7f, -2.3f);
		s.Release();
		Assert.Equal("1", s.Board()[5, 0]);
		Assert.Equal(2, tiles(s));
	}

	[Fact]
	public void DragPreviewQueuesNoMergedTile()
	{
		Scene s = fresh();
		s.Run("play");
		lay(s, ". 0 0 0 . .");
		// Three level 0 tiles merge into one 3 at column 0; two tiles in all means only the dealt
		// tile was added.
		s.Drag(500, 640, 100, 640);
		Assert.Equal("3", s.Board()[5, 0]);
		Assert.Equal(2, tiles(s));
	}

	[Fact]
	public void GameOverCountsTheTilesAndSavesTheBestScore()
	{
		Scene s = over();
		Assert.Equal(36, tiles(s));
		int sum = 0;
		foreach(string label in s.Labels())
			sum += int.Parse(label);
		// The labels total the score; the corner label is 81.
		Assert.Equal("81", s.Labels()[0, 0]);
		Assert.Equal("18", s.Labels()[0, 1]);
		Assert.Equal(sum, s.cubeSc.score);
		string screen = s.Run("wait 1");
		Assert.Contains("score: " + sum, screen);
		Assert.Contains("tip: game end. slide back", screen);
		// A second after the end the score and end tip show, the menu is at -800, the challenge is
		// hidden and the best score is stored for the next start.
		Assert.Equal(-800, s.menuObj.transform.localPosition.x);
		Assert.False(s.challengeObj.activeInHierarchy);
		Assert.Equal(sum, nines.config.bestScore);
		nines.config = new nines.CConfig();
		Assert.Contains("record " + sum.ToString("00000000"), new Scene().Screen());
	}

	[Fact]
	public void InterstitialHoldsTheBoardUntilClosed()
	{
		Scene s = over();
		// The first drag after the end opens the interstitial, which stays until closed; after
		// close, a drag shows banner and blur while held. Ending a second round shows an
		// interstitial again within 2.5 s.
		Assert.Contains("interstitial closed, blur off", s.Run("wait 1.5"));
		Assert.Contains("interstitial open, blur on (size 0.0, iterations 1)", s.Run("drag 360 400 360 900"));
		Assert.True(AdsManager.interstitialPlaying);
		s.Run("close");
		Assert.False(AdsManager.interstitialPlaying);
		Assert.Contains("held: banner shown, interstitial closed, blur on (size 1.8, iterations 0)", s.Run("drag 360 640 360 700"));
		s.Run("drag 360 400 360 900");
		s.Run("wait 2");
		s.Run("play");
		lay(s, full);
		s.Run("left");
		Assert.Contains("interstitial open", s.Run("wait 2.5"));
	}

	[Fact]
	public void DragAfterGameOverBlursBackToTheSelectScreen()
	{
		Scene s = over();
		s.Run("wait 2");
		s.Run("close");
		// With the ad closed, a short drag leaves the blur at size 0; a 140 pixel drag raises it
		// to 4.2 while held and leads back to the select screen, clearing the labels, and two
		// seconds on the blur is near 0 with no iterations.
		Assert.Contains("blur on (size 0.0, iterations 1)", s.Run("drag 360 640 360 700"));
		string screen = s.Run("drag 360 600 360 740");
		Assert.Contains("held: banner shown, interstitial closed, blur on (size 4.2, iterations 1)", screen);
		Assert.Contains("game screen", screen);
		s.Run("wait 1.5");
		Assert.Contains("select screen: record " + s.cubeSc.score.ToString("00000000"), s.Screen());
		Assert.Empty(s.eleScoreObj.transform.children);
		s.Run("wait 2");
		Assert.InRange(s.blurSc.blurSize, -0.1f, 0);
		Assert.Equal(0, s.blurSc.blurIterations);
		Assert.Contains("tip: slide to move", s.Run("play"));
	}

	[Fact]
	public void MenuPausesTheRoundAndPlayResumesIt()
	{
		Scene s = fresh();
		s.Run("play");
		string[,] board = s.Board();
		string screen = s.Run("menu");
		Assert.StartsWith("select screen", screen);
		Assert.Contains("banner hidden", screen);
		Assert.Contains("sounds: click", screen);
		// Forty seconds on the select screen leave the tip as it was; resuming plays only the
		// click with the board unchanged, and the tip changes within 9.5 s of resuming.
		s.Run("wait 40");
		Assert.Equal("slide to move,merge to get larger one", tip(s));
		Assert.Contains("sounds: click\n", s.Run("play"));
		Assert.Equal(board, s.Board());
		s.Run("wait 2");
		Assert.Equal("slide to move,merge to get larger one", tip(s));
		s.Run("wait 7.5");
		Assert.NotEqual("slide to move,merge to get larger one", tip(s));
	}

	[Fact]
	public void RestartDealsANewBoardAndItsOwnTips()
	{
		Scene s = fresh();
		s.Run("play");
		lay(s, ". 0 . 1 . .");
		Assert.Contains("sounds: move", s.Run("left"));
		s.Run("menu");
		s.Run("play");
		// restart deals four tiles, zeroes the score, sets the start tip again and plays only the
		// click; that tip then holds for 19 s.
		string screen = s.Run("restart");
		Assert.Equal(4, tiles(s));
		Assert.Equal(0, s.cubeSc.score);
		Assert.Contains("tip: slide to move,merge to get larger one", screen);
		Assert.Contains("sounds: click\n", screen);
		s.Run("wait 19");
		Assert.Equal("slide to move,merge to get larger one", tip(s));
	}

	[Fact]
	public void ProverbsFollowTheStartTipAfter20To35Seconds()
	{
		Scene s = fresh();
		s.Run("play");
		// The start tip holds for 19 s and is a proverb by 35 s; a merge tip set at 18 s still
		// shows 17 s later.
		s.Run("wait 19");
		Assert.Equal("slide to move,merge to get larger one", tip(s));
		s.Run("wait 16");
		Assert.Contains(tip(s), new[] { "Three generations to make a gentleman", "When three know it,all know it", "Tow is company, three is none" });

		s = fresh();
		s.Run("play");
		s.Run("wait 18");
		lay(s, "1 1 1 . . .");
		s.Run("left");
		s.Run("wait 17");
		Assert.Equal("3 power of 2 is 9", tip(s));
	}

	[Fact]
	public void TextsAreChineseWhenTheSystemLanguageIs()
	{
		// A zh culture makes Application.systemLanguage Chinese; the finally sets the invariant
		// culture, whose empty name gives English for the tests that follow.
		CultureInfo.CurrentUICulture = new CultureInfo("zh-CN");
		try
		{
			Scene s = fresh();
			string screen = s.Run("play");
			Assert.Contains("tip: 滑动来移动 / 合并得到更大的数字", screen);
			Assert.Contains("on challenge_cn", screen);
			lay(s, "1 1 1 . . .");
			Assert.Contains("tip: 3的2次方是9", s.Run("left"));
			s.Run("wait 35");
			Assert.Matches("^\\p{IsCJKUnifiedIdeographs}", tip(s));
			Assert.Equal("游戏结束，滑动返回", tip(over()));
		}
		finally
		{
			CultureInfo.CurrentUICulture = CultureInfo.InvariantCulture;
		}
	}

	[Fact]
	public void ChallengeShowsTheLevelAfterTheHighestEverReached()
	{
		Scene s = fresh();
		// Reaching level 4 gives a level 5 challenge; with 16 set, merging three 16s gives level
		// 17 on the extreme background.
		nines.setMaxIndex(4);
		Assert.Contains("challenge: level 5 (243) on challenge_en", s.Run("play"));
		nines.setMaxIndex(16);
		lay(s, "16 16 16 . . .");
		Assert.Contains("challenge: level 17 (129140163) on challenge_extreme_en", s.Run("left"));
	}

	[Fact]
	public void ProfileIsStoredEncryptedAtOnceAndReadAtTheNextStart()
	{
		fresh();
		nines.setBestScore(1234);
		nines.setMaxIndex(3);
		// The stored profile text does not hold the field name as written, yet a new Scene reads
		// the best score and level back.
		Assert.DoesNotContain("bestScore", PlayerPrefs.GetString("profile", string.Empty));
		nines.config = new nines.CConfig();
		Assert.StartsWith("select screen: record 00001234, picture level 3 (27)", new Scene().Screen());
	}

	[Fact]
	public void ScreenAdapterFitsNarrowAndWideScreens()
	{
		Scene s = fresh(540, 1200);
		// 540 by 1200 gives camera size 12 and match 0; 900 by 1200 gives 9.6 and match 1. Half
		// the view's width, size times aspect, is 5.4 and 7.2.
		Assert.Equal(12, s.cam.orthographicSize, 3);
		Assert.Equal(0, s.gameUIObj.GetComponent<CanvasScaler>().matchWidthOrHeight);
		Assert.Equal(0, s.selectUIObj.GetComponent<CanvasScaler>().matchWidthOrHeight);
		s = fresh(900, 1200);
		Assert.Equal(9.6, s.cam.orthographicSize, 3);
		Assert.Equal(1, s.gameUIObj.GetComponent<CanvasScaler>().matchWidthOrHeight);
		Assert.Equal(1, s.selectUIObj.GetComponent<CanvasScaler>().matchWidthOrHeight);
	}

	[Fact]
	public void EventsReachTheirSubscribers()
	{
		Scene s = fresh();
		List<string> events = new List<string>();
		s.ninesSc.startGameEvent += () => events.Add("start");
		s.cubeSc.moveBeforeEvent += () => events.Add("moveBefore");
		s.cubeSc.moveAfterEvent += () => events.Add("moveAfter");
		s.cubeSc.gameoverBeforeEvent += () => events.Add("gameoverBefore");
		s.cubeSc.gameoverAfterEvent += () => events.Add("gameoverAfter");
		s.Run("play");
		s.Run("menu");
		s.Run("play");
		lay(s, full);
		s.Run("left");
		s.Run("wait 2");
		// Resuming after menu raises no second start event; one move raises its before and after
		// events, then the end raises both game over events, in that order.
		Assert.Equal(new[] { "start", "moveBefore", "moveAfter", "gameoverBefore", "gameoverAfter" }, events);
	}
}
