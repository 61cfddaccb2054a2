// Part of the plain stand-in of the Unity engine: scenes, built by builders the host registers.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	/// <summary>A loaded (or loading) scene; default(Scene) stands for none.</summary>
	public struct Scene
	{
		/// <summary>The handle of the scene that objects kept by DontDestroyOnLoad belong to.</summary>
		internal const int DontDestroyOnLoadHandle = -1;

		internal readonly int handle_;

		internal Scene(int handle)
		{
			handle_ = handle;
		}

		/// <summary>The scene's name (null for none).</summary>
		public string name
		{
			get
			{
				SceneManager.Record record = SceneManager.Find(handle_);
				return record != null ? record.name : null;
			}
		}

		/// <summary>Whether the scene's loading has finished.</summary>
		public bool isLoaded
		{
			get
			{
				SceneManager.Record record = SceneManager.Find(handle_);
				return record != null && record.loaded;
			}
		}

		public static bool operator ==(Scene a, Scene b)
		{
			return a.handle_ == b.handle_;
		}

		public static bool operator !=(Scene a, Scene b)
		{
			return a.handle_ != b.handle_;
		}

		public override bool Equals(object other)
		{
			return other is Scene && ((Scene)other).handle_ == handle_;
		}

		public override int GetHashCode()
		{
			return handle_;
		}
	}

	/// <summary>Whether a load replaces the loaded scenes or adds to them.</summary>
	public enum LoadSceneMode
	{
		Single,
		Additive,
	}

	/// <summary>Loads and unloads scenes; a scene is built by the builder the host registered under its name.</summary>
	public static class SceneManager
	{
		/// <summary>A scene loaded or being loaded.</summary>
		internal sealed class Record
		{
			internal int handle;
			internal string name;
			internal bool loaded;
		}

		internal static readonly Dictionary<string, Action> builders_ = new Dictionary<string, Action>();
		private static readonly List<Record> scenes_ = new List<Record>();
		private static int nextHandle_;
		private static int activeHandle_;
		private static int buildingHandle_;
		private static int loading_;

		/// <summary>Loads the scene now, or at the end of the frame when asked during one (or during a load).</summary>
		public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
		{
			if (!CanLoad(sceneName)) {
				return;
			}
			Record record = new Record { handle = ++nextHandle_, name = sceneName };
			if (EngineHost.inFrame_ || loading_ > 0) {
				EngineHost.AfterFrame(() => Load(record, mode));
			} else {
				Load(record, mode);
			}
		}

		/// <summary>Starts loading the scene; it is there at once (not loaded), and built on the next frame.</summary>
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			if (!CanLoad(sceneName)) {
				return null;
			}
			Record record = new Record { handle = ++nextHandle_, name = sceneName };
			scenes_.Add(record);
			return new AsyncOperation(() => Load(record, mode));
		}

		/// <summary>The loaded (or loading) scene of the name, or default(Scene).</summary>
		public static Scene GetSceneByName(string name)
		{
			Record record = scenes_.Find(r => r.name == name);
			return record != null ? new Scene(record.handle) : default(Scene);
		}

		/// <summary>Destroys the objects of the scene and forgets it; false when no such scene is loaded.</summary>
		public static bool UnloadScene(string sceneName)
		{
			Record record = scenes_.Find(r => r.name == sceneName);
			if (record == null) {
				return false;
			}
			DestroyRoots(handle => handle == record.handle);
			scenes_.Remove(record);
			if (activeHandle_ == record.handle) {
				activeHandle_ = scenes_.Count > 0 ? scenes_[0].handle : 0;
			}
			return true;
		}

		//====================================================
		// Engine side
		//====================================================

		/// <summary>The scene with the handle, or null.</summary>
		internal static Record Find(int handle)
		{
			return handle == 0 ? null : scenes_.Find(r => r.handle == handle);
		}

		/// <summary>The scene that new objects join: the one being built, else the active one.</summary>
		internal static int SceneForNewObjects()
		{
			return buildingHandle_ != 0 ? buildingHandle_ : activeHandle_;
		}

		/// <summary>Forgets every scene and builder.</summary>
		internal static void Clear()
		{
			builders_.Clear();
			scenes_.Clear();
			activeHandle_ = 0;
			buildingHandle_ = 0;
			loading_ = 0;
		}

		private static bool CanLoad(string sceneName)
		{
			if (sceneName != null && builders_.ContainsKey(sceneName)) {
				return true;
			}
			Debug.LogError("Scene '" + sceneName + "' couldn't be loaded: no builder is registered for it.");
			return false;
		}

		/// <summary>Builds the scene; a single load first destroys every root object not kept and every scene.</summary>
		private static void Load(Record record, LoadSceneMode mode)
		{
			loading_++;
			try {
				Build(record, mode);
			}
			finally {
				loading_--;
			}
		}

		private static void Build(Record record, LoadSceneMode mode)
		{
			if (mode == LoadSceneMode.Single) {
				DestroyRoots(handle => handle != Scene.DontDestroyOnLoadHandle);
				scenes_.Clear();
			}
			if (!scenes_.Contains(record)) {
				scenes_.Add(record);
			}
			if (mode == LoadSceneMode.Single || activeHandle_ == 0) {
				activeHandle_ = record.handle;
			}
			Console.WriteLine("[engine] scene " + record.name);
			int outerHandle = buildingHandle_;
			buildingHandle_ = record.handle;
			EngineHost.deferAwake_++;
			try {
				builders_[record.name]();
			}
			catch (Exception e) {
				Debug.LogException(e);
			}
			finally {
				EngineHost.deferAwake_--;
				buildingHandle_ = outerHandle;
			}
			record.loaded = true;
			foreach (GameObject go in EngineHost.LiveGameObjects()) {
				if (go.transform.parent_ == null && go.scene_ == record.handle && go.activeSelf) {
					EngineHost.Activate(go);
				}
			}
		}

		private static void DestroyRoots(Predicate<int> which)
		{
			foreach (GameObject go in EngineHost.LiveGameObjects()) {
				if (go.transform.parent_ == null && which(go.scene_)) {
					EngineHost.DestroyNow(go);
				}
			}
		}
	}
}
