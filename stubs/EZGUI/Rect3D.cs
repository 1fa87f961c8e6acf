// Stands in for EZ GUI's Rect3D (bought package): a rectangle in space given by three corners.
using UnityEngine;

public struct Rect3D
{
	Vector3 _topLeft, _topRight, _bottomLeft;

	public void FromPoints(Vector3 topLeft, Vector3 topRight, Vector3 bottomLeft)
	{
		_topLeft = topLeft;
		_topRight = topRight;
		_bottomLeft = bottomLeft;
	}

	public void MultFast(Matrix4x4 m)
	{
		_topLeft = m.MultiplyPoint3x4(_topLeft);
		_topRight = m.MultiplyPoint3x4(_topRight);
		_bottomLeft = m.MultiplyPoint3x4(_bottomLeft);
	}
}
