// Stand-in for UnityEngine.LineRenderer: a line through points (held, not drawn).
namespace UnityEngine
{
	public class LineRenderer : Renderer
	{
		Vector3[] _positions = new Vector3[2];
		float _startWidth = 1f, _endWidth = 1f;

		public void SetPosition(int index, Vector3 position) { _positions[index] = position; }

		public void SetWidth(float start, float end)
		{
			_startWidth = start;
			_endWidth = end;
		}
	}
}
