using UnityEngine;

/// <summary>
/// The line drawn from a weapon's aiming slot to the point its weapon reports.
/// </summary>
public class AimingLine : MonoBehaviour
{
	private LineRenderer _line;
	private System.Func<Vector3> _getPos;

	void Awake()
	{
		_line = GetComponent<LineRenderer>();
	}

	public void setGetPos(System.Func<Vector3> getPos)
	{
		_getPos = getPos;
	}

	public void Show()
	{
		enabled = true;
		_line.enabled = true;
	}

	public void Hide()
	{
		enabled = false;
		_line.enabled = false;
	}

	void Update()
	{
		_line.SetPosition(0, Vector3.zero);
		_line.SetPosition(1, transform.InverseTransformPoint(_getPos()));
	}
}
