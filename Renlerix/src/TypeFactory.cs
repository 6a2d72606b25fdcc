/*
 * Creates objects by reflection from a Type or a type name, with or without constructor arguments;
 * a name Type.GetType cannot resolve yields null and makes Activator throw.
 */
using System;

namespace Renlerix
{
	public class TypeFactory
	{
		public object CreateInstance(string theType)
		{
			return CreateInstance(System.Type.GetType(theType));
		}

		public object CreateInstance(Type theType)
		{
			return Activator.CreateInstance(theType);
		}

		public object CreateInstance(string theType, object[] theArgs)
		{
			return CreateInstance(System.Type.GetType(theType), theArgs);
		}

		public object CreateInstance(Type theType, object[] theArgs)
		{
			return Activator.CreateInstance(theType, theArgs);
		}
	}
}
