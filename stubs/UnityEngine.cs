// Stand-in for the Unity engine (namespace UnityEngine), which is not on these machines and is not
// rebuilt: only the members that src/, the start and the tests call, written from those callers, and a
// frame loop (life cycle, coroutines, one-frame input) that the start drives through Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The scene and its frame loop: Awake and OnEnable when an object is first active, Start once
    /// before the first Update, Update each frame, then the coroutines. Exceptions are logged.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        static readonly List<Coroutine> Routines = new List<Coroutine>();
        internal static bool Loaded;
        internal static int FrameCount;

        internal static double Now
        {
            get { return FrameCount * (double)Time.deltaTime; }
        }

        public static void Clear()
        {
            Objects.Clear();
            Routines.Clear();
            Loaded = false;
            FrameCount = 0;
            Input.EndFrame();
        }

        public static void Frame()
        {
            Loaded = true;
            FrameCount++;
            foreach (GameObject Go in Objects.ToArray())
            {
                if (Go.activeInHierarchy)
                {
                    Wake(Go, false);
                }
            }

            List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
            foreach (GameObject Go in Objects.ToArray())
            {
                Behaviours.AddRange(Go.GetComponents<MonoBehaviour>());
            }
            foreach (MonoBehaviour B in Behaviours)
            {
                if (Live(B) && !B.Started)
                {
                    B.Started = true;
                    Call(B, "Start");
                }
            }
            foreach (MonoBehaviour B in Behaviours)
            {
                if (Live(B) && B.Started)
                {
                    Call(B, "Update");
                }
            }

            foreach (Coroutine C in Routines.ToArray())
            {
                if (!C.Done && C.Owner.gameObject.activeInHierarchy && FrameCount >= C.ResumeFrame && Now >= C.ResumeAt - 0.0001)
                {
                    C.Step();
                }
            }
            Routines.RemoveAll(C => C.Done);
            Input.EndFrame();
        }

        static bool Live(MonoBehaviour B)
        {
            return B.enabled && B.gameObject.activeInHierarchy;
        }

        internal static void Activated(GameObject Root)
        {
            if (!Loaded)
            {
                return;
            }
            foreach (GameObject Go in Objects.ToArray())
            {
                if (Go.activeInHierarchy && Go.transform.IsChildOf(Root.transform))
                {
                    Wake(Go, true);
                }
            }
        }

        static void Wake(GameObject Go, bool Again)
        {
            foreach (MonoBehaviour B in Go.GetComponents<MonoBehaviour>())
            {
                if (!B.Awoken)
                {
                    B.Awoken = true;
                    Call(B, "Awake");
                    if (Live(B))
                    {
                        Call(B, "OnEnable");
                    }
                }
                else if (Again && B.enabled)
                {
                    Call(B, "OnEnable");
                }
            }
        }

        internal static void Enabled(Behaviour Target)
        {
            MonoBehaviour B = Target as MonoBehaviour;
            if (Loaded && B != null && B.Awoken && B.gameObject.activeInHierarchy)
            {
                Call(B, "OnEnable");
            }
        }

        static void Call(MonoBehaviour B, string Name)
        {
            MethodInfo M = B.GetType().GetMethod(Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (M == null)
            {
                return;
            }
            try
            {
                M.Invoke(B, null);
            }
            catch (TargetInvocationException E)
            {
                Debug.LogException(E.InnerException);
            }
        }

        internal static Coroutine Start(MonoBehaviour Owner, IEnumerator Routine)
        {
            Coroutine C = new Coroutine { Owner = Owner, Routine = Routine };
            C.Step();
            if (!C.Done)
            {
                Routines.Add(C);
            }
            return C;
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour Owner;
        internal IEnumerator Routine;
        internal bool Done;
        internal int ResumeFrame;
        internal double ResumeAt;

        internal void Step()
        {
            try
            {
                if (!Routine.MoveNext())
                {
                    Done = true;
                    return;
                }
            }
            catch (Exception E)
            {
                Done = true;
                Debug.LogException(E);
                return;
            }
            WaitForSeconds Wait = Routine.Current as WaitForSeconds;
            ResumeFrame = Engine.FrameCount + 1;
            ResumeAt = Engine.Now + (Wait != null ? Wait.Seconds : 0);
        }
    }

    public class WaitForSeconds
    {
        internal float Seconds;

        public WaitForSeconds(float Seconds)
        {
            this.Seconds = Seconds;
        }
    }

    public class Object
    {
        static int NextID;
        readonly int ID = ++NextID;
        string Name = string.Empty;

        public virtual string name
        {
            get { return Name; }
            set { Name = value; }
        }

        public int GetInstanceID()
        {
            return ID;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            T[] Found = FindObjectsOfType<T>();
            return Found.Length > 0 ? Found[0] : null;
        }

        /// <summary>
        /// Those on active objects, in the order the objects were made.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> Found = new List<T>();
            foreach (GameObject Go in Engine.Objects)
            {
                if (Go.activeInHierarchy)
                {
                    Found.AddRange(Go.GetComponents<T>());
                }
            }
            return Found.ToArray();
        }
    }

    public class GameObject : Object
    {
        /// <summary>
        /// Any string can be set as a tag in this stub, whereas Unity throws when the tag is not
        /// defined in the project.
        /// </summary>
        public string tag = "Untagged";
        readonly List<Component> Components = new List<Component>();
        bool Active = true;

        public GameObject(string Name)
        {
            name = Name;
            transform = AddComponent<Transform>();
            Engine.Objects.Add(this);
        }

        public Transform transform { get; private set; }

        public bool activeSelf
        {
            get { return Active; }
        }

        public bool active
        {
            get { return activeInHierarchy; }
        }

        public bool activeInHierarchy
        {
            get { return Active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool Value)
        {
            bool Was = activeInHierarchy;
            Active = Value;
            // Only activation calls into the engine. Deactivating runs no OnDisable here, while
            // Unity calls OnDisable on the enabled scripts of objects that become inactive.
            if (!Was && activeInHierarchy)
            {
                Engine.Activated(this);
            }
        }

        public T GetComponent<T>()
        {
            T[] Found = GetComponents<T>();
            return Found.Length > 0 ? Found[0] : default(T);
        }

        public T[] GetComponents<T>()
        {
            List<T> Found = new List<T>();
            foreach (Component C in Components)
            {
                if (C is T)
                {
                    Found.Add((T)(object)C);
                }
            }
            return Found.ToArray();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T C = new T();
            C.gameObject = this;
            Components.Add(C);
            return C;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            foreach (GameObject Go in Engine.Objects)
            {
                T C = Go.GetComponent<T>();
                // Searches every registered object, inactive ones included, in creation order.
                // Unity's overload without includeInactive skips inactive objects and checks the
                // object itself before its children.
                if (C != null && Go.transform.IsChildOf(transform))
                {
                    return C;
                }
            }
            return default(T);
        }

        public bool CompareTag(string Tag)
        {
            return gameObject.tag == Tag;
        }
    }

    public class Transform : Component
    {
        /// <summary>
        /// Plain fields, so moving a parent does not move its children here, whereas Unity keeps
        /// children at their offset from the parent.
        /// </summary>
        public Vector3 position;
        public Transform parent;
        Vector3 Angles;

        /// <summary>
        /// Each angle is kept in 0 to 360.
        /// </summary>
        public Vector3 eulerAngles
        {
            get { return Angles; }
            set { Angles = new Vector3(Wrap(value.x), Wrap(value.y), Wrap(value.z)); }
        }

        static float Wrap(float Angle)
        {
            return (Angle % 360 + 360) % 360;
        }

        public void Translate(float X, float Y, float Z)
        {
            position += new Vector3(X, Y, Z);
        }

        public void Rotate(Vector3 By)
        {
            eulerAngles = Angles + By;
        }

        public bool IsChildOf(Transform Parent)
        {
            for (Transform T = this; T != null; T = T.parent)
            {
                if (T == Parent)
                {
                    return true;
                }
            }
            return false;
        }
    }

    public class Behaviour : Component
    {
        bool Enabled = true;

        public bool enabled
        {
            get { return Enabled; }
            set
            {
                bool Was = Enabled;
                Enabled = value;
                // Disabling runs no OnDisable in this stub; Unity calls it.
                if (!Was && value)
                {
                    Engine.Enabled(this);
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool Awoken;
        internal bool Started;

        public Coroutine StartCoroutine(IEnumerator Routine)
        {
            return Engine.Start(this, Routine);
        }

        public void StopCoroutine(Coroutine Routine)
        {
            Routine.Done = true;
        }
    }

    public class Collider : Behaviour
    {
        /// <summary>
        /// Every collider is treated as a sphere of this radius around its object's position.
        /// Unity's base Collider has no radius, and Unity tests each collider's real shape.
        /// </summary>
        public float radius = 0.5f;
    }

    public class MeshRenderer : Behaviour
    {
        Material[] Materials = { new Material() };

        public Material material
        {
            get { return Materials[0]; }
            set { Materials[0] = value; }
        }

        /// <summary>
        /// A copy: edit it, then assign it back.
        /// </summary>
        public Material[] materials
        {
            get { return (Material[])Materials.Clone(); }
            set { Materials = (Material[])value.Clone(); }
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip Clip)
        {
            // Prints the clip's name instead of playing audio as Unity does.
            Console.WriteLine("Sound: " + Clip.name);
        }
    }

    public class Animator : Behaviour
    {
        public void SetTrigger(string Trigger)
        {
            Console.WriteLine("Animator " + name + ": " + Trigger);
        }
    }

    public class ParticleSystem : Component
    {
        public void Play()
        {
            Console.WriteLine("Particles " + name + " at " + transform.position);
        }
    }

    /// <summary>
    /// Has no projection: a pointer position is the world point it points at.
    /// </summary>
    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                foreach (GameObject Go in Engine.Objects)
                {
                    if (Go.tag == "MainCamera" && Go.activeInHierarchy)
                    {
                        return Go.GetComponent<Camera>();
                    }
                }
                return null;
            }
        }

        public Ray ScreenPointToRay(Vector3 Point)
        {
            // No projection: the given point is taken as a world point, while Unity maps screen
            // pixels through the camera's projection.
            return new Ray(transform.position, Point - transform.position);
        }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 Origin, Vector3 Direction)
        {
            origin = Origin;
            direction = Direction / Direction.magnitude;
        }
    }

    public struct RaycastHit
    {
        public Transform transform { get; internal set; }
    }

    public static class Physics
    {
        /// <summary>
        /// The nearest enabled collider on an active object whose sphere the ray meets within the
        /// distance.
        /// </summary>
        public static bool Raycast(Ray R, out RaycastHit Hit, float MaxDistance)
        {
            Hit = new RaycastHit();
            bool Found = false;
            float Best = MaxDistance;
            foreach (GameObject Go in Engine.Objects)
            {
                Collider C = Go.GetComponent<Collider>();
                if (C == null || !C.enabled || !Go.activeInHierarchy)
                {
                    continue;
                }
                Vector3 ToCentre = Go.transform.position - R.origin;
                float Along = Vector3.Dot(ToCentre, R.direction);
                float Miss = Vector3.Dot(ToCentre, ToCentre) - Along * Along;
                if (Miss > C.radius * C.radius || Along < -C.radius)
                {
                    continue;
                }
                float Distance = Math.Max(0, Along - (float)Math.Sqrt(C.radius * C.radius - Miss));
                if (Distance <= Best)
                {
                    Best = Distance;
                    Hit.transform = Go.transform;
                    Found = true;
                }
            }
            return Found;
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float X, float Y, float Z)
        {
            x = X;
            y = Y;
            z = Z;
        }

        public float magnitude
        {
            get { return (float)Math.Sqrt(x * x + y * y + z * z); }
        }

        public static Vector3 operator +(Vector3 A, Vector3 B)
        {
            return new Vector3(A.x + B.x, A.y + B.y, A.z + B.z);
        }

        public static Vector3 operator -(Vector3 A, Vector3 B)
        {
            return new Vector3(A.x - B.x, A.y - B.y, A.z - B.z);
        }

        public static Vector3 operator *(Vector3 A, float F)
        {
            return new Vector3(A.x * F, A.y * F, A.z * F);
        }

        public static Vector3 operator /(Vector3 A, float F)
        {
            return new Vector3(A.x / F, A.y / F, A.z / F);
        }

        public static float Dot(Vector3 A, Vector3 B)
        {
            return A.x * B.x + A.y * B.y + A.z * B.z;
        }

        public static float Distance(Vector3 A, Vector3 B)
        {
            return (A - B).magnitude;
        }

        public static Vector3 Lerp(Vector3 A, Vector3 B, float T)
        {
            return A + (B - A) * Math.Clamp(T, 0, 1);
        }

        public static Vector3 MoveTowards(Vector3 From, Vector3 To, float MaxStep)
        {
            float Gap = Distance(From, To);
            return Gap <= MaxStep ? To : From + (To - From) * (MaxStep / Gap);
        }

        public override string ToString()
        {
            return "(" + x.ToString("0.##") + ", " + y.ToString("0.##") + ", " + z.ToString("0.##") + ")";
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float R, float G, float B, float A = 1)
        {
            r = R;
            g = G;
            b = B;
            a = A;
        }

        public static Color white { get { return new Color(1, 1, 1); } }
        public static Color red { get { return new Color(1, 0, 0); } }
        public static Color yellow { get { return new Color(1, 1, 0); } }
    }

    public static class Mathf
    {
        public static float Ceil(float F)
        {
            return (float)Math.Ceiling(F);
        }

        public static float MoveTowards(float From, float To, float MaxStep)
        {
            return Math.Abs(To - From) <= MaxStep ? To : From + Math.Sign(To - From) * MaxStep;
        }
    }

    public static class Time
    {
        /// <summary>
        /// A fixed 1/60 s here; in Unity deltaTime is the measured time of the last frame.
        /// </summary>
        public static readonly float deltaTime = 1f / 60;
    }

    public static class Random
    {
        static readonly System.Random Source = new System.Random();

        /// <summary>
        /// Max is exclusive.
        /// </summary>
        public static int Range(int Min, int Max)
        {
            return Source.Next(Min, Max);
        }
    }

    public static class Debug
    {
        public static void Log(object Message)
        {
            Console.WriteLine(Message);
        }

        public static void LogException(Exception E)
        {
            // Prints only the type and message, whereas Unity also logs the stack trace.
            Console.WriteLine("Exception: " + E.GetType().Name + ": " + E.Message);
        }
    }

    public static class Application
    {
        public static void OpenURL(string Url)
        {
            // Prints the address instead of opening it as Unity does.
            Console.WriteLine("OpenURL: " + Url);
        }
    }

    /// <summary>
    /// Kept in a text file, "key value" a line: playerprefs.txt in the current folder, or the file
    /// that the PLAYERPREFS environment variable names.
    /// </summary>
    public static class PlayerPrefs
    {
        static string LoadedPath;
        static readonly Dictionary<string, int> Values = new Dictionary<string, int>();

        static string Load()
        {
            // Values come from a text file that is read again only when the path changes. Unity
            // keeps preferences in platform storage such as the registry on Windows.
            string Path = Environment.GetEnvironmentVariable("PLAYERPREFS") ?? "playerprefs.txt";
            if (Path != LoadedPath)
            {
                LoadedPath = Path;
                Values.Clear();
                if (File.Exists(Path))
                {
                    foreach (string Line in File.ReadAllLines(Path))
                    {
                        string[] Parts = Line.Split(' ');
                        Values[Parts[0]] = int.Parse(Parts[1]);
                    }
                }
            }
            return Path;
        }

        public static int GetInt(string Key)
        {
            Load();
            int Value;
            return Values.TryGetValue(Key, out Value) ? Value : 0;
        }

        public static void SetInt(string Key, int Value)
        {
            string Path = Load();
            Values[Key] = Value;
            List<string> Lines = new List<string>();
            foreach (KeyValuePair<string, int> Pair in Values)
            {
                Lines.Add(Pair.Key + " " + Pair.Value);
            }
            // Every SetInt rewrites the file at once, whereas Unity writes to disk on
            // PlayerPrefs.Save or on quitting.
            File.WriteAllLines(Path, Lines);
        }
    }

    public enum KeyCode
    {
        /// <summary>
        /// Only five keys, numbered 0 to 4 here. Unity's KeyCode has many more, with other numbers,
        /// such as Escape = 27.
        /// </summary>
        Escape,
        Alpha1,
        Alpha2,
        Alpha3,
        P
    }

    /// <summary>
    /// Set by the host for one frame.
    /// </summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> Keys = new HashSet<KeyCode>();
        static bool MouseDown;
        public static Vector3 mousePosition;

        public static bool GetKeyDown(KeyCode Key)
        {
            return Keys.Contains(Key);
        }

        public static bool GetMouseButtonDown(int Button)
        {
            // Only the left button (0) is ever down here, so any other button reports false.
            return MouseDown && Button == 0;
        }

        public static void PressKey(KeyCode Key)
        {
            Keys.Add(Key);
        }

        public static void Click(Vector3 Position)
        {
            MouseDown = true;
            mousePosition = Position;
        }

        internal static void EndFrame()
        {
            Keys.Clear();
            MouseDown = false;
        }
    }

    public class HideInInspector : Attribute
    {
    }
}
