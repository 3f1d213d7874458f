/*
 * Defines console variables and the list that holds them. Each CVar takes its id from a static
 * counter that is increased on every construction, and keeps a name and a string value. Assigning
 * a different string to Value stores it and then runs the registered change delegates. CVarList
 * keeps the variables twice: in a list, for ordered enumeration and search by name, and in a
 * dictionary keyed by id. CVarChangedDelegateList calls each delegate in turn and logs any
 * exception it throws, so one failing delegate does not stop the others.
 */
using System;

using System.Collections;

using System.Collections.Generic;



#pragma warning disable 1591



namespace LunarConsolePlugin
{
	public delegate void CVarChangedDelegate( CVar cvar );

	/// <summary>
	/// A console variable: a unique id, a name and a value whose changes reach the delegates
	/// </summary>
	public class CVar
	{
		/// <summary>
		/// Shared by all instances; because it is pre-incremented, the first CVar gets id 1 and 0
		/// is never issued.
		/// </summary>
		static int s_nextId;

		readonly int m_id;
		readonly string m_name;
		string m_value;
		CVarChangedDelegateList m_delegateList;



		public CVar( string name, string defaultValue )
		{
			// Ids follow construction order, so two CVars with the same name still get different
			// ids.
			m_id = ++s_nextId;
			m_name = name;
			m_value = defaultValue;
		}



		public void AddDelegate( CVarChangedDelegate del )
		{
			if( m_delegateList == null )
			{
				// The list is created only when the first delegate is added, with capacity 1, so
				// variables that nobody listens to allocate nothing.
				m_delegateList = new CVarChangedDelegateList( 1 );
			}
			m_delegateList.Add( del );
		}



		public void RemoveDelegate( CVarChangedDelegate del )
		{
			// Calling this before any delegate was added does nothing.
			if( m_delegateList != null )
			{
				m_delegateList.Remove( del );
			}
		}



		public int Id
		{
			get { return m_id; }
		}



		public string Name
		{
			get { return m_name; }
		}



		public string Value
		{
			get { return m_value; }
			set
			{
				// String == compares content, so assigning equal text, or null when the value is
				// already null, changes nothing and notifies no one.
				if( m_value == value ) return;

				m_value = value;
				if( m_delegateList != null )
				{
					// This runs after the new value is stored, so delegates reading cvar.Value see
					// the new text.
					m_delegateList.NotifyValueChanged( this );
				}
			}
		}
	}

	/// <summary>
	/// List container used to hold all known CVar instances
	/// </summary>
	public class CVarList : IEnumerable<CVar>
	{
		readonly List<CVar> m_variables;
		readonly Dictionary<int, CVar> m_lookupById;



		public CVarList()
		{
			m_variables = new List<CVar>();
			m_lookupById = new Dictionary<int, CVar>();
		}



		/// <summary>
		/// The dictionary throws ArgumentException for an id it already holds.
		/// </summary>
		public void Add( CVar variable )
		{
			m_variables.Add( variable );
			m_lookupById.Add( variable.Id, variable );
		}



		/// <summary>
		/// Returns false for an unknown id; when the id is found, the variable is removed from both
		/// collections.
		/// </summary>
		public bool Remove( int id )
		{
			CVar cvar;
			if( m_lookupById.TryGetValue( id, out cvar ) )
			{
				m_lookupById.Remove( id );
				m_variables.Remove( cvar );
				return true;
			}

			return false;
		}



		/// <summary>
		/// Returns null when no variable has this id.
		/// </summary>
		public CVar Find( int id )
		{
			CVar cvar;
			m_lookupById.TryGetValue( id, out cvar );
			return cvar;
		}



		/// <summary>
		/// Linear scan with case-sensitive, ordinal comparison; returns the first match in
		/// insertion order, or null.
		/// </summary>
		public CVar Find( string name )
		{
			foreach( CVar cvar in m_variables )
			{
				if( cvar.Name == name )
				{
					return cvar;
				}
			}

			return null;
		}



		public void Clear()
		{
			m_variables.Clear();
			m_lookupById.Clear();
		}



		public IEnumerator<CVar> GetEnumerator()
		{
			return m_variables.GetEnumerator();
		}



		IEnumerator IEnumerable.GetEnumerator()
		{
			return m_variables.GetEnumerator();
		}



		public int Count
		{
			get
			{
				return m_variables.Count;
			}
		}
	}

	/// <summary>
	/// Attribute used to mark list of CVar instances
	/// </summary>
	[AttributeUsage( AttributeTargets.Class )]
	public class CVarContainerAttribute : Attribute
	{
		public CVarContainerAttribute()
		{
		}
	}

	// delegate for value change notifications
	internal class CVarChangedDelegateList : LunarConsolePluginInternal.BaseList<CVarChangedDelegate>
	{
		public CVarChangedDelegateList( int capacity )
			: base( NullCVarChangedDelegate, capacity )
		{
		}



		/// <summary>
		/// Each delegate runs inside its own try, so an exception is logged with the variable's
		/// name and the loop goes on; finally makes sure Unlock follows Lock on every exit path.
		/// </summary>
		public void NotifyValueChanged( CVar cvar )
		{
			try
			{
				Lock();

				// The count is read once, after Lock, and reused as the loop bound.
				int count = list.Count;

				for( int i = 0; i < count; i++ )
				{
					try
					{
						list[ i ]( cvar );
					}
					catch( Exception e )
					{
						LunarConsolePluginInternal.Log.e( e, "Exception while calling value changed delegate for '{0}'", cvar.Name );
					}
				}
			}
			finally
			{
				Unlock();
			}
		}



		private static void NullCVarChangedDelegate( CVar cvar )
		{
		}
	}
}
