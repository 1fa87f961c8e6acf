namespace Weather
{
	/// <summary>
	/// The game's car controller as seen from namespace Weather; its CarCorneringState is the one
	/// the car uses.
	/// </summary>
	public class CarController : global::CarController
	{
	}
}
