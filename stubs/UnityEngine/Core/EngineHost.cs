// Part of the plain stand-in of the Unity engine: the frame loop that the host (player or test) drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	/// <summary>
	/// The engine's part, driven by the host: Start sets the folders, RegisterScene gives each scene's
	/// builder, SceneManager.LoadScene loads the first scene, and each Step runs one frame of 1/60 s:
	/// operations begun last frame finish, Start runs for scripts not started yet, then FixedUpdate,
	/// Update, due Invokes and coroutines, LateUpdate, end-of-frame coroutines, and last the destroys
	/// asked for (OnDisable, OnDestroy) and scene loads asked for during the frame.
	/// Messages are found by name on each component's class and its bases, private ones too.
	/// </summary>
	public static class EngineHost
	{
		private enum Phase { Fixed, Update, EndOfFrame }

		/// <summary>Slack for comparing game times, so that a wait of whole frames is not put off by rounding.</summary>
		private const float TimeTolerance = 1e-4f;

		private sealed class Invocation
		{
			internal MonoBehaviour owner;
			internal string methodName;
			internal float time;
		}

		private static readonly List<GameObject> gameObjects_ = new List<GameObject>();
		private static readonly List<Component> components_ = new List<Component>();
		private static readonly List<Coroutine> coroutines_ = new List<Coroutine>();
		private static readonly List<Invocation> invocations_ = new List<Invocation>();
		private static readonly List<Object> destroys_ = new List<Object>();
		private static readonly List<AsyncOperation> operations_ = new List<AsyncOperation>();
		private static readonly List<Action> afterFrame_ = new List<Action>();
		private static readonly Dictionary<string, MethodInfo> methods_ = new Dictionary<string, MethodInfo>();

		/// <summary>While above zero, new objects are assets (prefab templates): no messages, no updates.</summary>
		internal static int buildingAsset_;
		/// <summary>While above zero, Awake and OnEnable wait (a scene or a clone is being put together).</summary>
		internal static int deferAwake_;
		/// <summary>True while a frame runs.</summary>
		internal static bool inFrame_;

		//====================================================
		// Host API
		//====================================================

		/// <summary>Resets the engine and sets the resources folder and the folder for saved data (created if missing).</summary>
		public static void Start(string resourcesDir, string persistentDataDir)
		{
			Reset();
			Directory.CreateDirectory(persistentDataDir);
			Application.dataPath = Path.GetFullPath(resourcesDir);
			Application.persistentDataPath = Path.GetFullPath(persistentDataDir);
			Resources.Root = Application.dataPath;
		}

		/// <summary>Registers the builder of a scene: it creates the scene's objects when the scene loads.</summary>
		public static void RegisterScene(string name, Action builder)
		{
			SceneManager.builders_[name] = builder;
		}

		/// <summary>Runs one frame of 1/60 s of game time.</summary>
		public static void Step()
		{
			inFrame_ = true;
			try {
				Time.frameCount++;
				Time.time = Time.frameCount * Time.FrameLength;
				Input.BeginFrame();
				foreach (AsyncOperation operation in operations_.ToArray()) {
					if (operation.startFrame_ < Time.frameCount) {
						operations_.Remove(operation);
						operation.Complete();
					}
				}
				StartScripts();
				SendToAll("FixedUpdate");
				RunCoroutines(Phase.Fixed);
				SendToAll("Update");
				RunInvocations();
				RunCoroutines(Phase.Update);
				SendToAll("LateUpdate");
				RunCoroutines(Phase.EndOfFrame);
				while (destroys_.Count > 0) {
					Object obj = destroys_[0];
					destroys_.RemoveAt(0);
					DestroyNow(obj);
				}
				coroutines_.RemoveAll(c => c.done_);
			}
			finally {
				inFrame_ = false;
			}
			while (afterFrame_.Count > 0) {
				Action action = afterFrame_[0];
				afterFrame_.RemoveAt(0);
				action();
			}
		}

		/// <summary>Runs frames for the given seconds of game time.</summary>
		public static void RunSeconds(float seconds)
		{
			int frames = (int)Math.Round(seconds / Time.FrameLength);
			for (int i = 0; i < frames; i++) {
				Step();
			}
		}

		/// <summary>Ends the application: every live script gets OnApplicationQuit.</summary>
		public static void Quit()
		{
			foreach (Component c in components_.ToArray()) {
				if (c.IsAlive && c.gameObject_.IsLive) {
					Send(c, "OnApplicationQuit");
				}
			}
		}

		/// <summary>Destroys every object (with OnDisable/OnDestroy) and forgets all state: scenes, log handlers, input, loaded assets, player prefs read and billing.</summary>
		public static void Reset()
		{
			// An OnDestroy may create objects (a manager looked up again): they go too, in a few passes.
			for (int pass = 0; pass < 4 && gameObjects_.Exists(g => g.IsLive); pass++) {
				foreach (GameObject go in gameObjects_.ToArray()) {
					if (go.IsLive && go.transform.parent_ == null) {
						DestroyNow(go);
					}
				}
			}
			gameObjects_.Clear();
			components_.Clear();
			coroutines_.Clear();
			invocations_.Clear();
			destroys_.Clear();
			operations_.Clear();
			afterFrame_.Clear();
			SceneManager.Clear();
			Application.ClearLogHandlers();
			buildingAsset_ = 0;
			deferAwake_ = 0;
			inFrame_ = false;
			Time.frameCount = 0;
			Time.time = 0f;
			Input.Reset();
			PlayerPrefs.Reset();
			BillingStandIn.Reset();
			// Setting the folder again forgets the loaded assets.
			Resources.Root = Resources.Root;
		}

		//====================================================
		// Objects
		//====================================================

		internal static void Register(GameObject go)
		{
			gameObjects_.Add(go);
		}

		internal static void Register(Component c)
		{
			components_.Add(c);
		}

		/// <summary>Every live game object of the scenes, in creation order.</summary>
		internal static List<GameObject> LiveGameObjects()
		{
			return gameObjects_.FindAll(go => go.IsLive);
		}

		/// <summary>The scene that new objects join.</summary>
		internal static int SceneForNewObjects()
		{
			return SceneManager.SceneForNewObjects();
		}

		/// <summary>Runs an action once the current frame is over.</summary>
		internal static void AfterFrame(Action action)
		{
			afterFrame_.Add(action);
		}

		internal static void AddOperation(AsyncOperation operation)
		{
			operations_.Add(operation);
		}

		//====================================================
		// Lifecycle
		//====================================================

		/// <summary>Awake, then OnEnable when enabled (once; waits while awakening is deferred).</summary>
		internal static void Awaken(Component c)
		{
			if (c.awoken_ || deferAwake_ > 0) {
				return;
			}
			c.awoken_ = true;
			Send(c, "Awake");
			if (c.IsAlive && (!(c is Behaviour) || ((Behaviour)c).enabled_)) {
				Enable(c);
			}
		}

		internal static void Enable(Component c)
		{
			if (!c.enabledCalled_) {
				c.enabledCalled_ = true;
				Send(c, "OnEnable");
			}
		}

		internal static void Disable(Component c)
		{
			if (c.enabledCalled_) {
				c.enabledCalled_ = false;
				Send(c, "OnDisable");
			}
		}

		/// <summary>The object has become active in the hierarchy: wakes or enables its scripts and those below.</summary>
		internal static void Activate(GameObject go)
		{
			if (deferAwake_ > 0) {
				return;
			}
			foreach (Component c in go.components_.ToArray()) {
				if (!c.IsAlive || !go.activeInHierarchy) {
					continue;
				}
				if (!c.awoken_) {
					Awaken(c);
				} else if (!(c is Behaviour) || ((Behaviour)c).enabled_) {
					Enable(c);
				}
			}
			foreach (Transform child in go.transform.children_.ToArray()) {
				if (child.gameObject_.activeSelf_) {
					Activate(child.gameObject_);
				}
			}
		}

		/// <summary>The object has become inactive in the hierarchy: disables its scripts and those below, stopping their coroutines.</summary>
		internal static void Deactivate(GameObject go)
		{
			foreach (Component c in go.components_.ToArray()) {
				Disable(c);
				StopCoroutines(c);
			}
			foreach (Transform child in go.transform.children_.ToArray()) {
				if (child.gameObject_.activeSelf_) {
					Deactivate(child.gameObject_);
				}
			}
		}

		/// <summary>Runs Start for each enabled, active script not started yet (and for those these create).</summary>
		private static void StartScripts()
		{
			bool started = true;
			while (started) {
				started = false;
				foreach (Component c in components_.ToArray()) {
					if (!c.started_ && c.awoken_ && Updatable(c)) {
						c.started_ = true;
						started = true;
						Send(c, "Start");
					}
				}
			}
		}

		/// <summary>Whether the component gets per-frame messages now.</summary>
		private static bool Updatable(Component c)
		{
			return c.IsAlive && c.awoken_ && c.gameObject_.IsLive && c.gameObject_.activeInHierarchy
				&& (!(c is Behaviour) || ((Behaviour)c).enabled_);
		}

		private static void SendToAll(string message)
		{
			foreach (Component c in components_.ToArray()) {
				if (c.started_ && Updatable(c)) {
					Send(c, message);
				}
			}
		}

		//====================================================
		// Destroy
		//====================================================

		internal static void ScheduleDestroy(Object obj)
		{
			destroys_.Add(obj);
		}

		/// <summary>Destroys now: a game object with everything below it (OnDisable, OnDestroy), a component, or an asset.</summary>
		internal static void DestroyNow(Object obj)
		{
			if (!obj.IsAlive) {
				return;
			}
			if (obj.isAsset_ && buildingAsset_ == 0) {
				Debug.LogError("Destroying assets is not permitted: " + obj.name);
				return;
			}
			GameObject go = obj as GameObject;
			Component component = obj as Component;
			if (go != null) {
				if (go.IsLive && go.activeInHierarchy) {
					Deactivate(go);
				}
				DestroyTree(go);
				Transform parent = go.transform.parent_;
				if (parent != null) {
					parent.children_.Remove(go.transform);
				}
				gameObjects_.RemoveAll(g => g.destroyed_);
				components_.RemoveAll(c => c.destroyed_);
			} else if (component != null) {
				if (component is Transform) {
					Debug.LogError("A Transform cannot be destroyed; destroy its game object.");
					return;
				}
				DestroyComponent(component);
				component.gameObject_.components_.Remove(component);
				components_.Remove(component);
			} else {
				obj.destroyed_ = true;
			}
		}

		private static void DestroyTree(GameObject go)
		{
			foreach (Component c in go.components_.ToArray()) {
				DestroyComponent(c);
			}
			foreach (Transform child in go.transform.children_.ToArray()) {
				DestroyTree(child.gameObject_);
			}
			go.destroyed_ = true;
		}

		private static void DestroyComponent(Component c)
		{
			Disable(c);
			StopCoroutines(c);
			invocations_.RemoveAll(i => i.owner == c);
			if (c.awoken_) {
				Send(c, "OnDestroy");
			}
			c.destroyed_ = true;
		}

		//====================================================
		// Coroutines and Invoke
		//====================================================

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine coroutine = new Coroutine { owner_ = owner, routine_ = routine };
			coroutines_.Add(coroutine);
			Advance(coroutine);
			return coroutine;
		}

		private static void StopCoroutines(Component owner)
		{
			foreach (Coroutine coroutine in coroutines_) {
				if (coroutine.owner_ == owner) {
					coroutine.done_ = true;
				}
			}
		}

		/// <summary>Runs the routine to its next yield and notes what it waits for; a yielded IEnumerator runs as a nested coroutine.</summary>
		private static void Advance(Coroutine coroutine)
		{
			bool more;
			try {
				more = coroutine.routine_.MoveNext();
			}
			catch (Exception e) {
				Debug.LogException(e);
				more = false;
			}
			if (!more) {
				coroutine.done_ = true;
				return;
			}
			object wait = coroutine.routine_.Current;
			if (wait is IEnumerator) {
				wait = StartCoroutine(coroutine.owner_, (IEnumerator)wait);
			}
			coroutine.wait_ = wait;
			coroutine.waitFrame_ = Time.frameCount;
			if (wait is WaitForSeconds) {
				coroutine.resumeTime_ = Time.time + ((WaitForSeconds)wait).seconds_;
			}
		}

		private static bool Ready(Coroutine coroutine, Phase phase)
		{
			object wait = coroutine.wait_;
			if (wait is WaitForEndOfFrame) {
				return phase == Phase.EndOfFrame;
			}
			if (wait is WaitForFixedUpdate) {
				return phase == Phase.Fixed && coroutine.waitFrame_ < Time.frameCount;
			}
			if (phase != Phase.Update) {
				return false;
			}
			if (wait is Coroutine) {
				return ((Coroutine)wait).done_;
			}
			if (wait is AsyncOperation) {
				return ((AsyncOperation)wait).isDone;
			}
			if (wait is WaitForSeconds) {
				return coroutine.waitFrame_ < Time.frameCount && coroutine.resumeTime_ <= Time.time + TimeTolerance;
			}
			return coroutine.waitFrame_ < Time.frameCount;
		}

		private static void RunCoroutines(Phase phase)
		{
			foreach (Coroutine coroutine in coroutines_.ToArray()) {
				if (!coroutine.done_ && Ready(coroutine, phase)) {
					Advance(coroutine);
				}
			}
		}

		internal static void Invoke(MonoBehaviour owner, string methodName, float delay)
		{
			invocations_.Add(new Invocation { owner = owner, methodName = methodName, time = Time.time + delay });
		}

		private static void RunInvocations()
		{
			foreach (Invocation invocation in invocations_.ToArray()) {
				if (invocation.time > Time.time + TimeTolerance || !invocations_.Remove(invocation)) {
					continue;
				}
				MethodInfo method = FindMethod(invocation.owner.GetType(), invocation.methodName, 0);
				if (method == null) {
					Debug.LogError("Trying to Invoke method: " + invocation.owner.GetType().Name + "." + invocation.methodName + " couldn't be called.");
				} else if (invocation.owner.IsAlive) {
					Call(invocation.owner, method, null);
				}
			}
		}

		//====================================================
		// Messages
		//====================================================

		/// <summary>The instance method of the name with the given number of parameters, declared on the type or a base, private ones too.</summary>
		internal static MethodInfo FindMethod(Type type, string name, int parameterCount)
		{
			string key = type.AssemblyQualifiedName + ":" + name + ":" + parameterCount;
			MethodInfo found;
			if (methods_.TryGetValue(key, out found)) {
				return found;
			}
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = type; t != null && found == null; t = t.BaseType) {
				foreach (MethodInfo method in t.GetMethods(flags)) {
					if (method.Name == name && !method.IsGenericMethodDefinition && method.GetParameters().Length == parameterCount) {
						found = method;
						break;
					}
				}
			}
			methods_[key] = found;
			return found;
		}

		/// <summary>Sends the message (no arguments) to the component when its class has it.</summary>
		private static void Send(Component c, string message)
		{
			MethodInfo method = FindMethod(c.GetType(), message, 0);
			if (method != null) {
				Call(c, method, null);
			}
		}

		/// <summary>Calls the method; an exception is logged, and a returned IEnumerator runs as a coroutine.</summary>
		internal static void Call(Component c, MethodInfo method, object[] arguments)
		{
			object result;
			try {
				result = method.Invoke(c, arguments);
			}
			catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException ?? e);
				return;
			}
			if (result is IEnumerator && c is MonoBehaviour && c.gameObject_.activeInHierarchy) {
				StartCoroutine((MonoBehaviour)c, (IEnumerator)result);
			}
		}
	}
}
