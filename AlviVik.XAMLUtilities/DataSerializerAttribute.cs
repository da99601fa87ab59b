/*
 * Creates one root serializer and a set of inner serializers from the given types when the
 * attribute is constructed, then returns those same instances for any data type and data passed
 * in. The root serializer is null when no root type is given.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace AlviVik.XAMLUtilities
{
	/// <summary>
	/// Names the root serializer and the inner serializers of a type; derived types inherit them.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = true)]
	public class DataSerializerAttribute : Attribute, IDataSerializerSource
	{
		private readonly IRootDataSerializer rootSerializer;
		private readonly IDataSerializer[] serializers;

		public DataSerializerAttribute(Type rootSerializerType, params Type[] serializerTypes)
		{
			if (rootSerializerType != null)
			{
				rootSerializer = (IRootDataSerializer)Activator.CreateInstance(rootSerializerType);
			}
			// A null type array gives no inner serializers. Each type needs a public parameterless
			// constructor, or Activator.CreateInstance throws; a type that doesn't implement
			// IDataSerializer fails the cast.
			serializers = (serializerTypes ?? new Type[0]).Select(t => (IDataSerializer)Activator.CreateInstance(t)).ToArray();
		}

		public bool SkipDefaultSerializers { get; set; }

		public IRootDataSerializer GetRootSerializer(Type dataType, object data)
		{
			return rootSerializer;
		}

		public IEnumerable<IDataSerializer> GetSerializers(Type dataType, object data)
		{
			return serializers;
		}
	}
}
