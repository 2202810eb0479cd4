// Stand-in for the Unity engine's object model: Object, GameObject, Component, MonoBehaviour and Transform.
// A destroyed object compares equal to null, as in Unity; Instantiate copies a whole hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string objectName = "";
		internal bool destroyed;
		public virtual string name { get { return objectName; } set { objectName = value; } }

		static bool IsNull(Object o) { return (object)o == null || o.destroyed; }
		public static bool operator ==(Object a, Object b) { return IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object other ? this == other : o == null && IsNull(this); }
		public override int GetHashCode() { return base.GetHashCode(); }

		/// <summary>
		/// Only a GameObject can be copied in this stub: a component passed here fails the cast,
		/// while Unity clones the component's GameObject and returns the matching component on the
		/// copy.
		/// </summary>
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			GameObject copy = Host.Clone((GameObject)(Object)original);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			Host.Awaken(copy);
			return (T)(Object)copy;
		}

		// Takes effect at the end of the frame.
		public static void Destroy(Object obj) { if (obj != null) Host.destroyQueue.Add(obj); }
		public static void DontDestroyOnLoad(Object target) { ((GameObject)target).transform.Root().gameObject.kept = true; }
	}

	public sealed class GameObject : Object
	{
		public string tag = "Untagged";
		internal readonly List<Component> components = new List<Component>();
		internal bool kept;
		public Transform transform { get; private set; }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Host.objects.Add(this);
		}

		// Awake runs at once, except while the host builds a scene: then the whole scene wakes together.
		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			if (!Host.loading && c is MonoBehaviour m) Host.Send(m, "Awake");
			return c;
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }

		public static GameObject Find(string name) { return Host.objects.FirstOrDefault(o => !o.destroyed && o.name == name); }
		/// <summary>
		/// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) { return Host.objects.Where(o => !o.destroyed && o.tag == tag).ToArray(); }
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }

		// What Instantiate copies: a script's public fields, every field of an engine component; references into the
		// copied hierarchy are pointed at the copy.
		internal virtual void CopyFrom(Component source, Func<object, object> map)
		{
			// Private script fields marked SerializeField are not copied in this stub, unlike
			// Unity, which serializes them.
			bool engine = GetType().Assembly == typeof(Component).Assembly;
			for (Type t = GetType(); t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((engine || f.IsPublic) && !f.IsNotSerialized)
						f.SetValue(this, map(f.GetValue(source)));
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;
		public void StartCoroutine(IEnumerator routine) { Host.StartCoroutine(this, routine); }
		// By name, as Unity does: only such coroutines can be stopped by that name.
		public void StartCoroutine(string methodName) { Host.StartCoroutine(this, (IEnumerator)GetType().GetMethod(methodName).Invoke(this, null), methodName); }
		public void StopCoroutine(string methodName) { Host.StopCoroutine(this, methodName); }
	}

	public class Transform : Component, IEnumerable
	{
		Vector3 localPos, scale = Vector3.one;
		Quaternion localRot = Quaternion.identity;
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
		public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
		public Vector3 localScale { get { return scale; } set { scale = value; } }

		public Vector3 position
		{
			get { return parentTransform == null ? localPos : parentTransform.TransformPoint(localPos); }
			set { localPos = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentTransform == null ? localRot : parentTransform.rotation * localRot; }
			set { localRot = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return parentTransform == null ? scale : Vector3.Scale(parentTransform.lossyScale, scale); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }

		// Keeps the world position, rotation and scale, as Unity does.
		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				Vector3 p = position, s = lossyScale;
				Quaternion r = rotation;
				if (parentTransform != null) parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null) value.children.Add(this);
				position = p;
				rotation = r;
				Vector3 ps = value == null ? Vector3.one : value.lossyScale;
				scale = new Vector3(s.x / ps.x, s.y / ps.y, s.z / ps.z);
			}
		}

		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 q = Quaternion.Inverse(rotation) * (p - position), s = lossyScale;
			return new Vector3(q.x / s.x, q.y / s.y, q.z / s.z);
		}

		public void Rotate(Vector3 eulers) { localRot = localRot * Quaternion.Euler(eulers); }
		public void LookAt(Transform target) { rotation = Quaternion.LookRotation(target.position - position, Vector3.up); }
		/// <summary>
		/// Only direct children are matched by their exact name in this stub, while Unity's Find
		/// also takes a path such as "a/b".
		/// </summary>
		public Transform Find(string n) { return children.FirstOrDefault(c => c.gameObject.name == n); }
		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
		internal Transform Root() { return parentTransform == null ? this : parentTransform.Root(); }

		internal override void CopyFrom(Component source, Func<object, object> map)
		{
			Transform t = (Transform)source;
			localPos = t.localPos;
			localRot = t.localRot;
			scale = t.scale;
		}
	}
}
