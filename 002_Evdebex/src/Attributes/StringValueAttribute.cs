/*
 * Attribute that carries one string, set once through its constructor.
 */
using System;

namespace Evdebex.Attributes
{
	public class StringValueAttribute : Attribute
	{
		public string Value { get; private set; }

		public StringValueAttribute( string value )
		{
			Value = value;
		}
	}
}
