using System;
using UnityEngine;

// Does the engine's part: builds the ragdoll and a visible rig, adds the scripts and wrecks.
public class Example
{
	// As WreckPhysics names the parts.
	static readonly string[] kPartNames = new string[]{
		"Body", "Head", "LeftUpperArm", "LeftLowerArm", "LeftHand",
		"LeftUpperLeg", "LeftLowerLeg", "LeftFoot", "LeftSki", "RightFoot",
		"RightHand", "RightLowerArm", "RightLowerLeg", "RightSki", "RightUpperArm",
		"RightUpperLeg", "Rocket"
	};

	public readonly GameObject mRagdoll = new GameObject("Ragdoll");
	public readonly Transform mVisRoot = new GameObject("Skier").transform;
	public readonly Transform[] mParts = new Transform[kPartNames.Length];
	public readonly Transform[] mVisParts = new Transform[kPartNames.Length];
	public readonly Wreck mWreck;

	public Example()
	{
		mVisRoot.position = new Vector3(5f, 0f, 0f);
		for (int i = 0; i < kPartNames.Length; i++)
		{
			mParts[i] = new GameObject(kPartNames[i]).transform;
			mParts[i].gameObject.AddComponent<Rigidbody>();
			mParts[i].parent = mRagdoll.transform;

			// Each visible part is a child of the one before, at a place of its own.
			mVisParts[i] = new GameObject(kPartNames[i]).transform;
			mVisParts[i].position = new Vector3(10f + i, 2f * i, -i);
			mVisParts[i].rotation = new Quaternion { z = i, w = 1f };
			mVisParts[i].parent = i == 0 ? mVisRoot : mVisParts[i - 1];
		}

		// WreckPhysics subscribes to Wreck in Awake, so Wreck comes first.
		mWreck = mRagdoll.AddComponent<Wreck>();
		mRagdoll.AddComponent<WreckPhysics>();
	}

	void Print()
	{
		Console.WriteLine("ragdoll active: " + mRagdoll.activeSelf + ", pos: " + mWreck.GetPos());
	}

	static void Main(string[] inArgs)
	{
		Example scene = new Example();
		scene.Print();
		scene.mWreck.DoWreck(scene.mVisRoot, new Vector3(float.Parse(inArgs[0]), float.Parse(inArgs[1]), float.Parse(inArgs[2])));
		scene.Print();

		foreach (Transform part in scene.mParts)
		{
			Joint joint = part.GetComponent<Joint>();
			Console.WriteLine(part.name + " at " + part.position + ", velocity " + part.GetComponent<Rigidbody>().velocity
				+ (joint == null ? "" : ", " + joint.GetType().Name + " to " + joint.connectedBody.name));
		}
	}
}
