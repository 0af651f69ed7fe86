/*
 * Drives GameController through the example host. Each test loads level 1 with Program.Baslat,
 * which sets the mode and car and builds the scene, then runs 0.02 s frames with Program.Oyna or
 * calls the controller's button methods, and reads back scene objects, texts, colors and saved
 * prefs. The scene, Time.timeScale, AudioListener.volume and the prefs file are statics shared by
 * every test, so each test starts from a fresh load and an empty prefs file. Loading does not
 * reset the time scale or volume, so the tests expect the start of a round to set them back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

// One class, so that the tests run one at a time over the engine's shared scene, each from no prefs file
public class GameControllerTests {

	/// <summary>
	/// xUnit makes a new instance for each test, so the prefs file is deleted before every one and
	/// every pref starts reading 0.
	/// </summary>
	public GameControllerTests() {
		File.Delete("ObscuredPrefs.txt");
	}

	/// <summary>
	/// Prefabs stay out of the scene, so this finds the round's own player car, the one named with
	/// (Clone).
	/// </summary>
	static GameObject Araba => GameObject.FindGameObjectWithTag("Player");

	[Fact]
	public void Career_StartsWithTheFirstCheckpointAnd15Seconds() {
		GameController oyun = Program.Baslat("Career", 1);
		Program.Oyna(0.02f);
		Assert.True(oyun.careerHedefObj.activeSelf && oyun.careerMenu.activeSelf);
		Assert.Equal("car 1(Clone)", Araba.name);
		// Career starts at spawn point 5, which is at (200, 0, -50).
		Assert.Equal(oyun.arabaUretmeNoktasi[5].position, Araba.transform.position);
		// The first checkpoint is red, and the second is still hidden, since Find skips inactive
		// objects.
		Assert.Equal(Color.red, GameObject.Find("C (0)").GetComponent<Renderer>().material.color);
		Assert.Null(GameObject.Find("C (1)"));
		// The 15 s timer, read after one 0.02 s frame, is expected to show 14.
		Assert.Equal("14", oyun.kalanSureText.text);
	}

	[Theory]
	[InlineData("Free")]
	[InlineData("Traffic")]
	[InlineData("Col")]
	[InlineData("Drift")]
	public void Mode_PutsTheChosenCarInItsPlace(string mod) {
		GameController oyun = Program.Baslat(mod, 1);
		Vector3 yer = Araba.transform.position;
		// Free may use any of the eight spawn points, so the test only checks that the car is on
		// one of them.
		if (mod == "Free") Assert.Contains(oyun.arabaUretmeNoktasi, n => n.position.Equals(yer));
		if (mod == "Traffic") Assert.Equal(oyun.arabaUretmeNoktasi[2].position, yer);
		if (mod == "Col") Assert.Equal(oyun.colNokta.position, yer);
		if (mod == "Drift") Assert.Equal(oyun.driftNokta.position, yer);
		Assert.Equal(mod == "Traffic", oyun.traffic.activeSelf);
		// Only Drift takes its car from driftCars; the other modes use cars.
		Assert.Equal((mod == "Drift" ? "driftCar" : "car") + " 1(Clone)", Araba.name);
	}

	[Fact]
	public void Race_RivalStandsBackOrBesideByTheLayoutDrawn() {
		HashSet<int> gorulen = new HashSet<int>();
		// Expected rival offset from A (0) for each layout: layouts 0 and 1 put it 7 back along z,
		// layout 2 puts it 5 to the left and layout 3 puts it 5 to the right. A (0) has heading 0,
		// so these are world axes.
		Vector3[] fark = { new Vector3(0, 0, -7), new Vector3(0, 0, -7), new Vector3(-5, 0, 0), new Vector3(5, 0, 0) };
		// The layout is drawn at random, so rounds repeat, up to 200, until all four have been
		// seen.
		for (int i = 0; i < 200 && gorulen.Count < 4; i++) {
			GameController oyun = Program.Baslat("Race", 0);
			int alan = Array.FindIndex(oyun.raceAlanSecimi, g => g.activeSelf);
			gorulen.Add(alan);
			Vector3 a = GameObject.Find("A (0)").transform.position;
			Assert.Equal(fark[alan], GameObject.FindGameObjectWithTag("rakip").transform.position - a);
			// The player starts on A (0) whatever layout is drawn.
			Assert.Equal(a, Araba.transform.position);
			// Layout 0 goes with the race panel and layout 2 with the col panel.
			Assert.Equal(alan == 0, oyun.race.activeSelf);
			Assert.Equal(alan == 2, oyun.col.activeSelf);
			Assert.True(oyun.raceObj.activeSelf);
		}
		Assert.Equal(4, gorulen.Count);
	}

	[Fact]
	public void NoMode_PlaysRace() {
		// A null mode is expected to play a race, rivals included.
		GameController oyun = Program.Baslat(null, 0);
		Assert.True(oyun.raceObj.activeSelf);
		Assert.NotNull(GameObject.FindGameObjectWithTag("rakip"));
	}

	[Fact]
	public void Settings_AreReadAtStartAndFlippedAndSaved() {
		// Ses and Effect set to 1 are read as off: music at volume 0, engine sound zeroed and both
		// check images off. Abs and Asr were never saved, so they read as 0 and both start on.
		ObscuredPrefs.SetInt("Ses", 1);
		ObscuredPrefs.SetInt("Effect", 1);
		GameController oyun = Program.Baslat("Free", 0);
		RCCCarControllerV2 rcc = Araba.GetComponent<RCCCarControllerV2>();
		AudioSource ses = GameObject.Find("Sound").GetComponent<AudioSource>();
		Assert.Equal(0f, ses.volume);
		Assert.False(oyun.musicChechImage.enabled || oyun.effectChechImage.enabled);
		Assert.True(rcc.effectKapali && rcc.maxEngineSoundVolume == 0);
		Assert.True(rcc.ABS && rcc.ASR && oyun.absAcikKapali.enabled && oyun.asrAcikKapali.enabled);

		oyun.SesAc();
		oyun.EffectAc();
		oyun.AbsAc();
		oyun.AsrAc();
		// One flip each turns music on at 0.4 and engine volume back to 0.75, and turns ABS and
		// ASR off, saving 0, 0, 1, 1.
		Assert.Equal(0.4f, ses.volume);
		Assert.True(oyun.musicChechImage.enabled && oyun.effectChechImage.enabled);
		Assert.True(!rcc.effectKapali && rcc.maxEngineSoundVolume == 0.75f);
		Assert.False(rcc.ABS || rcc.ASR || oyun.absAcikKapali.enabled || oyun.asrAcikKapali.enabled);
		Assert.Equal(new[] { 0, 0, 1, 1 }, new[] { "Ses", "Effect", "Abs", "Asr" }.Select(ObscuredPrefs.GetInt));
	}

	[Fact]
	public void Setting_OtherThanZeroOrOne_DoesNotFlip() {
		// 2 is neither on nor off, so SesAc leaves it as it is and the music stays at 0.
		ObscuredPrefs.SetInt("Ses", 2);
		GameController oyun = Program.Baslat("Free", 0);
		oyun.SesAc();
		Assert.Equal(2, ObscuredPrefs.GetInt("Ses"));
		Assert.Equal(0f, GameObject.Find("Sound").GetComponent<AudioSource>().volume);
	}

	[Fact]
	public void StartOfPlay_RunsTimeAndShowsTheGuideInCareerOnly() {
		// The time scale is set to 0 first, to show that starting a round sets it back to 1.
		Time.timeScale = 0;
		Program.Baslat("Col", 0);
		Assert.Equal(1f, Time.timeScale);
		// Find skips inactive objects, so null here means the guide is hidden.
		Assert.Null(GameObject.Find("YolGosterici"));
		Program.Baslat("Race", 0);
		Assert.Null(GameObject.Find("YolGosterici"));
		Program.Baslat("Career", 0);
		Assert.NotNull(GameObject.Find("YolGosterici"));
		Assert.True(Program.Baslat("Drift", 0).driftScoreText.enabled);
	}

	[Fact]
	public void Ads_CountDownAfter75SecondsAndPauseStopsTheCount() {
		// The console is captured so that the ad service's lines can be counted.
		StringWriter konsol = new StringWriter();
		Console.SetOut(konsol);
		GameController oyun = Program.Baslat("Traffic", 0);
		Program.Oyna(74);
		// While paused the time scale is 0, so the 10 s of frames add no time and the ad count
		// stays at 74 s of play.
		oyun.PauseMenu();
		Program.Oyna(10);
		Assert.Equal(string.Empty, oyun.reklamGosterText.text);
		oyun.ResumeMenu();
		// At 75 s of play the count shows AD IN 3... Two more seconds show AD IN 1.., and one more
		// shows the ad and clears the text.
		Program.Oyna(1);
		Assert.Equal("AD IN 3..", oyun.reklamGosterText.text);
		Program.Oyna(2);
		Assert.Equal("AD IN 1..", oyun.reklamGosterText.text);
		Program.Oyna(1);
		Assert.Equal(string.Empty, oyun.reklamGosterText.text);
		Assert.Contains("Interstitial ad shown", konsol.ToString());
		Program.Oyna(3);
		// After three more seconds, exactly two interstitial loads have been written.
		Assert.Equal(2, konsol.ToString().Split("Interstitial ad loaded").Length - 1);
	}

	[Fact]
	public void Career_CheckpointsThenTimeUpPaysOnce() {
		GameController oyun = Program.Baslat("Career", 0);
		// Reaching checkpoint 1 hides C (0), scores 1 and adds 19 s to the first 15. That makes 34
		// s, which shows as 33 one frame later.
		oyun.kariyerNoktaSayisi = 1;
		oyun.CareerOtekiniAc();
		Program.Oyna(0.02f);
		Transform hedef = GameObject.Find("C (1)").transform, ok = GameObject.Find("YolGosterici").transform;
		Assert.Null(GameObject.Find("C (0)"));
		Assert.Equal("1", oyun.careerScoreText.text);
		Assert.Equal("33", oyun.kalanSureText.text);
		// The distance and the dot product of the guide's forward with the way to the target
		// agree, to two decimals, only when the guide points straight at C (1).
		Assert.Equal(Vector3.Distance(hedef.position, ok.position), Vector3.Dot(ok.forward, hedef.position - ok.position), 2);

		// 40 s outlasts the 34 s left, so the round ends with time frozen. A score of 1 pays 10,
		// and because it beats the saved best of 0 it becomes the yellow best score.
		Program.Oyna(40);
		Assert.True(oyun.gameOverMenu.activeSelf);
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(new[] { "1", "10", "1" }, new[] { oyun.scoreText.text, oyun.careerMoneyText.text, oyun.bestScoreText.text });
		Assert.Equal(Color.yellow, oyun.bestScoreText.color);
		Assert.Equal(1, ObscuredPrefs.GetInt("BestScore"));
		// Update still runs on frozen frames, so this extra second checks that the 10 is paid only
		// once.
		Program.Oyna(1);
		Assert.Equal(10f, ObscuredPrefs.GetFloat("ToplamPara"));
	}

	[Fact]
	public void Career_TimeBonusEveryFiveCheckpointsOneLessFrom24() {
		GameController oyun = Program.Baslat("Career", 0);
		// Checkpoints 1 to 26 are reached in turn; only C (5), C (10), C (15), C (20) and C (25)
		// come up red.
		for (int i = 1; i <= 26; i++) {
			oyun.kariyerNoktaSayisi = i;
			oyun.CareerOtekiniAc();
			Assert.Equal(i % 5 == 0, GameObject.Find("C (" + i + ")").GetComponent<Renderer>().material.color.Equals(Color.red));
		}
		// The bonuses add up to 15 + 5 × 19 + 18 = 128 s, which shows as 127 one frame later.
		Program.Oyna(0.02f);
		// 15, and 19 at 1, 6, 11, 16 and 21, then 18 at 26
		Assert.Equal("127", oyun.kalanSureText.text);
	}

	[Fact]
	public void Career_UnbeatenBestScoreIsKept() {
		ObscuredPrefs.SetInt("BestScore", 5);
		GameController oyun = Program.Baslat("Career", 0);
		// 16 s outlasts the 15 s timer with a score of 0, so the saved best of 5 stays and is not
		// shown as new.
		Program.Oyna(16);
		Assert.Equal(5, ObscuredPrefs.GetInt("BestScore"));
		Assert.Equal("5", oyun.bestScoreText.text);
		Assert.NotEqual(Color.yellow, oyun.bestScoreText.color);
	}

	[Fact]
	public void Free_PaysTwoCoinsASecondOnceAtEachPause() {
		GameController oyun = Program.Baslat("Free", 0);
		// 10 s at two coins a second pays 20 at the first pause, and the next 5 s pay 10 more at
		// the second. The total of 30 means nothing is paid twice.
		Program.Oyna(10);
		oyun.PauseMenu();
		oyun.ResumeMenu();
		Program.Oyna(5);
		oyun.PauseMenu();
		Assert.Equal(30, ObscuredPrefs.GetFloat("ToplamPara"), 1);
	}

	[Fact]
	public void Drift_CountsSidewaysFramesAndPaysEachPointOnce() {
		GameController oyun = Program.Baslat("Drift", 0);
		// Driving straight ahead for 10 frames scores nothing.
		Araba.GetComponent<Rigidbody>().velocity = Araba.transform.forward * 10;
		Program.Oyna(0.2f);
		Assert.Equal("0", oyun.driftScoreText.text);
		// Sideways, each frame is expected to score 1 point worth 2 coins. The first 10 frames pay
		// 20, each further 5 frames pay 10, and the 20 frames score 20 in all.
		Araba.GetComponent<Rigidbody>().velocity = Araba.transform.right * 10;
		foreach (float para in new[] { 20f, 30f, 40f }) {
			Program.Oyna(para == 20 ? 0.2f : 0.1f);
			oyun.PauseMenu();
			oyun.ResumeMenu();
			Assert.Equal(para, ObscuredPrefs.GetFloat("ToplamPara"));
		}
		Assert.Equal("20", oyun.driftScoreText.text);
	}

	[Theory]
	[InlineData(true, "You Win", 1000)]
	[InlineData(false, "You Lost", 0)]
	public void Race_FinishShowsTheResultAndFreezesTwoSecondsLater(bool kazan, string sonuc, float para) {
		GameController oyun = Program.Baslat("Race", 0);
		// At 65.5 s the shown race time starts with 1:5:, that is one minute and five seconds.
		Program.Oyna(65.5f);
		oyun.yarisiKazan = kazan;
		oyun.YarisiKazanKaybet();
		Assert.True(oyun.raceMenu.activeSelf);
		Assert.Equal(sonuc, oyun.raceMenuText.text);
		Assert.Equal(kazan ? Color.green : Color.red, oyun.raceMenuText.color);
		Assert.Equal(para, ObscuredPrefs.GetFloat("ToplamPara"));
		// The gap is 7 m or 5 m, matching the rival offsets checked in the layout test.
		Assert.Matches("^[57] m$", oyun.raceArabalarFarkText.text);
		Assert.StartsWith("1:5:", oyun.raceTimeText.text);
		// Time freezes two seconds after the result: the game is still running after 1.9 s and
		// frozen after 2.0 s.
		Program.Oyna(1.9f);
		Assert.Equal(1f, Time.timeScale);
		Program.Oyna(0.1f);
		Assert.Equal(0f, Time.timeScale);
	}

	[Fact]
	public void Pause_MutesAndFreezes_ResumeRunsAgain() {
		GameController oyun = Program.Baslat("Race", 0);
		// Pausing mutes the listener and freezes time; resuming sets both back to 1.
		oyun.PauseMenu();
		Assert.True(oyun.pauseMenu.activeSelf);
		Assert.Equal(new[] { 0f, 0f }, new[] { AudioListener.volume, Time.timeScale });
		oyun.ResumeMenu();
		Assert.False(oyun.pauseMenu.activeSelf);
		Assert.Equal(new[] { 1f, 1f }, new[] { AudioListener.volume, Time.timeScale });
	}

	[Fact]
	public void Restart_StartsANewRound_MainMenuLoadsLevelZero() {
		GameController oyun = Program.Baslat("Free", 0);
		// Scheme 1 is chosen before the restart, so the new round's controller, a different
		// object, opens with tilt shown.
		oyun.OynamaSekliSec(1);
		oyun.PauseMenu();
		oyun.RestartMenu();
		Assert.NotSame(oyun, Program.oyun);
		Assert.True(Program.oyun.tilt.activeSelf);
		Assert.Equal(new[] { 1f, 1f }, new[] { AudioListener.volume, Time.timeScale });

		Program.oyun.PauseMenu();
		// MainMenu loads level 0, which builds nothing, so the Sound object is gone; volume and
		// time scale are back to 1.
		Program.oyun.MainMenu();
		Assert.Equal(0, Application.loadedLevel);
		Assert.Null(GameObject.Find("Sound"));
		Assert.Equal(new[] { 1f, 1f }, new[] { AudioListener.volume, Time.timeScale });
	}

	[Fact]
	public void ControlScheme_ShowsItsControlsSavesItAndReachesTheCar() {
		// A saved scheme of 1 is applied at start, both to the UI and to the car.
		ObscuredPrefs.SetInt("OynamaSekli", 1);
		GameController oyun = Program.Baslat("Free", 0);
		RCCCarControllerV2 rcc = Araba.GetComponent<RCCCarControllerV2>();
		Assert.True(oyun.tilt.activeSelf && rcc.tiltControl);

		oyun.OynamaSekliSec(2);
		Assert.True(oyun.steer.activeSelf && oyun.direksiyon.enabled && rcc.steeringWheelControl);
		Assert.False(oyun.tilt.activeSelf || oyun.button.activeSelf || rcc.tiltControl);
		// The images are checked in the order button, tilt, steer; only the chosen steer image
		// takes selectColor.
		Assert.Equal(new[] { oyun.nonSelectColor, oyun.nonSelectColor, oyun.selectColor }, new[] { oyun.buttonImage.color, oyun.tiltImage.color, oyun.steerImage.color });
		Assert.Equal(2, ObscuredPrefs.GetInt("OynamaSekli"));
	}

	[Fact]
	public void ControlScheme_OutsideZeroToTwo_LeavesTheUiAndStillReachesTheCar() {
		GameController oyun = Program.Baslat("Free", 0);
		// 7 is no scheme the UI knows, so the button controls from the start stay shown while the
		// car still gets 7, which CarControl treats as buttons.
		oyun.OynamaSekliSec(7);
		Assert.True(oyun.button.activeSelf);
		Assert.Equal(oyun.selectColor, oyun.buttonImage.color);
		Assert.Equal(7, Araba.GetComponent<CarControl>().oynamaSekli);
	}

	[Fact]
	public void Repair_PutsTheCarOnItsWheelsAndStopsIt() {
		GameController oyun = Program.Baslat("Col", 0);
		// The car is pitched and rolled while moving. Repair keeps heading 70 and the position,
		// and zeroes pitch, roll and velocity.
		Araba.transform.rotation = Quaternion.Euler(30, 70, 120);
		Araba.GetComponent<Rigidbody>().velocity = new Vector3(3, 0, 4);
		Vector3 yer = Araba.transform.position;
		oyun.RepairNowButon();
		Assert.Equal(new Vector3(0, 70, 0), Araba.transform.rotation.eulerAngles);
		Assert.Equal(Vector3.zero, Araba.GetComponent<Rigidbody>().velocity);
		Assert.Equal(yer, Araba.transform.position);
	}

	[Fact]
	public void Camera_StepsToTheNextView() {
		// View 0 steps to 1, as (0 + 1) % 3.
		Program.Baslat("Col", 0).KameraDegis();
		Assert.Equal(1, GameObject.FindGameObjectWithTag("MainCamera").GetComponent<RCCCamManager>().cameraMode);
	}
}
