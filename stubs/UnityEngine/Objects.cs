// Stand-in for the Unity engine (UnityEngine): objects, components, transforms, time and logging.
// No engine runs here: the program that plays Unity's part makes the objects and calls the scripts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class ExecuteInEditMode : Attribute
	{
	}

	public static class Debug
	{
		public static void LogError(object message) => Console.Error.WriteLine(message);
	}

	public static class Time
	{
		public static float deltaTime { get; set; }
	}

	public class Object
	{
		/// <summary>
		/// This is false only for a null reference, unlike Unity, where a destroyed object also
		/// converts to false.
		/// </summary>
		public static implicit operator bool(Object exists) => !ReferenceEquals(exists, null);
	}

	public class GameObject : Object
	{
		static readonly List<GameObject> made = new List<GameObject>();
		readonly List<Component> components = new List<Component>();
		public string tag = "Untagged";
		public int layer;
		public readonly Transform transform;

		public GameObject()
		{
			transform = AddComponent<Transform>();
			made.Add(this);
		}

		public static GameObject FindGameObjectWithTag(string tag) => made.Find(o => o.tag == tag);

		internal static IEnumerable<GameObject> All => made;

		/// <summary>
		/// No Awake or OnEnable runs here, unlike Unity, which calls them as the component is
		/// added.
		/// </summary>
		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public Component GetComponent(Type type) => components.Find(type.IsInstanceOfType);
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public Renderer renderer => (Renderer)GetComponent(typeof(Renderer));
		public Rigidbody rigidbody => (Rigidbody)GetComponent(typeof(Rigidbody));
		public Component GetComponent(Type type) => gameObject.GetComponent(type);
	}

	public class Behaviour : Component
	{
	}

	public class MonoBehaviour : Behaviour
	{
	}

	public class Transform : Component
	{
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
		public Vector3 forward => rotation * Vector3.forward;
		public Vector3 up => rotation * Vector3.up;
		public Vector3 right => rotation * Vector3.right;
		public Vector3 TransformPoint(Vector3 point) => position + rotation * point;
		public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
		public Vector3 InverseTransformPoint(Vector3 point) => Quaternion.Inverse(rotation) * (point - position);
	}
}
