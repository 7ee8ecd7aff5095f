/*
 * Turns a character into a jointed ragdoll when it wrecks. The object stays inactive until the
 * Wreck component's wreck event calls OnWreck. OnWreck limits the velocity, activates the object
 * and runs WreckRigidbodies, which detaches each named part, copies its pose from the visual
 * hierarchy, pushes it and joins the parts together. Position requests after that follow the
 * Rocket part.
 */
using UnityEngine;

public class WreckPhysics : MonoBehaviour
{
	private const float kMaxSpeed = 75f;

	/// <summary>
	/// WreckRigidbodies refers to parts by their index in this array, so the joint tree there
	/// depends on this order.
	/// </summary>
	private static readonly string[] kPartNames = new string[]{
		"Body", "Head", "LeftUpperArm", "LeftLowerArm", "LeftHand", 
		"LeftUpperLeg", "LeftLowerLeg", "LeftFoot", "LeftSki", "RightFoot",
		"RightHand", "RightLowerArm", "RightLowerLeg", "RightSki", "RightUpperArm",
		"RightUpperLeg", "Rocket"
	};

	/// <summary>
	/// The Rocket part, and its offset from this object's position when the ragdoll was built, are
	/// used to answer position requests.
	/// </summary>
	Transform 	mFollowTransform;
	Vector3 	mFollowOffset;

	// Use this for initialization
	void Awake ()
	{
		// Found while the parts are still children, and still valid after WreckRigidbodies
		// unparents them.
		mFollowTransform = transform.FindChild("Rocket");

		Wreck wreck = GetComponent<Wreck>();
		wreck.HandleWreck += new Wreck.OnAction<Transform, Vector3>(OnWreck);
		wreck.HandlePosRequest += new Wreck.OnRequest<Vector3>(OnPosRequest);
	}

	void Start()
	{
		gameObject.SetActive(false);
	}

	void Connect(Transform inRoot, Transform inChild, bool inIsFixed = false)
	{
		// Each joint breaks once force or torque goes past 1000, so a hard impact can split the
		// ragdoll.
		float breakForce = 1000f;

		if (inIsFixed)
		{
			FixedJoint joint = inChild.gameObject.AddComponent<FixedJoint>();
			joint.enablePreprocessing = false;
			joint.connectedBody = inRoot.GetComponent<Rigidbody>();
			joint.breakForce = breakForce;
			joint.breakTorque = breakForce;
		}
		else
		{
			CharacterJoint joint = inChild.gameObject.AddComponent<CharacterJoint>();
			joint.enablePreprocessing = false;
			joint.enableProjection = true;
			joint.connectedBody = inRoot.GetComponent<Rigidbody>();
			joint.breakForce = breakForce;
			joint.breakTorque = breakForce;

			// SoftJointLimit is a struct, so each limit is copied, changed and assigned back; all
			// four end up at zero.
			SoftJointLimit limit = joint.lowTwistLimit;
			limit.limit = 0f;
			joint.lowTwistLimit = limit;

			limit = joint.highTwistLimit;
			limit.limit = 0f;
			joint.highTwistLimit = limit;

			limit = joint.swing1Limit;
			limit.limit = 0f;
			joint.swing1Limit = limit;

			limit = joint.swing2Limit;
			limit.limit = 0f;
			joint.swing2Limit = limit;
		}
	}

	/// <summary>
	/// Depth-first search in child order that returns the first transform named inName, or null
	/// when none matches, including when inRoot has no children.
	/// </summary>
	Transform GetTransform(Transform inRoot, string inName)
	{
		Transform retVal = null;
		for (int i = 0; i < inRoot.childCount; i++)
		{
			retVal = inRoot.GetChild(i);
			if (retVal.name == inName) { return retVal; }

			retVal = GetTransform(retVal, inName);
			if (retVal != null) { break; }
		}

		return retVal;
	}

	void OnPosRequest(ref Vector3 inPos)
	{
		// Just follow the rocket
		inPos = mFollowTransform.position - mFollowOffset;
	}

	void OnWreck(Transform inVisTransform, Vector3 inVelocity)
	{
		float mag = inVelocity.magnitude;
		// Example: a velocity of (0, 0, -100) has magnitude 100 and becomes (0, 0, -75).
		if (mag > kMaxSpeed)
		{
			inVelocity = kMaxSpeed * Vector3.Normalize(inVelocity);
		}

		// Activate
		gameObject.SetActive(true);
		WreckRigidbodies(inVisTransform, inVelocity);
	}

	void WreckRigidbodies(Transform inVisTransform, Vector3 inVel)
	{
		// Set position and rotation of each rigidbody to equal the hierarchy order of the mesh
		// Then, create joints to keep them together
		// Give each part the wreck velocity
		Transform[] ragdollParts = new Transform[kPartNames.Length];
		Transform visTransform;
		// Aligning with the visual root first makes the follow offset below measured from that
		// spot.
		transform.position = inVisTransform.root.position;
		transform.rotation = inVisTransform.root.rotation;

		// Every part is found before any is moved, because FindChild searches only direct children
		// and this loop unparents each one.
		for (int i = 0; i < kPartNames.Length; i++)
		{
			ragdollParts[i] = transform.FindChild(kPartNames[i]);
			ragdollParts[i].parent = null;
		}

		for (int i = 0; i < kPartNames.Length; i++)
		{
			visTransform = GetTransform(inVisTransform, kPartNames[i]);
			ragdollParts[i].position = visTransform.position;
			ragdollParts[i].rotation = visTransform.rotation;

			// VelocityChange ignores mass, so every part gets the same added velocity.
			ragdollParts[i].GetComponent<Rigidbody>().AddForce(inVel, ForceMode.VelocityChange);
		}

		// Create connections 

		// 0(C) -> 1(F)
		Connect(ragdollParts[0], ragdollParts[1], true);

		// 0(C) -> 2(C) -> 3(C) -> 4(C)
		Connect(ragdollParts[0], ragdollParts[2]);
		Connect(ragdollParts[2], ragdollParts[3]);
		Connect(ragdollParts[3], ragdollParts[4]);

		// 0(C) -> 5(C) -> 6(C) -> 7(C) -> 8(F)
		Connect(ragdollParts[0], ragdollParts[5]);
		Connect(ragdollParts[5], ragdollParts[6]);
		Connect(ragdollParts[6], ragdollParts[7]);
		Connect(ragdollParts[7], ragdollParts[8], true);

		// 14(C) -> 11(C) -> 10(F)
		// 15(C) -> 12(C) -> 9(C), 12 -> 13(F)
		Connect(ragdollParts[12], ragdollParts[9]);
		Connect(ragdollParts[11], ragdollParts[10], true);
		Connect(ragdollParts[14], ragdollParts[11]);
		Connect(ragdollParts[15], ragdollParts[12]);
		Connect(ragdollParts[12], ragdollParts[13], true);

		// 0 -> 14(C), 0 -> 15(C), 0 -> 16(F)
		Connect(ragdollParts[0], ragdollParts[14]);
		Connect(ragdollParts[0], ragdollParts[15]);
		Connect(ragdollParts[0], ragdollParts[16], true);

		// Update mFollowOffset
		mFollowOffset = mFollowTransform.position - transform.position;
	}
}
