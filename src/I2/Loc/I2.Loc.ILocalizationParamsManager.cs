/*
 * Returns a string value for a named parameter through GetParameterValue.
 */
using UnityEngine;

namespace I2.Loc
{
	public interface ILocalizationParamsManager
	{
		string		GetParameterValue( string Param );
	}
}
