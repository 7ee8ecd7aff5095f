using UnityEngine;

// Raises the wreck and the position request that WreckPhysics answers.
public class Wreck : MonoBehaviour
{
	public delegate void OnAction<T1, T2>(T1 inArg1, T2 inArg2);
	public delegate void OnRequest<T>(ref T inArg);

	public event OnAction<Transform, Vector3> HandleWreck;
	public event OnRequest<Vector3> HandlePosRequest;

	public void DoWreck(Transform inVisTransform, Vector3 inVelocity)
	{
		HandleWreck?.Invoke(inVisTransform, inVelocity);
	}

	// Starts from this object's position; a handler may set it.
	public Vector3 GetPos()
	{
		Vector3 pos = transform.position;
		HandlePosRequest?.Invoke(ref pos);
		return pos;
	}
}
