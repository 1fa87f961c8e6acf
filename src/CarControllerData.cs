using UnityEngine;

/// <summary>
/// A car's drive: mass, motor and brakes, tyre grip, steering, anti-roll bars, and the speed
/// limits by distance run. Slips are speeds in units per second.
/// </summary>
public class CarControllerData : ScriptableObject
{
	public enum TractionAxleMode
	{
		Front,
		Rear,
		AllWheels,
	}

	public enum StablizerMode
	{
		Auto,
		OffRoad,
		Comfort,
		Sport,
	}

	/// <summary>
	/// From distance on, the car runs between minSpeed and maxSpeed.
	/// </summary>
	[System.Serializable]
	public class SpeedGradeDef
	{
		public float distance;
		public float minSpeed;
		public float maxSpeed;
	}

	public float Mass = 1200;
	public TractionAxleMode TractionAxle = TractionAxleMode.Rear;
	public bool TractionV3 = true;
	public float MotorMax = 120;
	public float MotorPerformancePeak = 5;
	public float BrakeMax = 20;
	public float BrakeBalance = 0.5f;
	public float BrakeForceFactor = 1;
	public float RollingFrictionSlip = 0.1f;
	public bool Abs = true;
	public bool Esp = true;
	public float EspLevel = 0.1f;
	public float SteerMax = 35;
	public float BaseSpeed = 40;
	public AnimationCurve AngleDiffToSteerCurve = AnimationCurve.Linear(0, 0, 1, 1);
	public AnimationCurve DriveFeeling = AnimationCurve.Linear(0, 0, 1, 1);

	public float ForwardWheelFriction = 1;
	public float SidewaysWheelFriction = 1;
	public float SidewaysDriftFriction = 0.7f;
	public float StaticFrictionMax = 2;
	public float FrontSidewaysGrip = 1;
	public float RearSidewaysGrip = 1;
	public float AirDrag = 0.3f;
	public float FrictionDrag = 1;

	public StablizerMode StabilizerMode = StablizerMode.Auto;
	public float StabilizerFactor = 1;
	public float AntiRollFront = 6000;
	public float AntiRollRear = 6000;
	public float AntiRollBiasFront = 0.5f;
	public float AntiRollBiasRear = 0.5f;
	public bool AntiRollStrictModeFront;
	public bool AntiRollStrictModeRear;

	public SpeedGradeDef[] SpeedGrades;
	public float NitrogenMaxSpeed = 120;
	public float NitrogenMinSpeed = 90;
	public float _nitrogenCameraDistance = 12;

	/// <summary>
	/// How far before a corner's dead zone a chosen turn counts as a perfect drift.
	/// </summary>
	public float _prefectRangeMin = 0;
	public float _prefectRangeMax = 4;

	public GameObject CarExplosionPrefab;
}
