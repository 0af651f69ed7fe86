// Stand-ins for the car-physics asset's scripts: the fields and the call that the game's scripts use, and no physics.
using UnityEngine;

public class RCCCarControllerV2 : MonoBehaviour {
	public float minEngineSoundPitch, maxEngineSoundPitch, minEngineSoundVolume, maxEngineSoundVolume;
	public float maxGearShiftingSoundVolume, maxCrashSoundVolume, maxWindSoundVolume, maxBrakeSoundVolume;
	public bool effectKapali, ABS, ASR;
	// The control scheme handed on by CarControl; both false is the buttons
	public bool tiltControl, steeringWheelControl;
}

// The gas pedal, "Gaz"
public class RCCUIController : MonoBehaviour {
	public float input;
}

// The main camera's views, stepped through in turn
public class RCCCamManager : MonoBehaviour {
	public int cameraMode;
	public int cameraModeCount = 3;

	public void ChangeCamera() {
		cameraMode = (cameraMode + 1) % cameraModeCount;
	}
}
