/*
 * Reads and writes the system clipboard through Unity's GUIUtility.systemCopyBuffer, which is
 * looked up by reflection once and cached in a static field; both accessors share that lookup.
 */
using UnityEngine;
using System.Reflection;

public class ClipboardHelper
{
	static PropertyInfo m_systemCopyBufferProperty = null;
	static PropertyInfo GetSystemCopyBufferProperty()
	{
		if ( m_systemCopyBufferProperty == null ) {
			// Public and non-public static flags let the lookup find the property at either
			// visibility; if it is still missing, the exception surfaces on the first clipboard
			// access.
			m_systemCopyBufferProperty = typeof(GUIUtility).GetProperty( "systemCopyBuffer", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic );
			if ( m_systemCopyBufferProperty == null )
				throw new System.Exception( "Can't access internal member 'GUIUtility.systemCopyBuffer' it may have been removed / renamed" );
		}
		return m_systemCopyBufferProperty;
	}
	
	public static string clipBoard {
		get {
			PropertyInfo P = GetSystemCopyBufferProperty();
			return (string) P.GetValue( null, null );
		}
		set {
			PropertyInfo P = GetSystemCopyBufferProperty();
			P.SetValue( null, value, null );
		}
	}
}
