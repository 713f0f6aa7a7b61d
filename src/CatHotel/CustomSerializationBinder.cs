using System;
using System.Reflection;
using System.Runtime.Serialization;

namespace CatHotel
{
	/// <summary>
	/// Lets saved records load whatever assembly version wrote them: a stored type name is looked
	/// up in the game's assembly first, then as it was written.
	/// </summary>
	public class CustomSerializationBinder : SerializationBinder
	{
		public override Type BindToType(string assemblyName, string typeName)
		{
			Type type = typeof(CustomSerializationBinder).Assembly.GetType(typeName);
			if (type != null)
			{
				return type;
			}
			return Type.GetType(string.Format("{0}, {1}", typeName, assemblyName));
		}
	}
}
