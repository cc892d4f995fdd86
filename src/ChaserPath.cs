using UnityEngine;

#if UNITY_EDITOR
using UnityEditor;
#endif

[ExecuteInEditMode]
public class ChaserPath : MonoBehaviour {
	public Transform[] points;

	Vector3[] normals;
	Vector3[] angles;
	Vector3[] tangents;

	public Vector3 positionToCheck;

	public float LastZPoint() {
		return points[points.Length - 1].position.z;
	}

	void Awake() {
		RebuildIndices();
	}

	[ContextMenu("Rebuild Indices")]
	void RebuildIndices() {
		normals = new Vector3[points.Length - 1];
		angles = new Vector3[points.Length - 1];
		tangents = new Vector3[points.Length - 1];

		//Rebuild all normals
		for(int i = 1; i < points.Length; i++) {
			Vector3 previousPoint = points[i - 1].transform.position;
			Vector3 currentPoint = points[i].transform.position;

			Vector3 normal = (currentPoint - previousPoint).normalized;

			Quaternion rotation = Quaternion.FromToRotation(normal, new Vector3(0, 0, 1));
			Vector3 angle = rotation.eulerAngles * Mathf.Deg2Rad; //CurvedWorld likes radians better

			normals[i-1] = normal;
			angles[i-1] = angle;
			tangents[i - 1] = new Vector3(Mathf.Tan(angle.x), Mathf.Tan(angle.y), Mathf.Tan(angle.z));
		}
	}

	int GetIndex(float zValue) {
		for(int i = 0; i < points.Length; i++) {
			Vector3 point = points[i].transform.position;
			if(zValue < point.z) {
				return Mathf.Max(i - 1, 0);
			}
		}

		return points.Length - 1;
	}

	public Vector3 CalculatePoint(Vector3 predictedPosition) {
		int pointIndex = GetIndex(predictedPosition.z);

		Vector3 basePoint = points[pointIndex].transform.position;

		Vector3 finalNormal = Vector3.zero;
		Vector3 finalAngle = Vector3.zero;
		Vector3 finalTangent = Vector3.zero;

		if(pointIndex < normals.Length) {
			finalNormal = normals[pointIndex];
			finalAngle = angles[pointIndex];
			finalTangent = tangents[pointIndex];
		} else {
			//Out of bounds, just use the last transform
			finalNormal = normals[normals.Length - 1];
			finalAngle = angles[angles.Length - 1];
			finalTangent = tangents[tangents.Length - 1];
		}

		float difference_x = predictedPosition.x - basePoint.x;
		float difference_y = predictedPosition.y - basePoint.y;
		float difference_z = predictedPosition.z - basePoint.z;

		Vector3 rawPosition = Vector3.zero;
		rawPosition.x = difference_z * -finalTangent.y;
		rawPosition.y = difference_z * finalTangent.x;
		rawPosition.z = difference_z;

		return basePoint + rawPosition;
	}

	void OnDrawGizmos() {
		Gizmos.color = Color.red;
		for(int i = 1; i < points.Length; i++) {
			Vector3 point1 = points[i-1].position;
			Vector3 point2 = points[i].position;

			Gizmos.DrawLine(point1, point2);
		}

		Gizmos.color = Color.white;
		for(int i = 0; i < normals.Length; i++) {
			Vector3 point = points[i].position;

			Gizmos.DrawRay(new Ray(point, normals[i]));
		}

		Gizmos.color = Color.yellow;
		Vector3 checkedPoint = CalculatePoint(positionToCheck);
		Gizmos.DrawSphere(checkedPoint, 0.25f);

		Gizmos.color = Color.white;
		Gizmos.DrawSphere(transform.position + positionToCheck, 0.15f);
	}

	public Vector3 GetTarget(float targetZ) {
		return new Vector3(0, 0, 0);
	}
}
