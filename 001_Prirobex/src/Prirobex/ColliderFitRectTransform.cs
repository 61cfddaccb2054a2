/*
 * Keeps the box colliders listed on this component sized to a RectTransform's sizeDelta, in the
 * editor as well as in play mode. Each Update reads the width and height and compares them with
 * the size stored after the last resize. Only when they differ does it pass the new size to the 3D
 * and 2D resize paths. Each path filters its array down to box colliders with a generic helper and
 * assigns the size to each of them, and then the stored size is updated.
 */
using UnityEngine;

namespace Prirobex
{
    [ExecuteInEditMode]
    public class ColliderFitRectTransform : MonoBehaviour
    {
        // TransformのRectTransform
        [SerializeField]
        private RectTransform rectTransform_;

        // リサイズ対象のCollider
        [SerializeField]
        private Collider[] resizeColliders_; // Box

        /// <summary>
        /// Only BoxCollider2D entries are resized; any other 2D collider type in this array is
        /// ignored.
        /// </summary>
        [SerializeField]
        private Collider2D[] resizeColliders2d_; // Box2D

        // キャッシュしたサイズ
        private Vector3 cachedSize_;

        /// <summary>
        /// Because the stored size starts at zero, a rect whose sizeDelta is (0, 0) counts as
        /// unchanged, so the colliders are left alone until the size first differs from zero.
        /// </summary>
        public ColliderFitRectTransform()
        {
            // サイズの初期化
            cachedSize_ = Vector3.zero;
        }

        /// <summary>
        /// Colliderのリストから指定した型のコンポーネントを検索
        /// </summary>
        /// <typeparam name="T">検索する型(CollideクラスをInherit必須)</typeparam>
        /// <param name="colliArray">Colliderのリスト</param>
        private T[] FindColliders<T>(Collider[] colliArray) where T : Collider
        {
            System.Collections.Generic.List<T> foundColliderList = new System.Collections.Generic.List<T>();

            // `as T` turns each entry that is null or not a T into null, and the RemoveAll below
            // drops those entries; for example [BoxCollider, SphereCollider, null] gives one
            // BoxCollider.
            T[] srcArray = System.Array.ConvertAll(colliArray, (Collider obj) => obj as T);
            foundColliderList.AddRange(srcArray);

            // nullデータを削除
            foundColliderList.RemoveAll((T obj) => obj == null);

            return foundColliderList.ToArray();
        }

        /// <summary>
        /// 指定したColliderListに含まれるBoxColliderをRectTransformに合わせて
        /// リサイズ
        /// </summary>
        /// <param name="colliArray"></param>
        /// <param name="size"></param>
        private void ResizeColliders(Collider[] colliArray, Vector3 size)
        {
            BoxCollider[] boxArray = this.FindColliders<BoxCollider>(colliArray);
            if (boxArray != null && 0 < boxArray.Length)
            {
                // The size has z = 0, so each 3D box takes x and y from sizeDelta and gets zero
                // depth.
                System.Array.ForEach(boxArray, (BoxCollider box) => box.size = size);
            }
        }

        /// <summary>
        /// Colliderのリストから指定した型のコンポーネントを検索
        /// </summary>
        /// <typeparam name="T">検索する型(Collide2DクラスをInherit必須)</typeparam>
        /// <param name="colliArray">Colliderのリスト</param>
        private T[] FindColliders2D<T>(Collider2D[] colliArray) where T : Collider2D
        {
            System.Collections.Generic.List<T> foundColliderList = new System.Collections.Generic.List<T>();

            T[] srcArray = System.Array.ConvertAll(colliArray, (Collider2D obj) => obj as T);
            foundColliderList.AddRange(srcArray);

            // nullデータを削除
            foundColliderList.RemoveAll(obj => obj == null);

            return foundColliderList.ToArray();
        }

        /// <summary>
        /// 指定したColliderListに含まれるBoxCollider2DをRectTransformに合わせて
        /// リサイズ
        /// </summary>
        /// <param name="colliArray"></param>
        /// <param name="size"></param>
        private void ResizeColliders2D(Collider2D[] colliArray, Vector3 size)
        {
            BoxCollider2D[] boxArray = this.FindColliders2D<BoxCollider2D>(colliArray);
            if (boxArray != null && 0 < boxArray.Length)
            {
                // The Vector3 converts implicitly to Vector2 here, dropping z.
                System.Array.ForEach(boxArray, (BoxCollider2D box) => box.size = size);
            }
        }

        /// <summary>
        /// Width and height are compared as one Vector3 with z = 0 through boxed Equals, so an
        /// exact change in either component triggers a resize.
        /// </summary>
        protected void Update()
        {
            // ターゲットとなるRectTransformの確認
            if (this.rectTransform_ == null)
            {
                return;
            }

            // RectTransformのサイズを取得
            Vector3 currentSize = new Vector3(this.rectTransform_.sizeDelta.x, this.rectTransform_.sizeDelta.y);

            // サイズが変更されていたらColliderのサイズを合わせる
            if (!System.Object.Equals(currentSize, cachedSize_))
            {
                if (this.resizeColliders_ != null && 0 < this.resizeColliders_.Length)
                {
                    this.ResizeColliders(this.resizeColliders_, currentSize);
                }
                if (this.resizeColliders2d_ != null && 0 < this.resizeColliders2d_.Length)
                {
                    this.ResizeColliders2D(this.resizeColliders2d_, currentSize);
                }
                // The stored size is updated even when both arrays are empty, so colliders
                // assigned later are resized only at the next size change.
                cachedSize_ = currentSize;
            }
        }
    }
}
