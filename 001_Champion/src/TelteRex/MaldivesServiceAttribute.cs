using System;

namespace TelteRex
{
	/// <summary>Marks a parameterless public method of a MonoBehaviour that MaldivesCore calls at that moment.</summary>
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public class MaldivesServiceAttribute : Attribute
	{
		public eMaldivesService ServiceAttrib { get; private set; }

		public MaldivesServiceAttribute(eMaldivesService service)
		{
			ServiceAttrib = service;
		}
	}
}
