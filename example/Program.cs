// The example host, which plays Unity's part for GameController: it builds level 1, runs the frames and takes the
// commands typed on its input, then prints what a player sees.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public static class Program {

	/// <summary>
	/// The controller of the level 1 most recently built. Each LoadLevel(1) replaces it, so callers
	/// such as the tests read it again after a restart.
	/// </summary>
	public static GameController oyun;
	/// <summary>
	/// Kept as a reference because GameObject.Find skips inactive objects, and Yaz reads the
	/// guide's heading whether or not it is shown.
	/// </summary>
	static GameObject yolGosterici;
	/// <summary>
	/// Used with DeclaredOnly so that reflection sees only members GameController declares itself,
	/// not inherited fields such as name, gameObject or enabled.
	/// </summary>
	const BindingFlags Acik = BindingFlags.Public | BindingFlags.Instance;

	// dotnet run --project example -- MODE CAR
	public static void Main(string[] args) {
		// With the invariant culture, typed values such as 0.5 parse with a dot on any machine,
		// and so do Convert.ChangeType in Komut and the printed numbers.
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		// With no arguments the mode is null and the car is 0. A car argument that is not a whole
		// number throws here, before any level is built.
		Baslat(args.Length > 0 ? args[0] : null, args.Length > 1 ? int.Parse(args[1]) : 0);
		Yaz();
		string satir;
		while ((satir = Console.ReadLine()) != null) {
			if (satir.Trim() == string.Empty) continue;
			Komut(satir);
			// Level 0 is built empty, since SahneKur returns for it, so Yaz would fail to find the
			// Sound object; the loop stops instead.
			if (Application.loadedLevel == 0) {
				Console.WriteLine("Level 0, the main menu, was loaded: it is not part of this code, so the example ends (time scale " + Time.timeScale + ", sound " + AudioListener.volume + ")");
				return;
			}
			Yaz();
		}
	}

	// As the menu does: the mode and car chosen, then level 1 loaded
	public static GameController Baslat(string mod, int araba) {
		// Set before the load, because the level's Awake and Start run inside LoadLevel and read
		// these values.
		MenuController.modeSec = mod;
		MenuController.carNumber = araba;
		// LoadLevel clears the scene, calls this to build it, then runs Awake and Start, so oyun
		// is the new round's controller by the time Baslat returns.
		Application.buildLevel = SahneKur;
		Application.LoadLevel(1);
		return oyun;
	}

	// Level 1: a GameController with its fields set as Unity's inspector sets them, and the scene objects that it finds
	public static void SahneKur(int seviye) {
		if (seviye != 1) return;
		oyun = new GameObject("GameController").AddComponent<GameController>();
		// Each GameObject field gets a new inactive object named after the field, so a panel shows
		// only once GameController activates it. Image and Text fields get active objects carrying
		// that component; fields of other types are set below.
		foreach (FieldInfo f in typeof(GameController).GetFields(Acik | BindingFlags.DeclaredOnly)) {
			if (f.FieldType == typeof(GameObject)) f.SetValue(oyun, Gizli(f.Name));
			else if (f.FieldType == typeof(Image)) f.SetValue(oyun, new GameObject(f.Name).AddComponent<Image>());
			else if (f.FieldType == typeof(Text)) f.SetValue(oyun, new GameObject(f.Name).AddComponent<Text>());
		}
		// Four inactive layout markers; a race is expected to activate one of them.
		oyun.raceAlanSecimi = Enumerable.Range(0, 4).Select(i => Gizli("raceAlanSecimi " + i)).ToArray();
		oyun.driftScoreText.enabled = false;
		oyun.selectColor = new Color(1, 0.6f, 0);
		oyun.nonSelectColor = new Color(1, 1, 1);
		oyun.careerRedColor = Color.red;

		// Two player prefabs of each kind, so car numbers 0 and 1 are the ones this scene offers.
		oyun.cars = Arabalar("car", 2, "Player");
		oyun.driftCars = Arabalar("driftCar", 2, "Player");
		oyun.raceCars = Arabalar("raceCar", 9, "rakip");
		// Spawn point i stands at x = 100 + 20i, z = -50, with heading 45i degrees; point 5, for
		// example, is at (200, 0, -50) facing 225.
		oyun.arabaUretmeNoktasi = Enumerable.Range(0, 8).Select(i => Nokta("arabaUretmeNoktasi " + i, 100 + i * 20, -50, i * 45)).ToArray();
		// raceNokta and A (0) share the position (-200, 0, 20).
		oyun.raceNokta = Nokta("raceNokta", -200, 20, 0);
		oyun.driftNokta = Nokta("driftNokta", 300, 300, 90);
		oyun.colNokta = Nokta("colNokta", -300, 300, 180);

		// Checkpoints C (0) to C (125) zigzag forward: x alternates between 0 and 40 while z grows
		// by 60, so C (3) is at (40, 0, 180). Each one's Renderer color marks it.
		for (int i = 0; i < 126; i++) Nokta("C (" + i + ")", i % 2 * 40, i * 60, 0).gameObject.AddComponent<Renderer>();
		Nokta("A (0)", -200, 20, 0);
		yolGosterici = Nokta("YolGosterici", 0, -30, 0).gameObject;
		// These objects are reached by name or tag (Sound, Gaz, MainCamera), not through fields.
		new GameObject("Sound").AddComponent<AudioSource>();
		new GameObject("Gaz").AddComponent<RCCUIController>();
		new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<RCCCamManager>();
	}

	static GameObject Gizli(string ad) {
		GameObject g = new GameObject(ad);
		g.SetActive(false);
		return g;
	}

	static Transform Nokta(string ad, float x, float z, float yon) {
		Transform t = new GameObject(ad).transform;
		t.position = new Vector3(x, 0, z);
		t.rotation = Quaternion.Euler(0, yon, 0);
		return t;
	}

	// Prefabs, not scene objects, each with a car's scripts
	static Transform[] Arabalar(string ad, int sayi, string etiket) => Enumerable.Range(0, sayi).Select(i => {
		// The prefab flag keeps the object out of the scene, so Find and the frames never see it;
		// only Instantiate puts a copy, named with (Clone), into the scene.
		GameObject g = new GameObject(ad + " " + i, true) { tag = etiket };
		g.AddComponent<CarControl>();
		g.AddComponent<RCCCarControllerV2>();
		g.AddComponent<Rigidbody>();
		return g.transform;
	}).ToArray();

	// Frames of 0.02 s
	public static void Oyna(float saniye) {
		// The frame count rounds to the nearest whole number, with ties going to even: 1 s gives
		// 50 frames, while 0.01 s gives 0.5, which rounds to 0.
		for (int i = 0; i < Math.Round(saniye / 0.02); i++) Engine.Frame(0.02f);
	}

	// Seconds to play, name=value, a button's method with its number, or hiz X Y Z
	public static void Komut(string satir) {
		string[] p = satir.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		int esit = satir.IndexOf('=');
		string ad = esit > 0 ? satir.Substring(0, esit).Trim() : string.Empty;
		// Without DeclaredOnly this also matches inherited public fields. MenuController's static
		// fields, such as modeSec, take effect only when a level is next built.
		FieldInfo alan = typeof(GameController).GetField(ad, Acik) ?? typeof(MenuController).GetField(ad);
		// Looked up by the first word; whether it is called depends on the parameter count checked
		// below.
		MethodInfo metot = p.Length > 0 ? typeof(GameController).GetMethod(p[0], Acik | BindingFlags.DeclaredOnly) : null;
		try {
			// The commands are tried in order. A lone number plays that many seconds, and hiz X Y
			// Z sets the player car's velocity. name=value converts the text to the field's type
			// and sets it. A method name followed by as many whole numbers as it has parameters
			// calls that method, as in OynamaSekliSec 2.
			if (p.Length == 1 && float.TryParse(p[0], out float saniye)) Oyna(saniye);
			else if (p.Length == 4 && p[0] == "hiz") GameObject.FindGameObjectWithTag("Player").GetComponent<Rigidbody>().velocity = new Vector3(float.Parse(p[1]), float.Parse(p[2]), float.Parse(p[3]));
			else if (alan != null) alan.SetValue(alan.IsStatic ? null : oyun, Convert.ChangeType(satir.Substring(esit + 1).Trim(), alan.FieldType));
			else if (metot != null && metot.GetParameters().Length == p.Length - 1) metot.Invoke(oyun, p.Skip(1).Select(s => (object)int.Parse(s)).ToArray());
			else Console.WriteLine("Not a command: " + satir);
		}
		catch (Exception e) {
			// Exceptions thrown inside a method called through Invoke arrive wrapped, so the inner
			// message is the one shown.
			Console.WriteLine("Not done: " + (e.InnerException ?? e).Message);
		}
	}

	static void Yaz() {
		FieldInfo[] alanlar = typeof(GameController).GetFields(Acik | BindingFlags.DeclaredOnly);
		object[] degerler = alanlar.Select(f => f.GetValue(oyun)).ToArray();
		// Shown lists the active panels by field name, followed by the active race layout markers.
		Console.WriteLine("Shown: " + string.Join(", ", alanlar.Where((f, i) => degerler[i] is GameObject g && g.activeSelf).Select(f => f.Name).Concat(oyun.raceAlanSecimi.Where(g => g.activeSelf).Select(g => g.name))));
		Console.WriteLine("Texts: " + string.Join(", ", degerler.OfType<Text>().Where(t => t.enabled && t.gameObject.activeSelf && t.text != string.Empty).Select(t => t.gameObject.name + " \"" + t.text + "\" " + t.color)));
		Console.WriteLine("Images: " + string.Join(", ", degerler.OfType<Image>().Select(i => i.gameObject.name + (i.enabled ? " on " : " off ") + i.color)));
		// The prefs are read from the file each time, and a key never saved reads as 0.
		Console.WriteLine("Time scale " + Time.timeScale + ", sound " + AudioListener.volume + ", music " + GameObject.Find("Sound").GetComponent<AudioSource>().volume + ", ToplamPara " + ObscuredPrefs.GetFloat("ToplamPara") + ", BestScore " + ObscuredPrefs.GetInt("BestScore") + ", camera view " + GameObject.FindGameObjectWithTag("MainCamera").GetComponent<RCCCamManager>().cameraMode);
		// GameObject.Find skips inactive objects, so only checkpoints being shown are listed.
		if (MenuController.modeSec == "Career") Console.WriteLine("Checkpoint shown: " + string.Join(", ", Enumerable.Range(0, 126).Select(i => GameObject.Find("C (" + i + ")")?.name).Where(n => n != null)) + ", YolGosterici heading " + yolGosterici.transform.rotation.eulerAngles);
		GameObject araba = GameObject.FindGameObjectWithTag("Player");
		if (araba == null) return;
		Console.WriteLine("Car " + araba.name + " at " + araba.transform.position + ", velocity " + araba.GetComponent<Rigidbody>().velocity + ", heading " + araba.transform.rotation.eulerAngles + ", oynamaSekli " + araba.GetComponent<CarControl>().oynamaSekli);
		Console.WriteLine("RCCCarControllerV2: " + string.Join(", ", typeof(RCCCarControllerV2).GetFields(Acik | BindingFlags.DeclaredOnly).Select(f => f.Name + " " + f.GetValue(araba.GetComponent<RCCCarControllerV2>()))));
	}
}
