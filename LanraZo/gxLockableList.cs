/*
 * Extends List<T> so that adds and removes can be deferred while the list is locked. Lock
 * increments a counter, and changes made while it is above zero are queued. The Unlock that brings
 * it back to zero applies the queued removes and then the queued adds, which lets one piece of
 * code iterate the list while another changes it.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace LanraZo
{
	public class gxLockableList<T> : List<T>
	{
		int LockCount;
		List<T> addList = new List<T>();
		List<T> removeList = new List<T>();

		public gxLockableList() : base() { }
		public gxLockableList( IEnumerable<T> collection) : base(collection) { }
		public gxLockableList( int capacity ) : base(capacity) { }

		public bool IsLocked
		{
			get
			{
				if ( LockCount > 0 )
					return true;
				else
					return false;
			}
		}

		public void Lock()
		{
			++LockCount;
		}

		public void Unlock()
		{
			if ( LockCount > 0 )
				--LockCount;

			ProcessPendingItems();
		}

		/// <summary>
		/// These members hide rather than override List&lt;T&gt;, so calls made through a
		/// List&lt;T&gt; reference skip the queue.
		/// </summary>
		new public void Add( T item )
		{
			if ( IsLocked )
				addList.Add( item );
			else
				base.Add( item );
		}
		new public void AddRange( IEnumerable<T> collection)
		{
			if ( IsLocked )
				addList.AddRange( collection );
			else
				base.AddRange( collection );
		}

		new public void Clear()
		{
			addList.Clear();
			removeList.Clear();
			base.Clear();
		}

		new public void CopyTo( T[] array )
		{
			base.CopyTo( array );
			// Queued adds are written after the copied list items.
			addList.CopyTo( array, Count );
		}

		new public bool Remove( T item )
		{
			if ( IsLocked )
			{
				removeList.Add( item );
				// While locked this returns true even when the item is not in the list; the actual
				// removal happens later.
				return true;
			}
			return base.Remove( item );
		}

		new public int RemoveAll( Predicate<T> match )
		{
			if ( IsLocked )
			{
				List<T> list = FindAll( match );
				removeList.AddRange( list );
				return list.Count;
			}
			return base.RemoveAll( match );
		}

		new public void RemoveAt( int index )
		{
			if ( IsLocked )
				removeList.Add( this[index] );
			else
				base.RemoveAt( index );
		}

		new public void RemoveRange( int index, int count )
		{
			if ( IsLocked )
			{
				for ( int i = 0; i < count; ++i )
					removeList.Add( this[index+i] );
			}
			else
				base.RemoveRange( index, count );
		}

		public void DeferredAdd( T item )
		{
			addList.Add( item );
		}

		public void DeferredRemove( T item )
		{
			removeList.Add( item );
		}

		public void ProcessPendingItems()
		{
			if ( IsLocked == false  )
			{
				// Removes run before adds, so an item queued for both removal and addition is
				// still in the list afterwards.
				foreach ( T item in removeList )
					base.Remove( item );

				foreach ( T item in addList )
					base.Add( item );

				removeList.Clear();
				addList.Clear();
			}
		}
	}
}
