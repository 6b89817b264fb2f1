/*
 * Drives a car around a loop of waypoints. Start prepares the rigidbody and collects the waypoints
 * before any FixedUpdate indexes them. Each FixedUpdate then turns the current waypoint into steer
 * and throttle inputs, derives engine RPM and a gear from the front wheels, and applies torque,
 * steering, engine pitch and a fixed speed.
 */
using UnityEngine;
using System.Collections.Generic;

public class AICar_Script : MonoBehaviour {

	public WheelCollider FrontLeftWheel;
	public WheelCollider FrontRightWheel;

	public float[] GearRatio;
	public int CurrentGear;
	float EngineRPM;

	public GameObject waypointContainer;
	List<Transform> waypoints;
	int currentWaypoint;

	float inputSteer;
	float inputTorque;

	public float EngineTorque = 600f;
	public float MaxEngineRPM = 3000f;
	public float MinEngineRPM = 1000f;
	public float Velocitiy = 25f;

	Rigidbody rigidBody;
	AudioSource audioSource;


	// Use this for initialization
	void Start () {
		rigidBody = GetComponent<Rigidbody> ();
		audioSource = GetComponent<AudioSource> ();

		// Centre of mass is in local space, so this drops it 1.5 units below the body, which helps
		// the car resist rolling.
		rigidBody.centerOfMass = new Vector3 (rigidBody.centerOfMass.x, -1.5f, rigidBody.centerOfMass.z);
		FrontLeftWheel.ConfigureVehicleSubsteps (5, 10, 10);

		GetWaypoints();
	}
	
	void FixedUpdate()
    {
		rigidBody.drag = rigidBody.velocity.magnitude / 500;

		NavigateTowardsWaypoint ();
        
		// Averages the front wheel rpm and scales it by the current gear ratio; for example, 200
		// and 220 rpm in a gear of ratio 4 give 840.
		EngineRPM = (FrontLeftWheel.rpm + FrontRightWheel.rpm) / 2 * GearRatio[CurrentGear];
		ShiftGears ();

		audioSource.pitch = Mathf.Clamp(Mathf.Abs(EngineRPM/MaxEngineRPM) + 1,0.0f, 2.0f);


		// Torque shrinks as the ratio grows: 600 over a ratio of 4, at input 0.8, gives 120.
		FrontLeftWheel.motorTorque = EngineTorque/GearRatio [CurrentGear] * inputTorque;	
		FrontRightWheel.motorTorque = EngineTorque/GearRatio [CurrentGear] * inputTorque;
		FrontLeftWheel.steerAngle = 20 * inputSteer;
		FrontRightWheel.steerAngle = 20 * inputSteer;


        // Keeps the direction of travel but forces the speed to Velocitiy. A car at rest stays at
        // rest, because the normalized zero vector is zero.
        rigidBody.velocity = Velocitiy * rigidBody.velocity.normalized;

    }


	/// <summary>
	/// An upshift takes the lowest-index gear whose ratio keeps front-left rpm under MaxEngineRPM.
	/// A downshift takes the highest-index gear that keeps it above MinEngineRPM. With no match,
	/// the gear stays as it is.
	/// </summary>
	void ShiftGears() 
	{
		int AppropriateGear = CurrentGear;

		if (EngineRPM >= MaxEngineRPM ) 
		{
			for (int i = 0; i < GearRatio.Length; i ++ ) 
			{
				if (FrontLeftWheel.rpm * GearRatio [i] < MaxEngineRPM ) 
				{
					AppropriateGear = i;
					break;
				}
			}

			CurrentGear = AppropriateGear;
		}

		if (EngineRPM <= MinEngineRPM ) 
		{
			AppropriateGear = CurrentGear;

			for (int j = GearRatio.Length-1; j >= 0; j -- ) 
			{
				if (FrontLeftWheel.rpm * GearRatio [j] > MinEngineRPM ) 
				{
					AppropriateGear = j;
					break;
				}
			}

			CurrentGear = AppropriateGear;
		}
	}

	void GetWaypoints()
    {
		Transform[] PathTransform = waypointContainer.GetComponentsInChildren<Transform> ();
		waypoints = new List<Transform> ();

		for (int i =0; i < PathTransform.Length; i ++ ) 
		{
			// GetComponentsInChildren includes the container's own transform, so it is skipped.
			if (PathTransform [i] != waypointContainer.transform) 
			{
				waypoints.Add (PathTransform [i]);
			}
		}
	}

	void NavigateTowardsWaypoint()
	{
		Vector3 RelativeVector = transform.InverseTransformPoint (new Vector3 (waypoints [currentWaypoint].position.x, transform.position.y, waypoints [currentWaypoint].position.z));
		// This is the sine of the heading error, in the range -1 to 1. A target at x 3, z 4 gives
		// 0.6, which is above 0.5 and cuts torque to zero.
		inputSteer = RelativeVector.x / RelativeVector.magnitude;

		if (Mathf.Abs (inputSteer) < 0.5f) 
		{
			inputTorque = RelativeVector.z / RelativeVector.magnitude - Mathf.Abs (inputSteer);
		} 
		else 
		{
					inputTorque = 0;
		}

		// Within 5 units, the next waypoint becomes the target, wrapping back to the first after
		// the last.
		if (RelativeVector.magnitude < 5.0f) 
		{
			currentWaypoint ++;

			if (currentWaypoint >= waypoints.Count) 
			{
					currentWaypoint = 0;
			}
		}

	}

}
