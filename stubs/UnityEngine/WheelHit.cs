// Stand-in for UnityEngine.WheelHit: where a wheel touches the ground.
namespace UnityEngine
{
	public struct WheelHit
	{
		public Vector3 point, normal;
		public Collider collider;
	}
}
