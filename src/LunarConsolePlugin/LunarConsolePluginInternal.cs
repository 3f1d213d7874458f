using System;

using System.Collections.Generic;



namespace LunarConsolePlugin
{
	public enum ExceptionWarningDisplayMode
	{
		All
	}
}

namespace LunarConsolePluginInternal
{
	/// <summary>
	/// List which can be changed while it is being iterated: a removal while locked leaves the null
	/// element in its place until the last Unlock
	/// </summary>
	public class BaseList<T> where T : class
	{
		protected readonly List<T> list;
		readonly T nullElement;
		int lockCount;
		int removedCount;



		public BaseList( T nullElement, int capacity )
		{
			this.nullElement = nullElement;
			list = new List<T>( capacity );
		}



		public bool Add( T element )
		{
			if( list.Contains( element ) ) return false;

			list.Add( element );
			return true;
		}



		public bool Remove( T element )
		{
			int index = list.IndexOf( element );
			if( index == -1 ) return false;

			if( lockCount > 0 )
			{
				list[ index ] = nullElement;
				++removedCount;
			}
			else
			{
				list.RemoveAt( index );
			}
			return true;
		}



		protected void Lock()
		{
			++lockCount;
		}



		protected void Unlock()
		{
			if( --lockCount == 0 && removedCount > 0 )
			{
				list.RemoveAll( e => e == nullElement );
				removedCount = 0;
			}
		}
	}

	public static class Log
	{
		public static void e( Exception exception, string format, params object[] args )
		{
			UnityEngine.Debug.LogError( string.Format( format, args ) + ": " + exception );
		}
	}
}
