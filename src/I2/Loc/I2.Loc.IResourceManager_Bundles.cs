/*
 * Loads a Unity Object of type T from a bundle by its path string.
 */
using UnityEngine;

namespace I2.Loc
{
	public interface IResourceManager_Bundles
	{
		T LoadFromBundle<T>( string path ) where T : Object;
	}
}
