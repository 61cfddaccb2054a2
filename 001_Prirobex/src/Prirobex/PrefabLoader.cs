/*
 * Instantiates a prefab from targetPath_ through MgrResource when the component wakes, either at
 * once or by callback, parents it under this object keeping its local transform, and then reports
 * completion through IsComplete.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Prirobex
{
	public class PrefabLoader : MonoBehaviour
	{
		[SerializeField]
		private string targetPath_ = string.Empty;

		[SerializeField]
		private bool loadAsync_ = false;

		private bool complete_ = false;
		
		#region mono behabior methods.
		//----------------------------------------.
		protected void OnLoadComplete( UnityEngine.Object loadObject )
		{
			GameObject go = base.gameObject;
			GameObject load = loadObject as GameObject;
			if( load != null ) {
				load.transform.SetParent( go.transform, false );
			}

			complete_ = true;
		}

		protected void Awake()
		{
			// The component only loads, so it is switched off; with an empty path IsComplete stays
			// false.
			this.enabled = false;
			if( string.IsNullOrEmpty( targetPath_ ) ) {
				return;
			}

			if( loadAsync_ ) {
				MgrResource.Instance.LoadAndInstantiateAsync( targetPath_, OnLoadComplete, false );
			} else {
				OnLoadComplete( MgrResource.Instance.LoadAndInstantiate( targetPath_, false ) );
			}
		}
		#endregion

		public bool IsComplete()
		{
			return complete_;
		}
	}
}
