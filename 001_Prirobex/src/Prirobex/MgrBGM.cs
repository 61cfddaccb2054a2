/*
 * Background music manager built on the shared audio manager base, reached through a lazily
 * created singleton. Every play path in this class goes through the overridden Play, so each
 * started track is set to loop. The string overloads first turn a path into a registered integer
 * key, and the 3D overloads apply 3D settings only after playback has started.
 */
using UnityEngine;

namespace Prirobex {
    public class MgrBGM : MgrAudioBase<MgrBGM> {
        // Singleton
        public static MgrBGM Instance {
            // The instance is loaded from the "MgrBGM" manager prefab on first access. If that
            // load fails, instance_ stays null and the next access tries again.
            get {
                if (instance_ == null) {
                    instance_ = CreateManagerInstance("MgrBGM");
                }
                return instance_;
            }
        }

        public static bool IsValidateInstance() {
            return instance_ == null ? false : true;
        }

        public override System.WeakReference Play3D(int key, float fadeinTime = 0, float fadeoutTime = 0, Audio3DSettings settings = null) {
            // This calls this class's Play, not base.Play, so the track is set to loop before the
            // 3D settings are applied. The parent is always null here.
            var weakRef = Play(key, fadeinTime, fadeoutTime, null);
            if (null == weakRef) {
                return null;
            }
            var ctrl = weakRef.Target as AudioController;
            if (null == ctrl) {
                return null;
            }
            ctrl.Apply3DSettings(
                (settings != null) ? settings : this.audio3dSettings_
                );
            return weakRef;
        }

        public override System.WeakReference Play3D(string path, float fadeinTime = 0, float fadeoutTime = 0, Audio3DSettings settings = null) {
            // GetKey returns 0 when the registry does not exist.
            var key = GetKey(path);
            return Play3D(key, fadeinTime, fadeoutTime, settings);
        }

        public override System.WeakReference Play(int key, float fadeinTime = 0, float fadeoutTime = 0, GameObject parent = null) {
            var weakRef = base.Play(key, fadeinTime, fadeoutTime, parent);
            if (null == weakRef) {
                return null;
            }
            var ctrl = weakRef.Target as AudioController;
            if (null == ctrl) {
                return null;
            }
            // The loop flag is set on the controller that the base Play created, after it returns.
            ctrl.Loop = true;
            return weakRef;
        }

        public override System.WeakReference Play(string path, float fadeinTime = 0, float fadeoutTime = 0) {
            var key = GetKey(path);
            return Play(key, fadeinTime, fadeoutTime, null);
        }
    }
}
