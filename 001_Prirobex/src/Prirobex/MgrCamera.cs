/*
 * Camera manager singleton, loaded from the "MgrCamera" prefab. It holds a serialized 3D camera
 * and a UI camera, turns them on or off, and sets their culling masks in OnStart. The rotate and
 * move helpers act on Camera.main rather than on the held cameras. Debug button visibility is set
 * up lazily the first time it is turned on.
 */
using UnityEngine;
using Debug = Prirobex.Debug;

namespace Prirobex
{
	public class MgrCamera : MgrBase<MgrCamera>
	{
		//==========================================
		// 変数宣言
		//==========================================
		public enum DebugButtonID
		{
			FORWARD,
			BACKWARD,

			CAMERA_UP,
			CAMERA_DOWN,
			CAMERA_LEFT,
			CAMERA_RIGHT,

			/// <summary>
			/// MAX equals the number of real buttons, which is 6.
			/// </summary>
			MAX
		}

		[SerializeField]
		private Camera threeDCamera_;
		[SerializeField]
		private Camera uiCamera_;

		// Debug
		private bool debugButtonVisible_ = false;
		private bool debugButtonListInit_ = false;
		private const float MOVE_DISTANCE = 1f;
		private const float MOVE_DEGREE_ANGLE = 6f;

		//==========================================
		// Getter / Setter
		//==========================================
		public static MgrCamera Instance {
			get {
				if ( instance_ == null ) {
					instance_ = CreateManagerInstance( "MgrCamera" );
				}
				return instance_;
			}
		}

		public static bool IsValidateInstance() {
			return instance_ == null ? false : true;
		}

		public bool DebugButtonVisible {
			get { return this.debugButtonVisible_; }
			set {
				// Only a change of value does any work. Setup is tried each time the value turns
				// on until it succeeds, because debugButtonListInit_ is set only when Camera.main
				// exists.
				if ( this.debugButtonVisible_ != value ) {
					if ( value && ( false == this.debugButtonListInit_ ) ) {
						this.InitializeDebugButtonList();
					}

					this.SetVisibleDebugButtonList( value );
				}
				this.debugButtonVisible_ = value;
			}
		}

		public Camera UICamera {
			get { return uiCamera_; }
		}

		//==========================================
		// パブリック関数定義
		//==========================================
		public void InitializeOnce( bool enable3d = true, bool enable2d = true ) {
			// Both serialized cameras must be assigned, or this throws.
			this.threeDCamera_.gameObject.SetActive( enable3d );
			this.uiCamera_.gameObject.SetActive( enable2d );
		}

		public void SetEulerAngleX( float deg ) {
			var cam = Camera.main;
			if ( null == cam ) {
				return;
			}

			// Euler angles read back from a quaternion are normalized, so the axes that are not
			// changed come back in 0..360. For example, -10 reads as 350.
			Vector3 euler = cam.transform.rotation.eulerAngles;
			euler.x = deg;
			cam.transform.rotation = Quaternion.Euler( euler );
		}

		public void SetEulerAngleY( float deg ) {
			var cam = Camera.main;
			if ( null == cam ) {
				return;
			}

			Vector3 euler = cam.transform.rotation.eulerAngles;
			euler.y = deg;
			cam.transform.rotation = Quaternion.Euler( euler );
		}

		public void MovePos( float distance ) {
			var cam = Camera.main;
			if ( null == cam ) {
				return;
			}

			var angle = cam.transform.rotation;
			Vector3 offsetVec = new Vector3( 0f, 0f, distance );
			Vector3 pos = cam.transform.position;
			// Rotates the local forward offset into world space. With a Y rotation of 90 and a
			// distance of 2, the camera moves +2 along world X.
			Vector3 trans = angle * offsetVec;
			cam.transform.position = pos + trans;
		}

		private void InitializeDebugButtonList() {
			var cam = Camera.main;

			if ( null == cam ) {
				Debug.SysLog( "Camera.main = null, Failed Error!!" );
				return;
			}

			debugButtonListInit_ = true;
		}

		private void SetVisibleDebugButtonList( bool visible ) {
		}

		private int GetCullingMask( params string[] layerNames ) {
			return LayerMask.GetMask( layerNames );
		}

		protected override void OnStart() {
			// Each mask is replaced outright, so the UI camera draws only the "UI" layer.
			uiCamera_.cullingMask = LayerMask.GetMask( new[] { "UI" } );
			threeDCamera_.cullingMask = LayerMask.GetMask( new[] { "TransparentFX", "Water" } );
		}
	}
}
