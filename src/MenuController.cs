using UnityEngine;

public class MenuController : MonoBehaviour {

	// The mode and the car chosen in the menu, read by GameController when the round starts
	public static string modeSec;
	public static int carNumber;
}
