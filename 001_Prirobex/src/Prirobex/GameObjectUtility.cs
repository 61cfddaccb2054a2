/*
 * Instantiates prefabs, optionally under a parent. Creates an empty GameObject carrying a given
 * MonoBehaviour. Sets the active state of GameObject arrays and lists, skipping null entries. For
 * a null prefab, both instantiate methods log an error and return null.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Prirobex {
	public sealed class GameObjectUtility {
		/// <summary>
		/// プレハブをインスタンス化し、親を設定する
		/// </summary>
		/// <param name="prefab">プレハブ.</param>
		/// <param name="parent">親.</param>
		public static GameObject CreateInstance(GameObject prefab, GameObject parent = null) {
			if(prefab == null){
				Debug.SysLogError("prefab = null, error!!");
				return null;
			}
			var go = GameObject.Instantiate(prefab) as GameObject;
			if(go != null && parent != null) {
				// Passing false keeps the clone's local position, rotation and scale relative to
				// the new parent instead of its world placement.
				go.transform.SetParent(parent.transform, false);
			}
			return go;
		}

		/// <summary>
		/// プレハブをインスタンス化し、親を設定する
		/// </summary>
		/// <param name="prefab">プレハブ.</param>
		/// <param name="count">生成数.</param>
		/// <param name="parent">親.</param>
		public static GameObject[] CreateInstances(GameObject prefab, int count, GameObject parent = null) {
			if(prefab == null){
				Debug.SysLogError("prefab = null, error!!");
				return null;
			}
			// A count of 0 gives an empty array; a negative count throws when the array is
			// allocated.
			var gameObjects = new GameObject[count];
			for(int i = 0; i < count; ++i) {
				gameObjects[i] = GameObject.Instantiate(prefab) as GameObject;
				if(gameObjects[i] != null && parent != null) {
					gameObjects[i].transform.SetParent(parent.transform, false);
				}
			}
			return gameObjects;
		}

		/// <summary>
		/// MonoBehaviourからインスタンスを取得する
		/// </summary>
		public static T CreateInstance<T>() 
			where T : MonoBehaviour {

			var gameObject = new GameObject();
			if(gameObject != null) {
				var component = gameObject.AddComponent<T>();
				if(component != null) {
					// Named with the namespace-qualified type name, for example
					// "Prirobex.DebugDragObject".
					gameObject.name = typeof(T).ToString();
				}

				return component;
			}
			return null;
		}

		/// <summary>
		/// ゲームオブジェクト一覧をアクティブ化
		/// </summary>
		/// <param name="gameObjects">ゲームオブジェクト配列.</param>
		/// <param name="active">アクティブフラグ.</param>
		public static void SetActiveArray(GameObject[] gameObjects, bool active) {
			// The array itself must not be null; only its elements are checked.
			for(int i = 0; i < gameObjects.Length; ++i) {
				if(gameObjects[i] == null) { continue; }
				gameObjects[i].SetActive(active);
			}
		}

		/// <summary>
		/// ゲームオブジェクト一覧をアクティブ化
		/// </summary>
		/// <param name="list">ゲームオブジェクトリスト.</param>
		/// <param name="active">アクティブフラグ.</param>
		public static void SetActiveList(List<GameObject> list, bool active) {
			// The list itself must not be null; null entries are skipped.
			for(int i = 0; i < list.Count; ++i) {
				if(list[i] == null) { continue; }
				list[i].SetActive(active);
			}
		}
	}
}
