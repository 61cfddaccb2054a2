/*
 * Reference-counted registry of shared objects keyed by an integer hash. Add creates an entry for
 * a new hash, or raises the count of an existing entry and records the target name. Remove lowers
 * the count by one and drops the entry once it reaches zero. Find and FindTargets read an entry by
 * hash, while First and FirstTargets take whichever entry the dictionary enumerates first.
 */
namespace Prirobex
{
	public class CommandExternalDataManager : ICommandManager
	{
		private class ReferenceObject
		{
			private int count_;
			private System.Collections.Generic.List<string> targetList_;
			public object obj_;

			public ReferenceObject( object obj, string target )
			{
				targetList_ = new System.Collections.Generic.List<string>();
				count_ = 0;
				obj_ = obj;
				Add( target );
			}

			public void Add( string target )
			{
				// Each target name is stored once, but the count rises on every Add, so two Adds
				// from the same target need two Removes.
				if( ! targetList_.Exists( (string obj) =>
				                        {
											return string.Equals( target, obj );
				                        })
				)
				{
					targetList_.Add( target );
				}
				count_ ++;
			}

			public bool Remove( string[] targets )
			{
				System.Array.ForEach<string>( targets, ( target ) => {
				});
				// The count is clamped at zero, and reaching zero releases the entry and tells the
				// manager to drop it. Example: after two Adds, the first Remove leaves 1 and
				// returns false, and the second returns true.
				count_ = UnityEngine.Mathf.Max( count_ - 1, 0 );
				if( count_ <= 0 )
				{
					Release();
					return true;
				}
				return false;
			}

			public string[] ToStringArray()
			{
				return targetList_.ToArray();
			}

			public void Release()
			{
				targetList_.Clear();
				targetList_ = null;
				obj_ = null;
				count_ = 0;
			}
		}

		public CommandExternalDataManager ()
		{
		}

		/// <summary>
		/// Returns the object of the first entry, in dictionary order, that is a T, or null when
		/// none is.
		/// </summary>
		public T First<T>() where T : class
		{
			foreach( var kv in referenceDict_ )
			{
				T result = kv.Value.obj_ as T;
				if( result != null )
				{
					return result;
				}
			}
			return default( T );
		}


		public T Find<T>( int hashCode ) where T : class 
		{
			if( referenceDict_.ContainsKey( hashCode ) )
			{
				return referenceDict_[ hashCode ].obj_ as T;
			}
			// A missing hash is logged as an error and falls back to First, so the caller may get
			// another object of the same type.
			Debug.LogError( "hasCode:" + hashCode + " is not found!!" );
			return First<T>();
		}

		public string[] FirstTargets()
		{
			foreach( var kv in referenceDict_ )
			{
				ReferenceObject rf = kv.Value;
				return rf.ToStringArray();
			}
			return null;
		}
		
		
		public string[] FindTargets( int hashCode )
		{
			if( referenceDict_.ContainsKey( hashCode ) )
			{
				return referenceDict_[ hashCode ].ToStringArray();
			}
			return null;
		}
		
		/// <summary>
		/// For an existing hash, the new obj is ignored and the stored object is kept.
		/// </summary>
		public void Add( int hashCode, string target, object obj )
		{
			if( referenceDict_.ContainsKey( hashCode ) )
			{
				referenceDict_[ hashCode ].Add( target );
			}
			else
			{
				referenceDict_.Add( hashCode, new ReferenceObject( obj, target ) );
			}
		}
		
		public void Remove( int hashCode, string[] targets )
		{
			if( referenceDict_.ContainsKey( hashCode ) )
			{
				if( referenceDict_[ hashCode ].Remove( targets ) )
				{
					referenceDict_.Remove( hashCode );
				}
			}
		}

		/// <summary>
		/// Each entry is released, which nulls its object, before the dictionary is cleared.
		/// </summary>
		public void Release()
		{
			foreach(var kv in referenceDict_ )
			{
				kv.Value.Release();
			}
			referenceDict_.Clear();
		}
		private System.Collections.Generic.Dictionary<int, ReferenceObject> referenceDict_ 
			             = new System.Collections.Generic.Dictionary<int, ReferenceObject>();
	}
}
