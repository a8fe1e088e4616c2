using System;

namespace GALRENO.UniformAppServices
{
	public class TypeLoader
	{
		private TypeLoader(){}

		/// <summary>
		/// The Type for an assembly-qualified type name; a name that cannot be loaded throws.
		/// </summary>
		public static Type GetType(string strAssemblyQualifiedTypeName)
		{
			return Type.GetType(strAssemblyQualifiedTypeName, true);
		}
	}
}
