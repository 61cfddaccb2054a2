using UnityEngine;

namespace Prirobex {
    public class MgrRoot {
        public static string MANAGER_PATH = "Manager/";

        private static GameObject mgrRootObject_;

        /// <summary>
        /// Creates the persistent "Managers" root at most once; DontDestroyOnLoad keeps it and
        /// every manager under it across scene loads.
        /// </summary>
        private static void CreateManagerRoot() {
            if (null == mgrRootObject_) {
                mgrRootObject_ = new GameObject("Managers");
                GameObject.DontDestroyOnLoad(mgrRootObject_);
            }
        }

        public static void DestroyManagerRootObject() {
            if (null != mgrRootObject_) {
                // Destroy takes effect at the frame's end, so the reference is cleared now and the
                // next access builds a new root.
                GameObject.Destroy(mgrRootObject_);
                mgrRootObject_ = null;
            }
        }

        public static GameObject ManagerRootObject {
            get {
                if (null == mgrRootObject_) {
                    CreateManagerRoot();
                }
                return mgrRootObject_;
            }
        }
    }
}
