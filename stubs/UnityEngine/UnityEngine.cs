// A plain stand-in for the Unity engine, which can't run here: only the members the project calls.
// No frame loop, physics step, rendering or scene.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class GameObject
	{
		public string name;
		public readonly Transform transform;
		public bool activeSelf { get; private set; } = true;

		readonly List<Component> mComponents = new List<Component>();

		public GameObject(string inName)
		{
			name = inName;
			transform = new Transform { gameObject = this };
		}

		/// <summary>
		/// Only the flag changes in this stub; Unity also sends OnEnable or OnDisable and
		/// deactivates the children with it.
		/// </summary>
		public void SetActive(bool inValue) => activeSelf = inValue;

		public T GetComponent<T>() where T : Component => mComponents.OfType<T>().FirstOrDefault();

		// Sends Awake, then Start, to the new component.
		public T AddComponent<T>() where T : Component, new()
		{
			// Unity calls Awake here only when the object is active and holds Start until before
			// the first frame; this stub calls both at once, even on an inactive object.
			T component = new T { gameObject = this };
			mComponents.Add(component);
			foreach (string message in new string[]{ "Awake", "Start" })
			{
				component.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(component, null);
			}
			return component;
		}
	}

	public class Component
	{
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public string name => gameObject.name;

		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
	}

	public class MonoBehaviour : Component { }

	// Positions and rotations are in world space.
	public class Transform : Component
	{
		public Vector3 position;
		public Quaternion rotation;

		Transform mParent;
		readonly List<Transform> mChildren = new List<Transform>();

		public Transform parent
		{
			get { return mParent; }
			set
			{
				mParent?.mChildren.Remove(this);
				mParent = value;
				mParent?.mChildren.Add(this);
			}
		}

		public Transform root => mParent == null ? this : mParent.root;
		public int childCount => mChildren.Count;

		public Transform GetChild(int inIndex) => mChildren[inIndex];

		// Direct children only; null if none has the name.
		public Transform FindChild(string inName) => mChildren.Find(child => child.name == inName);
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float inX, float inY, float inZ) { x = inX; y = inY; z = inZ; }

		public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);

		/// <summary>
		/// Unity returns a zero vector for a near-zero input; this stub divides by the magnitude,
		/// so a zero vector divides by zero.
		/// </summary>
		public static Vector3 Normalize(Vector3 inV) => (1f / inV.magnitude) * inV;

		public static Vector3 operator *(float inS, Vector3 inV) => new Vector3(inS * inV.x, inS * inV.y, inS * inV.z);
		public static Vector3 operator +(Vector3 inA, Vector3 inB) => new Vector3(inA.x + inB.x, inA.y + inB.y, inA.z + inB.z);
		public static Vector3 operator -(Vector3 inA, Vector3 inB) => new Vector3(inA.x - inB.x, inA.y - inB.y, inA.z - inB.z);

		public override string ToString() => "(" + x + ", " + y + ", " + z + ")";
	}

	public struct Quaternion
	{
		public float x, y, z, w;
	}

	public enum ForceMode { VelocityChange }

	public class Rigidbody : Component
	{
		public Vector3 velocity;

		// VelocityChange, the only mode here.
		public void AddForce(Vector3 inForce, ForceMode inMode) => velocity = velocity + inForce;
	}

	public struct SoftJointLimit
	{
		public float limit;
	}

	public class Joint : Component
	{
		public Rigidbody connectedBody;
		public bool enablePreprocessing;
		// Unbreakable until set.
		public float breakForce = float.PositiveInfinity, breakTorque = float.PositiveInfinity;
	}

	public class FixedJoint : Joint { }

	public class CharacterJoint : Joint
	{
		static readonly SoftJointLimit kFree = new SoftJointLimit { limit = 180f };

		public bool enableProjection;
		// Free until set.
		public SoftJointLimit lowTwistLimit = kFree, highTwistLimit = kFree, swing1Limit = kFree, swing2Limit = kFree;
	}
}
