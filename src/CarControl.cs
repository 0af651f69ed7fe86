using UnityEngine;

public class CarControl : MonoBehaviour {

	public int oynamaSekli;

	// 1 tilt, 2 steering wheel, any other value the buttons
	public void OynamaSekli(){
		RCCCarControllerV2 araba = GetComponent<RCCCarControllerV2>();
		araba.tiltControl = oynamaSekli == 1;
		araba.steeringWheelControl = oynamaSekli == 2;
	}

	// Puts the car back on its wheels where it stands, heading kept, and stops it
	public void RepairNow(){
		transform.rotation = Quaternion.Euler(0, transform.rotation.eulerAngles.y, 0);
		GetComponent<Rigidbody>().velocity = Vector3.zero;
	}
}
