// Part of the plain stand-in of the Unity engine: input, fed by the host.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Mouse, key, button and touch state as the game reads it during a frame. The host feeds
	/// presses and releases at any time (PressKey, BeginTouch...); the frame loop
	/// calls BeginFrame before the frame's updates, which applies what was fed. A press reads as
	/// Down for the one frame it is applied in and a release as Up; a press and its release fed
	/// before the same frame take effect on two frames in a row. The first finger on the screen
	/// also drives mouse button 0, as on a touch device.
	/// </summary>
	public static class Input
	{
		private enum Kind { Key, TouchBegin, TouchMove, TouchEnd }

		private struct Feed
		{
			public Kind kind;
			public string name;
			public int id;
			public bool pressed;
			public Vector2 position;
		}

		private static readonly List<Feed> pending_ = new List<Feed>();
		private static readonly HashSet<string> held_ = new HashSet<string>();
		private static readonly HashSet<string> down_ = new HashSet<string>();
		private static readonly HashSet<string> up_ = new HashSet<string>();
		private static readonly List<Touch> touches_ = new List<Touch>();
		private static Touch[] touchArray_ = new Touch[0];
		private static Vector3 mousePosition_;

		/// <summary>Engine buttons (the default input settings) and the mouse button or key behind each.</summary>
		private static readonly Dictionary<string, string[]> buttons_ = new Dictionary<string, string[]>
		{
			{ "Fire1", new[] { MouseKey(0), "left ctrl" } },
			{ "Fire2", new[] { MouseKey(1), "left alt" } },
			{ "Fire3", new[] { MouseKey(2), "left shift" } },
			{ "Jump", new[] { "space" } },
		};

		private static string MouseKey(int button)
		{
			return "mouse " + button;
		}

		//------------------------------------------------------------------
		// Read by the game
		//------------------------------------------------------------------

		/// <summary>The mouse position in screen pixels (origin bottom left, z = 0).</summary>
		public static Vector3 mousePosition { get { return mousePosition_; } }

		/// <summary>Whether several fingers are reported; only kept.</summary>
		public static bool multiTouchEnabled { get; set; } = true;

		/// <summary>The fingers on the screen this frame.</summary>
		public static Touch[] touches { get { return (Touch[])touchArray_.Clone(); } }

		/// <summary>True while the mouse button is held.</summary>
		public static bool GetMouseButton(int button) { return held_.Contains(MouseKey(button)); }
		/// <summary>True on the frame the mouse button was pressed.</summary>
		public static bool GetMouseButtonDown(int button) { return down_.Contains(MouseKey(button)); }
		/// <summary>True on the frame the mouse button was released.</summary>
		public static bool GetMouseButtonUp(int button) { return up_.Contains(MouseKey(button)); }

		/// <summary>True while any key or mouse button is held.</summary>
		public static bool anyKey { get { return held_.Count > 0; } }
		/// <summary>True on the frame any key or mouse button was pressed.</summary>
		public static bool anyKeyDown { get { return down_.Count > 0; } }

		/// <summary>True while a key or mouse button behind the named button is held.</summary>
		public static bool GetButton(string buttonName) { return ButtonIn(held_, buttonName); }
		/// <summary>True on the frame a key or mouse button behind the named button was pressed.</summary>
		public static bool GetButtonDown(string buttonName) { return ButtonIn(down_, buttonName); }
		/// <summary>True on the frame a key or mouse button behind the named button was released.</summary>
		public static bool GetButtonUp(string buttonName) { return ButtonIn(up_, buttonName); }

		private static bool ButtonIn(HashSet<string> set, string buttonName)
		{
			string[] keys;
			if (!buttons_.TryGetValue(buttonName, out keys)) {
				throw new System.ArgumentException("Input Button " + buttonName + " is not setup.");
			}
			foreach (string key in keys) {
				if (set.Contains(key)) {
					return true;
				}
			}
			return false;
		}

		//------------------------------------------------------------------
		// Fed by the host
		//------------------------------------------------------------------

		/// <summary>Presses a key by its name (e.g. "space", "escape", "a").</summary>
		public static void PressKey(string name)
		{
			Add(Kind.Key, name, 0, true, Vector2.zero);
		}

		/// <summary>Releases a key by its name.</summary>
		public static void ReleaseKey(string name)
		{
			Add(Kind.Key, name, 0, false, Vector2.zero);
		}

		/// <summary>Puts a finger on the screen.</summary>
		public static void BeginTouch(int fingerId, Vector2 position)
		{
			Add(Kind.TouchBegin, null, fingerId, true, position);
		}

		/// <summary>Moves a finger on the screen.</summary>
		public static void MoveTouch(int fingerId, Vector2 position)
		{
			Add(Kind.TouchMove, null, fingerId, true, position);
		}

		/// <summary>Lifts a finger from the screen.</summary>
		public static void EndTouch(int fingerId, Vector2 position)
		{
			Add(Kind.TouchEnd, null, fingerId, false, position);
		}

		private static void Add(Kind kind, string name, int id, bool pressed, Vector2 position)
		{
			pending_.Add(new Feed { kind = kind, name = name, id = id, pressed = pressed, position = position });
		}

		//------------------------------------------------------------------
		// Advanced by the frame loop
		//------------------------------------------------------------------

		/// <summary>Forgets everything held and fed (a restart of the host).</summary>
		internal static void Reset()
		{
			pending_.Clear();
			held_.Clear();
			down_.Clear();
			up_.Clear();
			touches_.Clear();
			touchArray_ = new Touch[0];
			mousePosition_ = Vector3.zero;
		}

		/// <summary>
		/// Starts a frame's input: clears last frame's Down/Up, moves last frame's touches on
		/// (Began becomes Stationary, Ended fingers leave) and applies the fed events in order,
		/// leaving for the next frame any event on a key, button or finger already changed in this one.
		/// </summary>
		internal static void BeginFrame()
		{
			down_.Clear();
			up_.Clear();
			touches_.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
			for (int i = 0; i < touches_.Count; i++) {
				Touch t = touches_[i];
				t.phase = TouchPhase.Stationary;
				touches_[i] = t;
			}

			var changed = new HashSet<string>();
			int applied = 0;
			for (; applied < pending_.Count; applied++) {
				Feed feed = pending_[applied];
				string key = feed.kind == Kind.Key ? feed.name : "finger " + feed.id;
				bool drivesMouse = IsMouseFromTouch(feed);
				if (changed.Contains(key) || (drivesMouse && changed.Contains(MouseKey(0)))) {
					break;
				}
				changed.Add(key);
				if (drivesMouse) {
					changed.Add(MouseKey(0));
				}
				Apply(feed);
			}
			pending_.RemoveRange(0, applied);
			touchArray_ = touches_.ToArray();
		}

		/// <summary>True when the event is on the first finger, which also drives mouse button 0.</summary>
		private static bool IsMouseFromTouch(Feed feed)
		{
			if (feed.kind == Kind.Key) {
				return false;
			}
			int index = touches_.FindIndex(t => t.fingerId == feed.id);
			return index == 0 || (index < 0 && touches_.Count == 0);
		}

		private static void Apply(Feed feed)
		{
			if (feed.kind == Kind.Key) {
				SetHeld(feed.name, feed.pressed);
				return;
			}

			bool drivesMouse = IsMouseFromTouch(feed);
			int index = touches_.FindIndex(t => t.fingerId == feed.id);
			if (feed.kind == Kind.TouchBegin) {
				if (index >= 0) {
					return;
				}
				touches_.Add(new Touch { fingerId = feed.id, position = feed.position, phase = TouchPhase.Began });
			}
			else {
				if (index < 0) {
					return;
				}
				Touch t = touches_[index];
				t.position = feed.position;
				t.phase = feed.kind == Kind.TouchMove ? TouchPhase.Moved : TouchPhase.Ended;
				touches_[index] = t;
			}

			if (drivesMouse) {
				mousePosition_ = feed.position;
				if (feed.kind != Kind.TouchMove) {
					SetHeld(MouseKey(0), feed.kind == Kind.TouchBegin);
				}
			}
		}

		private static void SetHeld(string key, bool pressed)
		{
			if (pressed && held_.Add(key)) {
				down_.Add(key);
			}
			else if (!pressed && held_.Remove(key)) {
				up_.Add(key);
			}
		}
	}
}
