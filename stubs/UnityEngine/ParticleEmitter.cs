// Stand-in for UnityEngine.ParticleEmitter: whether it emits (no particles are made).
namespace UnityEngine
{
	public class ParticleEmitter : Behaviour
	{
		public bool emit = true;

		public void Emit() { }
	}
}
