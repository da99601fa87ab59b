using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.XPath;

namespace AlviVik.XAMLUtilities
{
	/// <summary>
	/// Writes and reads the [Serialize] members of an object as child elements named after the
	/// members, in ascending Order (base type members first at equal Order).
	/// </summary>
	public class ContentDataSerializer : IDataSerializer
	{
		private static readonly Dictionary<Type, PropertyUpdatePropertyData[]> membersByType = new Dictionary<Type, PropertyUpdatePropertyData[]>();

		/// <summary>
		/// Members only ever written (output for other programs), never read back.
		/// </summary>
		private const SerializationMode OutputOnlyModes = SerializationMode.Internal_Output | SerializationMode.Information | SerializationMode.XAMLLogFile;

		private static int GetDepth(Type type)
		{
			int depth = 0;
			for (; type != null; type = type.BaseType)
			{
				depth++;
			}
			return depth;
		}

		protected static PropertyUpdatePropertyData[] GetMembers(Type type)
		{
			lock (membersByType)
			{
				PropertyUpdatePropertyData[] members;
				if (!membersByType.TryGetValue(type, out members))
				{
					members = PropertyUpdateData.GetTypeData(type).AllProperties
						.Where(p => p != null && p.SerializeAttribute != null)
						.GroupBy(p => p.PropertyName)
						.Select(g => g.OrderByDescending(p => GetDepth(p.Property.DeclaringType)).First())
						.OrderBy(p => p.SerializeAttribute.Order)
						.ThenBy(p => GetDepth(p.Property.DeclaringType))
						.ThenBy(p => p.Property.MetadataToken)
						.ToArray();
					membersByType[type] = members;
				}
				return members;
			}
		}

		public virtual void Serialize(XmlWriter writer, object data)
		{
			DataSerializerContext context = DataSerializer.CurrentContext;
			foreach (PropertyUpdatePropertyData member in GetMembers(data.GetType()))
			{
				if (!context.IsModeActive(member.SerializeAttribute.Modes) || !member.Property.CanRead
					|| member.ShouldSerializeMethod != null && !member.ShouldSerializeMethod(data))
				{
					continue;
				}
				object value = member.Property.GetValue(data, null);
				DataSerializer.SerializeObject(writer, value, member.PropertyName, member.Property.PropertyType);
			}
		}

		/// <summary>
		/// Reads every member that has an element, whatever the session mode; a member is read into
		/// its current value where it can be, and set when a new object was read.
		/// </summary>
		public virtual void Deserialize(XPathNavigator reader, object data)
		{
			foreach (PropertyUpdatePropertyData member in GetMembers(data.GetType()))
			{
				if ((member.SerializeAttribute.Modes & ~OutputOnlyModes) == 0)
				{
					continue;
				}
				XPathNavigator node = reader.SelectSingleNode(member.PropertyName);
				if (node == null)
				{
					continue;
				}
				bool canSet = member.Property.GetSetMethod(true) != null;
				object existing = member.Property.CanRead ? member.Property.GetValue(data, null) : null;
				if (!canSet && (existing == null || existing is string || existing.GetType().IsValueType))
				{
					continue;
				}
				object value = DataSerializer.DeserializeObject(node, existing, member.PropertyName, member.Property.PropertyType);
				if (canSet && !ReferenceEquals(value, existing))
				{
					member.Property.SetValue(data, value, null);
				}
			}
		}
	}
}
