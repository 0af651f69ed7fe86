/*
 * Runs one play session of the driving scene in the mode read from MenuController.modeSec. Awake
 * spawns the player car and enables the objects that mode needs, Start applies the stored settings
 * and starts the ad loop, and Update runs the per-frame mode logic: the career countdown, drift
 * scoring and the free and race timers. Each setting is an int kept in ObscuredPrefs where 0 means
 * on; the toggle handlers flip it between 0 and 1, apply it to the UI and to the car found by the
 * Player tag, then save it. Money is added to the ToplamPara key when career time runs out, when a
 * race ends and each time the pause menu opens in free, collision or drift mode. The settings
 * methods find the car by tag, so they depend on Awake having spawned it first.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;




public class GameController : MonoBehaviour {

	#region Araclar

	public Transform[] cars;
	public Transform[] driftCars;
	public Transform[] raceCars;
	private Transform driftcar;
	public Transform[] arabaUretmeNoktasi;
	public Transform raceNokta;
	public Transform driftNokta;
	public Transform colNokta;

	#endregion

	#region Objeler


	public GameObject tilt;
	public GameObject button;
	public GameObject steer;


	public GameObject careerHedefObj;
	public GameObject pauseMenu;
	public GameObject careerMenu;
	public GameObject gameOverMenu;
	public GameObject raceMenu;

	public Image direksiyon;

	public GameObject col;
	public GameObject drift;
	public GameObject raceObj;
	public GameObject race;
	public GameObject traffic;


	public GameObject[] raceAlanSecimi;

	#endregion

	#region UI

	private int oynamaSekli;
	private string modeSec;

	public Image buttonImage;
	public Image tiltImage;
	public Image steerImage;

	public Image musicChechImage;
	public Image effectChechImage;

	public Color selectColor;
	public Color nonSelectColor;
	public Color careerRedColor;

	AudioSource gameSound;
	private int ses;
	private int effect;
	private int abs;
	private int asr;

	public int kariyerNoktaSayisi;
	private int careerScore;
	private float careerTime;
	/// <summary>
	/// Seconds added to careerTime every fifth checkpoint. CareerOtekiniAc lowers it by one every
	/// 25 checkpoints while it is above 5, so it falls from 19 to 5 over 14 steps and then drops
	/// straight to 1.
	/// </summary>
	private float careerTimeEkle = 19;

	public Text careerScoreText;
	public Text kalanSureText;
	public Text scoreText;
	public Text bestScoreText;
	public Text careerMoneyText;
	public Text raceMenuText;
	public Text raceMenuMoney;
	public Text raceTimeText;
	public Text raceArabalarFarkText;
	public bool yarisiKazan;
	public Text reklamGosterText;
	public Text driftScoreText;

	/// <summary>
	/// Fixed at 126 slots; Awake fills each slot from the scene object named "C (i)", so the scene
	/// must contain "C (0)" through "C (125)".
	/// </summary>
	private GameObject[] careerHedefler = new GameObject[126];

	public float timePara;
	public float driftPara;
	/// <summary>
	/// Drift points already converted to money, so each pause pays only the points scored since the
	/// last one.
	/// </summary>
	public float eklenenDriftPara;
	public float checkPara;
	/// <summary>
	/// Makes sure the career payout and the game-over menu happen once, even though Update keeps
	/// entering the time-out branch.
	/// </summary>
	private bool careerParaEkle = true;

	public Image asrAcikKapali;
	public Image absAcikKapali;


	#endregion


	private GameObject yolGosterici;
	private float raceTime;
	private float raceArabalarFark;




	void Awake () {

		modeSec = MenuController.modeSec;

		// With no mode set by the menu, the scene starts as a race.
		if (modeSec == null) {
			modeSec = "Race";
		}
		if (modeSec == "Free") {
			// The int overload of Random.Range excludes the upper bound, so this picks 0 to 7, and
			// arabaUretmeNoktasi needs at least 8 entries.
			int randomgetFreeCarNoktasi = UnityEngine.Random.Range(0,8);
			Instantiate (cars[MenuController.carNumber],arabaUretmeNoktasi[randomgetFreeCarNoktasi].position,arabaUretmeNoktasi[randomgetFreeCarNoktasi].rotation);
		}
		else if(modeSec == "Career"){
			careerHedefObj.SetActive (true);
			careerMenu.SetActive (true);
			kariyerNoktaSayisi = 0;
			careerTime = 15;
			Instantiate (cars[MenuController.carNumber],arabaUretmeNoktasi[5].position,arabaUretmeNoktasi[5].rotation);

			// Checkpoints 0, 5, 10 and so on are tinted careerRedColor, and only checkpoint 0
			// starts visible. CareerOtekiniAc reveals the rest one at a time.
			for (int i = 0; i < careerHedefler.Length; i++) {
				careerHedefler[i] = GameObject.Find("C (" + i + ")");
				if(i%5 == 0){
					careerHedefler[i].GetComponent<Renderer>().material.color = careerRedColor;
				}
				if(i == 0){
					careerHedefler[i].SetActive(true); 
				}
				else {
					careerHedefler[i].SetActive (false); 
				}
			}
		}
		else if(modeSec == "Traffic"){
			traffic.SetActive(true);
			Instantiate (cars[MenuController.carNumber],arabaUretmeNoktasi[2].position,arabaUretmeNoktasi[2].rotation);
		}
		else if (modeSec == "Race") {
			// Picks one of four layouts (0 to 3), so raceAlanSecimi needs four entries. Layout 0
			// turns on race, layout 2 turns on col, and layouts 1 and 3 turn on neither.
			int randomgetRace = UnityEngine.Random.Range(0,4); 
			if(randomgetRace == 0){
				race.SetActive(true);
				col.SetActive(false);	
			}
			else if(randomgetRace == 1 || randomgetRace == 3){
				race.SetActive(false);
				col.SetActive(false);
			}
			else if(randomgetRace == 2){
				race.SetActive(false);
				col.SetActive(true);
			}
			raceObj.SetActive(true);
			raceAlanSecimi[randomgetRace].SetActive(true);
			drift.SetActive (false);

			// This local takes the name of the raceNokta field, so the start point comes from the
			// scene object "A (0)" and not from the inspector field.
			Transform raceNokta = GameObject.Find("A (0)").transform;

			// The opponent, drawn from raceCars indexes 0 to 8, is placed beside the player's
			// start: 7 units back on z for layouts 0 and 1, 5 units to the left on x for layout 2
			// and 5 to the right for layout 3.
			if(randomgetRace == 0 || randomgetRace == 1){
				Instantiate(raceCars[UnityEngine.Random.Range(0,9)],new Vector3(raceNokta.position.x,raceNokta.position.y,raceNokta.position.z - 7 ),raceNokta.rotation);
			}			
			else if(randomgetRace == 2){
				Instantiate(raceCars[UnityEngine.Random.Range(0,9)],new Vector3(raceNokta.position.x - 5,raceNokta.position.y,raceNokta.position.z ),raceNokta.rotation);
			}
			else if(randomgetRace == 3){
				Instantiate(raceCars[UnityEngine.Random.Range(0,9)],new Vector3(raceNokta.position.x + 5,raceNokta.position.y,raceNokta.position.z ),raceNokta.rotation);
			}

			Instantiate (cars[MenuController.carNumber],raceNokta.position,raceNokta.rotation);
		} 
		else if (modeSec == "Col") {
			Instantiate (cars[MenuController.carNumber],colNokta.position,colNokta.rotation);
		}
		else if (modeSec == "Drift") {
			driftcar = Instantiate (driftCars[MenuController.carNumber],driftNokta.position,driftNokta.rotation) as Transform;
		}
		
		yolGosterici = GameObject.Find ("YolGosterici");

		// Reads the stored control scheme and applies it at once, to the UI and to the car just
		// spawned.
		oynamaSekli = ObscuredPrefs.GetInt ("OynamaSekli");
		OynamaSekli ();
	    

	}

	// Use this for initialization
	void Start () {


		// Time.timeScale survives scene loads, and the pause and end screens set it to 0, so it is
		// reset here.
		Time.timeScale = 1f;
		pauseMenu.SetActive (false);


		ses = ObscuredPrefs.GetInt("Ses");
		effect = ObscuredPrefs.GetInt("Effect");
		abs = ObscuredPrefs.GetInt ("Abs");
		asr = ObscuredPrefs.GetInt ("Asr");


		if(GameObject.Find("Sound")!=null){
			gameSound = GameObject.Find ("Sound").GetComponent<AudioSource> ();
		}

		SesAyari ();
		EffectAyari ();

		AbsAyariDegis ();
		AsrAyariDegis ();

		reklamGosterText.gameObject.SetActive (false);
		// The ad countdown text and the ad loop are used only in these four modes. Race and Career
		// never start ads.
		if(modeSec == "Free" || modeSec == "Drift" || modeSec == "Col" || modeSec == "Traffic"){
			reklamGosterText.gameObject.SetActive (true);
			reklamGosterText.text = string.Empty;


	
			// The ad loop starts unless the stored ReklamKapat value equals the code checked here.
			if(ObscuredPrefs.GetInt("ReklamKapat") != 19003){
				StartCoroutine ("ReklamAc");
			}

			// yolGosterici is hidden in every mode except Drift, where it is left as it is, and
			// Career, where it is shown.
			if(modeSec == "Drift"){
				driftScoreText.enabled = true;
			}
			else{
				yolGosterici.SetActive (false);
			}
		} else if(modeSec == "Race"){
			yolGosterici.SetActive (false);
		}
        else
        {
			yolGosterici.SetActive (true);
		}
	}

	// Update is called once per frame
	void Update () {

		if(modeSec == "Career"){
			// When time runs out, the payout runs once and then the game stays frozen. Setting
			// timeScale to 0 every frame keeps Time.deltaTime at 0 from then on.
			if(careerTime <= 0){

				if(careerParaEkle){
					float toplamPara = ObscuredPrefs.GetFloat("ToplamPara");
					if(careerScore > ObscuredPrefs.GetInt("BestScore"))
					{
						ObscuredPrefs.SetInt("BestScore",careerScore);
						bestScoreText.color = Color.yellow;

						const string leaderboardID = "YOUR_LEADERBOARD_ID";
						GooglePlayManager.instance.SubmitScoreById(leaderboardID, careerScore);
					}
					
					bestScoreText.text = string.Empty + ObscuredPrefs.GetInt("BestScore");
					
					scoreText.text = string.Empty +careerScore;
					// Career pays 10 per checkpoint reached; for example, a score of 12 shows and
					// adds 120.
					careerMoneyText.text = string.Empty + careerScore * 10;
					ObscuredPrefs.SetFloat ("ToplamPara",toplamPara + careerScore * 10);
					gameOverMenu.SetActive(true);
					careerParaEkle = false;
				}
				Time.timeScale = 0;
			}
			else{
				careerTime -= Time.deltaTime;
				kalanSureText.text = string.Empty + (int)careerTime;

				// Points yolGosterici at the current target. kariyerNoktaSayisi is public, and
				// CareerOtekiniAc reads it but never advances it.
				yolGosterici.transform.LookAt (careerHedefler[kariyerNoktaSayisi].transform);
			}
		}
		else if(modeSec == "Free" || modeSec == "Col"){
            if (GameObject.Find("Gaz").GetComponent<RCCUIController>().input > 0.1f)
            {
			}
			// Counts seconds of unpaused play; PauseMenu converts them into money at 2 per second.
			timePara += Time.deltaTime;
		}

		else if(modeSec == "Drift"){
			// Sideways speed is the part of the velocity along the car's right axis. Above 4.5,
			// one point is added per frame, so the score grows with frame rate.
			float yanHiz = Mathf.Abs (Vector3.Dot(driftcar.gameObject.GetComponent<Rigidbody>().velocity, driftcar.right));
			
			if(yanHiz > 4.5f){
				driftPara ++;
			}
			
			driftScoreText.text = string.Empty + (int)driftPara;
		}
		else if(modeSec == "Race"){
			raceTime += Time.deltaTime;
		}
	}




	/// <summary>
	/// Loads an interstitial ad, waits 75 s, shows a three-second countdown, shows the ad, waits 3
	/// s and starts itself again by name, so one cycle takes about 81 s. WaitForSeconds runs on
	/// scaled time, so the loop stalls while timeScale is 0.
	/// </summary>
	IEnumerator ReklamAc () {

		reklamGosterText.text = string.Empty;
		AndroidAdMobController.instance.LoadInterstitialAd();
		yield return new WaitForSeconds (75f);
		
		reklamGosterText.text = "AD IN 3..";
		yield return new WaitForSeconds (1f);
		
		reklamGosterText.text = "AD IN 2..";
		yield return new WaitForSeconds (1f);
		
		reklamGosterText.text = "AD IN 1..";
		yield return new WaitForSeconds (1f);
		
		reklamGosterText.text = string.Empty;
		AndroidAdMobController.instance.ShowInterstitialAd();

		yield return new WaitForSeconds (3f);
		StartCoroutine ("ReklamAc");
		
	}

	/// <summary>
	/// 0 means music on at volume 0.4; any other value mutes the music.
	/// </summary>
	void SesAyari(){
		if(ses == 0){
			musicChechImage.enabled = true;
			gameSound.volume = 0.4f;
		}
		else{
			musicChechImage.enabled = false;
			gameSound.volume = 0f;
		}
	}

	/// <summary>
	/// 0 puts back fixed engine pitch and volume ranges on the Player car; any other value sets
	/// them all to zero and sets effectKapali.
	/// </summary>
	void EffectAyari(){
		if(effect == 0){
			effectChechImage.enabled = true;


			GameObject.FindGameObjectWithTag("Player").GetComponent<RCCCarControllerV2>().minEngineSoundPitch = 0.75f;
			GameObject.FindGameObjectWithTag("Player").GetComponent<RCCCarControllerV2>().maxEngineSoundPitch = 1.55f;
			GameObject.FindGameObjectWithTag("Player").GetComponent<RCCCarControllerV2>().minEngineSoundVolume = 0.05f;
			GameObject.FindGameObjectWithTag("Player").GetComponent<RCCCarControllerV2>().maxEngineSoundVolume = 0.75f;
			GameObject.FindGameObjectWithTag("Player").GetComponent<RCCCarControllerV2>().maxGearShiftingSoundVolume = 0.3f;
			GameObject.FindGameObjectWithTag("Player").GetComponent<RCCCarControllerV2>().maxCrashSoundVolume = 0.5f;
			GameObject.FindGameObjectWithTag("Player").GetComponent<RCCCarControllerV2>().maxWindSoundVolume = 0.27f;
			GameObject.FindGameObjectWithTag("Player").GetComponent<RCCCarControllerV2>().maxBrakeSoundVolume = 0.32f;
			GameObject.FindGameObjectWithTag("Player").GetComponent<RCCCarControllerV2>().effectKapali = false;

		}
		else{
			effectChechImage.enabled = false;


			GameObject.FindGameObjectWithTag("Player").GetComponent<RCCCarControllerV2>().minEngineSoundPitch = 0f;
			GameObject.FindGameObjectWithTag("Player").GetComponent<RCCCarControllerV2>().maxEngineSoundPitch = 0f;
			GameObject.FindGameObjectWithTag("Player").GetComponent<RCCCarControllerV2>().minEngineSoundVolume = 0f;
			GameObject.FindGameObjectWithTag("Player").GetComponent<RCCCarControllerV2>().maxEngineSoundVolume = 0f;
			GameObject.FindGameObjectWithTag("Player").GetComponent<RCCCarControllerV2>().maxGearShiftingSoundVolume = 0f;
			GameObject.FindGameObjectWithTag("Player").GetComponent<RCCCarControllerV2>().maxCrashSoundVolume = 0f;
			GameObject.FindGameObjectWithTag("Player").GetComponent<RCCCarControllerV2>().maxWindSoundVolume = 0f;
			GameObject.FindGameObjectWithTag("Player").GetComponent<RCCCarControllerV2>().maxBrakeSoundVolume = 0f;

			GameObject.FindGameObjectWithTag("Player").GetComponent<RCCCarControllerV2>().effectKapali = true;

		}
	}

	/// <summary>
	/// 0 turns the car's ABS on and shows its indicator; any other value turns both off.
	/// </summary>
	void AbsAyariDegis(){
		if(abs == 0){

			GameObject.FindGameObjectWithTag("Player").GetComponent<RCCCarControllerV2>().ABS = true;
			absAcikKapali.enabled = true;
		}
		else{

			GameObject.FindGameObjectWithTag("Player").GetComponent<RCCCarControllerV2>().ABS = false;
			absAcikKapali.enabled = false;
		}
	}

	/// <summary>
	/// Same 0-means-on rule as ABS, applied to the car's ASR flag.
	/// </summary>
	void AsrAyariDegis(){
		if(asr == 0){
			GameObject.FindGameObjectWithTag("Player").GetComponent<RCCCarControllerV2>().ASR = true;
			asrAcikKapali.enabled = true;
		}
		else{
			GameObject.FindGameObjectWithTag("Player").GetComponent<RCCCarControllerV2>().ASR = false;
			asrAcikKapali.enabled = false;
		}
	}

	/// <summary>
	/// Shows the race result screen; the caller sets yarisiKazan first. The gap is the
	/// straight-line distance to the car tagged rakip. The time shows minutes, seconds and
	/// hundredths without zero padding: 75.437 gives "1:15:43", and 65.05 gives "1:5:5". Only a win
	/// adds 1000 to ToplamPara.
	/// </summary>
	public void YarisiKazanKaybet(){

		float toplamPara = ObscuredPrefs.GetFloat("ToplamPara");

		raceMenu.SetActive(true);
		raceArabalarFark = Vector3.Distance(GameObject.FindGameObjectWithTag("Player").transform.position,GameObject.FindGameObjectWithTag("rakip").transform.position);

		raceArabalarFarkText.text = (int)raceArabalarFark + " m";
		raceTimeText.text = Mathf.Floor((int)raceTime / 60) + ":" + (int)raceTime % 60 + ":" + (int)((raceTime * 100) % 100);
		
		if(yarisiKazan){
			raceMenuText.text = "You Win";
			raceMenuText.color = Color.green;
			raceMenuMoney.text = "1000";
		
			ObscuredPrefs.SetFloat("ToplamPara",toplamPara + 1000);

			raceTimeText.color = Color.green;
			raceArabalarFarkText.color = Color.green;
		}
		else{
			raceMenuText.text = "You Lost";
			raceMenuText.color = Color.red;
			raceMenuMoney.text = "0";

			raceTimeText.color = Color.red;
			raceArabalarFarkText.color = Color.red;
		}
		
		// Invoke uses scaled time, so the game freezes 2 s after the result screen appears.
		Invoke ("BitisCalis",2f);
	}

	private void BitisCalis(){
		Time.timeScale = 0f;
	}

	public void CareerOtekiniAc(){
	
		// The caller must advance kariyerNoktaSayisi before this runs. It hides the previous
		// checkpoint (index minus one) and shows the current one, so the index must be between 1
		// and 125.
		careerHedefler[kariyerNoktaSayisi - 1].SetActive (false);
		careerHedefler [kariyerNoktaSayisi].SetActive (true);
		careerScore ++;

		// Indexes 24, 49, 74 and so on shrink the time bonus, and indexes 1, 6, 11 and so on add
		// it. For example, reaching index 6 adds 19 s while careerTimeEkle is still 19.
		if(kariyerNoktaSayisi % 25 == 24){
			if(careerTimeEkle > 5){
				careerTimeEkle --;
			}
			else{
				careerTimeEkle = 1;
			}
		}
		if(kariyerNoktaSayisi % 5 == 1){
			careerTime += careerTimeEkle;
		}
		careerScoreText.text =  string.Empty + careerScore;
	}

	public void RepairNowButon(){
		GameObject.FindGameObjectWithTag ("Player").GetComponent<CarControl>().RepairNow();
	}

	public void KameraDegis(){
		GameObject.FindGameObjectWithTag("MainCamera").GetComponent<RCCCamManager>().ChangeCamera();
	}

	/// <summary>
	/// 0 selects the on-screen buttons, 1 selects tilt and 2 selects the steering wheel,
	/// highlighting the matching icon. Any other value leaves the UI as it is but is still passed
	/// to the car's CarControl.
	/// </summary>
	void OynamaSekli(){
		if (oynamaSekli == 0) {
			button.SetActive (true);
			tilt.SetActive (false);
			steer.SetActive (false);
			direksiyon.enabled = false;


			buttonImage.color = selectColor;
			tiltImage.color = nonSelectColor;
			steerImage.color = nonSelectColor;

			oynamaSekli = 0;
				} 
		else if (oynamaSekli == 1) {
			button.SetActive (false);
			tilt.SetActive (true);
			steer.SetActive (false);
			direksiyon.enabled = false;

			buttonImage.color = nonSelectColor;
			tiltImage.color = selectColor;
			steerImage.color = nonSelectColor;

			oynamaSekli = 1;
		} else if (oynamaSekli == 2) {
			steer.SetActive(true);
			direksiyon.enabled = true;
			button.SetActive (false);
			tilt.SetActive (false);

			buttonImage.color = nonSelectColor;
			tiltImage.color = nonSelectColor;
			steerImage.color = selectColor;

			oynamaSekli = 2;
				}
	
		GameObject.FindGameObjectWithTag("Player").GetComponent<CarControl>().oynamaSekli = oynamaSekli;

		GameObject.FindGameObjectWithTag("Player").GetComponent<CarControl>().OynamaSekli();
	}



	#region Menular
	public void PauseMenu(){


		// All audio is muted while paused. ResumeMenu, MainMenu and RestartMenu set it back to 1.
		AudioListener.volume = 0f;
		if(modeSec == "Free" || modeSec == "Col"){
			// For example, 30 s of play adds 60. timePara is then reset, so the next pause pays
			// only new time.
			ObscuredPrefs.SetFloat("ToplamPara",ObscuredPrefs.GetFloat("ToplamPara") + 2f * timePara);
			timePara = 0f;
		}
		else if(modeSec == "Drift"){
			// Drift pays 2 coins per point not yet paid; eklenenDriftPara holds the points already paid.
			ObscuredPrefs.SetFloat("ToplamPara",ObscuredPrefs.GetFloat("ToplamPara") + 2f * (driftPara - eklenenDriftPara));
			eklenenDriftPara = driftPara;
		}
		pauseMenu.SetActive (true);
		Time.timeScale = 0;
	}

	public void MainMenu(){
		Time.timeScale = 1;
		// Loads the first scene in the build list. timeScale is reset first so the next scene does
		// not start frozen.
		Application.LoadLevel (0);
		AudioListener.volume = 1f;
	}

	public void RestartMenu(){
		Time.timeScale = 1;
		Application.LoadLevel (Application.loadedLevel);
		AudioListener.volume = 1f;
	}

	public void ResumeMenu(){
		Time.timeScale = 1;

		pauseMenu.SetActive (false);
		AudioListener.volume = 1f;
	}

	/// <summary>
	/// Flips only between 0 and 1; any other stored value stays as it is but is still applied and
	/// saved.
	/// </summary>
	public void SesAc(){
		if(ses == 0){
			ses = 1;
		}
		else if(ses == 1){
			ses = 0;
		}

		SesAyari ();
		

		ObscuredPrefs.SetInt ("Ses", ses);
	}

	public void EffectAc(){
		if(effect == 0){
			effect = 1;
		}
		else if(effect == 1){
			effect = 0;
		}

		EffectAyari ();
		
	
		ObscuredPrefs.SetInt ("Effect", effect);
	}

	public void AbsAc(){
		if(abs == 0){
			abs = 1;
		}
		else if(abs == 1){
			abs = 0;
		}

		AbsAyariDegis ();		
	
		ObscuredPrefs.SetInt ("Abs", abs);
	}

	public void AsrAc(){
		if(asr == 0){
			asr = 1;
		}
		else if(asr == 1){
			asr = 0;
		}

		AsrAyariDegis ();		
	
		ObscuredPrefs.SetInt ("Asr", asr);
	}

	/// <summary>
	/// Called with the chosen scheme index; it is saved and then applied right away to the UI and
	/// the car.
	/// </summary>
	public void OynamaSekliSec(int oynamaNumara){
	
			oynamaSekli = oynamaNumara;
		
		ObscuredPrefs.SetInt ("OynamaSekli", oynamaSekli);

		OynamaSekli();
	}

	#endregion
}
