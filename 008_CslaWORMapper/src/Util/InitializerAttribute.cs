/*
 * Assembly-level attribute that only stores a class name given as a string and exposes it through
 * ClassName.
 */
using System;

namespace Csla.WORMapper.Util
{
	[AttributeUsage(AttributeTargets.Assembly)]
	public class InitializerAttribute : Attribute
	{
		private string _className;

		public InitializerAttribute(string InitializerClassName)
		{
			_className = InitializerClassName;
		}

		public string ClassName { get { return _className; } }
	}
}
