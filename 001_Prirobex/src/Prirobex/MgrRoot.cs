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
                // The static reference is not cleared here; Unity's null check reports a destroyed
                // object as null, so the next access builds a new root.
                GameObject.Destroy(mgrRootObject_);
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
