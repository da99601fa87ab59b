using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.XPath;

namespace AlviVik.XAMLUtilities
{
	/// <summary>
	/// Writes objects to XML and reads them back. Each object is one element; its members are child
	/// elements; a "type" attribute names the runtime type where it differs from the declared type.
	/// Sessions set the context (source, mode, official or user data) and nest.
	/// </summary>
	public static class DataSerializer
	{
		public const string TypeAttributeName = "type";
		private const string ContractNamespacePrefix = "http://schemas.datacontract.org/2004/07/";

		private static readonly IRootDataSerializer defaultRootSerializer = new RootDataSerializer();
		private static readonly PrimitiveDataSerializer primitiveSerializer = new PrimitiveDataSerializer();
		private static readonly IRootDataSerializer pairSerializer = new PairDataSerializer();
		private static readonly IDataSerializer objectReferenceSerializer = new ObjectReferenceSerializer();
		private static readonly IDataSerializer contentSerializer = new ContentDataSerializer();

		[ThreadStatic]
		private static Stack<DataSerializerContext> contexts;
		[ThreadStatic]
		private static DataSerializerContext defaultContext;

		public static IRootDataSerializer DefaultRootSerializer
		{
			get { return defaultRootSerializer; }
		}

		/// <summary>
		/// The context of the innermost session; outside sessions, a default context for user data.
		/// </summary>
		public static DataSerializerContext CurrentContext
		{
			get
			{
				if (contexts != null && contexts.Count > 0)
				{
					return contexts.Peek();
				}
				return defaultContext ?? (defaultContext = new DataSerializerContext { Mode = SerializationMode.File, UseText = true });
			}
		}

		public static void ExecuteSerializationSession(DataSerializerContext context, Action action)
		{
			if (contexts == null)
			{
				contexts = new Stack<DataSerializerContext>();
			}
			contexts.Push(context);
			try
			{
				action();
			}
			finally
			{
				contexts.Pop();
			}
		}

		public static void ExecuteSerializationSession(ModelRoot root, ListLoader loader, string streamName, bool useOfficial, SerializationMode mode, Action action)
		{
			DataSerializerContext context = new DataSerializerContext
			{
				ModelRoot = root,
				ListLoader = loader,
				StreamName = streamName,
				UseOfficial = useOfficial,
				Mode = mode,
				UseText = root == null || root.GetConfig(streamName).ShouldExportText(useOfficial),
			};
			ExecuteSerializationSession(context, action);
		}

		#region Serializer lookup

		private static bool IsPrimitive(Type type)
		{
			return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime) || type == typeof(byte[]);
		}

		private static bool IsPair(Type type)
		{
			return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(KeyValuePair<,>);
		}

		private static Type[] GetInterfaceArguments(Type type, Type genericInterface)
		{
			Type found = type.GetInterfaces().Concat(new[] { type })
				.FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == genericInterface);
			return found != null ? found.GetGenericArguments() : null;
		}

		public static IRootDataSerializer GetRootSerializer(Type type, object data)
		{
			foreach (IDataSerializerSource source in PropertyUpdateData.GetTypeData(type).DataSerializerSources)
			{
				IRootDataSerializer root = source.GetRootSerializer(type, data);
				if (root != null)
				{
					return root;
				}
			}
			if (IsPrimitive(type))
			{
				return primitiveSerializer;
			}
			return IsPair(type) ? pairSerializer : defaultRootSerializer;
		}

		/// <summary>
		/// The type's own serializers first, then the defaults unless a source skips them.
		/// </summary>
		public static IEnumerable<IDataSerializer> GetSerializers(Type type, object data)
		{
			List<IDataSerializer> serializers = new List<IDataSerializer>();
			bool skipDefaults = false;
			foreach (IDataSerializerSource source in PropertyUpdateData.GetTypeData(type).DataSerializerSources)
			{
				serializers.AddRange(source.GetSerializers(type, data) ?? new IDataSerializer[0]);
				skipDefaults |= source.SkipDefaultSerializers;
			}
			if (!skipDefaults)
			{
				if (IsPrimitive(type))
				{
					serializers.Add(primitiveSerializer);
				}
				else if (IsPair(type))
				{
				}
				else if (typeof(IDictionary).IsAssignableFrom(type))
				{
					Type[] arguments = GetInterfaceArguments(type, typeof(IDictionary<,>)) ?? new[] { typeof(object), typeof(object) };
					serializers.Add(new DictionaryDataSerializer(arguments[0], arguments[1]));
				}
				else if (type.IsArray || typeof(IList).IsAssignableFrom(type))
				{
					Type[] arguments = type.IsArray ? new[] { type.GetElementType() } : GetInterfaceArguments(type, typeof(IList<>));
					serializers.Add(new CollectionDataSerializer(arguments != null ? arguments[0] : typeof(object)));
				}
				else
				{
					if (typeof(IObjectReference).IsAssignableFrom(type))
					{
						serializers.Add(objectReferenceSerializer);
					}
					serializers.Add(contentSerializer);
				}
			}
			return serializers;
		}

		#endregion

		#region Type names

		private static readonly Dictionary<string, Type> typesByName = new Dictionary<string, Type>();
		private static readonly HashSet<Assembly> scannedAssemblies = new HashSet<Assembly>();
		private static readonly HashSet<Type> scannedKnownTypes = new HashSet<Type>();

		private static DataContractAttribute GetContract(Type type)
		{
			return (DataContractAttribute)Attribute.GetCustomAttribute(type, typeof(DataContractAttribute), false);
		}

		/// <summary>
		/// Name and namespace of the type's data contract; the namespace is written in its CLR form
		/// ("AdventureTools.Monsters"), generic types as "Ns.Name`2[Arg1,Arg2]", arrays as "Ns.Name[]".
		/// </summary>
		public static string GetXmlTypeName(Type type)
		{
			if (type.IsArray)
			{
				return GetXmlTypeName(type.GetElementType()) + "[]";
			}
			Type definition = type.IsGenericType ? type.GetGenericTypeDefinition() : type;
			DataContractAttribute contract = GetContract(definition);
			string ns = contract != null && contract.Namespace != null ? contract.Namespace : definition.Namespace;
			if (ns != null && ns.StartsWith(ContractNamespacePrefix))
			{
				ns = ns.Substring(ContractNamespacePrefix.Length);
			}
			string name = contract != null && contract.Name != null ? contract.Name : definition.Name;
			name = String.IsNullOrEmpty(ns) ? name : ns + "." + name;
			if (type.IsGenericType)
			{
				name += "[" + String.Join(",", type.GetGenericArguments().Select(GetXmlTypeName)) + "]";
			}
			return name;
		}

		/// <summary>
		/// The element name of an object written without a member name: "Monster", "ArrayOfMonster".
		/// </summary>
		public static string GetXmlElementName(Type type)
		{
			if (type.IsArray)
			{
				return "ArrayOf" + GetXmlElementName(type.GetElementType());
			}
			Type definition = type.IsGenericType ? type.GetGenericTypeDefinition() : type;
			DataContractAttribute contract = GetContract(definition);
			string name = contract != null && contract.Name != null ? contract.Name : definition.Name;
			int tick = name.IndexOf('`');
			return XmlConvert.EncodeLocalName(tick >= 0 ? name.Substring(0, tick) : name);
		}

		private static void AddTypeName(string name, Type type)
		{
			if (!typesByName.ContainsKey(name))
			{
				typesByName.Add(name, type);
			}
		}

		private static void AddType(Type type, bool shortName)
		{
			if (type.IsGenericType && !type.IsGenericTypeDefinition)
			{
				type = type.GetGenericTypeDefinition();
			}
			if (type.IsArray || type.IsNested && !type.IsNestedPublic)
			{
				return;
			}
			string name = GetXmlTypeName(type);
			int bracket = name.IndexOf('[');
			if (bracket >= 0)
			{
				name = name.Substring(0, bracket);
			}
			AddTypeName(name, type);
			if (type.FullName != null)
			{
				AddTypeName(type.FullName, type);
			}
			if (shortName)
			{
				AddTypeName(name.Substring(name.LastIndexOf('.') + 1), type);
			}
		}

		/// <summary>
		/// Adds the model roots' known types, then the types of loaded assemblies not seen yet; short
		/// names come only from known types and from unsigned (program) assemblies.
		/// </summary>
		private static void ScanTypes()
		{
			foreach (ModelRoot root in ModelRoots.GetAllModelRoots().ToArray())
			{
				IList<Type> knownTypes;
				try
				{
					knownTypes = root.GetKnownTypes();
				}
				catch (TypeLoadException)
				{
					// A root naming a type that cannot be loaded here; its types are found below.
					continue;
				}
				foreach (Type type in knownTypes.Where(t => scannedKnownTypes.Add(t)))
				{
					AddType(type, true);
				}
			}
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (assembly.IsDynamic || !scannedAssemblies.Add(assembly))
				{
					continue;
				}
				byte[] token = assembly.GetName().GetPublicKeyToken();
				bool programAssembly = token == null || token.Length == 0;
				Type[] types;
				try
				{
					types = assembly.GetTypes();
				}
				catch (ReflectionTypeLoadException e)
				{
					types = e.Types.Where(t => t != null).ToArray();
				}
				foreach (Type type in types)
				{
					// Types whose members need an assembly that cannot be loaded are skipped.
					try
					{
						AddType(type, programAssembly);
					}
					catch (Exception)
					{
					}
				}
			}
		}

		/// <summary>
		/// Loads the unsigned (program) assemblies that loaded assemblies refer to, so a type of a
		/// part not used yet can still be named in data.
		/// </summary>
		private static void LoadReferencedProgramAssemblies()
		{
			HashSet<string> loaded = new HashSet<string>(AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetName().Name));
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic))
			{
				foreach (AssemblyName reference in assembly.GetReferencedAssemblies())
				{
					byte[] token = reference.GetPublicKeyToken();
					if ((token == null || token.Length == 0) && loaded.Add(reference.Name))
					{
						try
						{
							Assembly.Load(reference);
						}
						catch (Exception)
						{
						}
					}
				}
			}
		}

		private static Type LookupType(string name)
		{
			lock (typesByName)
			{
				Type type;
				if (!typesByName.TryGetValue(name, out type))
				{
					ScanTypes();
					if (!typesByName.TryGetValue(name, out type))
					{
						LoadReferencedProgramAssemblies();
						ScanTypes();
						typesByName.TryGetValue(name, out type);
					}
				}
				return type;
			}
		}

		/// <summary>
		/// Resolves a name written by GetXmlTypeName; a name without namespace is also accepted.
		/// Returns null for an unknown name.
		/// </summary>
		public static Type ResolveXmlType(string name)
		{
			name = name.Trim();
			if (name.EndsWith("[]"))
			{
				Type element = ResolveXmlType(name.Substring(0, name.Length - 2));
				return element != null ? element.MakeArrayType() : null;
			}
			int bracket = name.IndexOf('[');
			if (bracket < 0)
			{
				return LookupType(name);
			}
			Type definition = LookupType(name.Substring(0, bracket));
			List<Type> arguments = new List<Type>();
			int depth = 0, start = bracket + 1;
			for (int i = start; i < name.Length; i++)
			{
				char c = name[i];
				if (c == '[')
				{
					depth++;
				}
				else if ((c == ',' || c == ']') && depth == 0)
				{
					arguments.Add(ResolveXmlType(name.Substring(start, i - start)));
					start = i + 1;
				}
				else if (c == ']')
				{
					depth--;
				}
			}
			if (definition == null || arguments.Contains(null) || !definition.IsGenericTypeDefinition)
			{
				return null;
			}
			return definition.MakeGenericType(arguments.ToArray());
		}

		#endregion

		#region Reading and writing

		/// <summary>
		/// Opens the element of an object that is not null; false and nothing written for null.
		/// </summary>
		public static bool WriteXmlType(XmlWriter writer, object data, string name, Type expectedType)
		{
			if (data == null)
			{
				return false;
			}
			Type type = data.GetType();
			writer.WriteStartElement(name ?? GetXmlElementName(type));
			if (type != expectedType && type != Nullable.GetUnderlyingType(expectedType ?? typeof(object)))
			{
				writer.WriteAttributeString(TypeAttributeName, GetXmlTypeName(type));
			}
			return true;
		}

		/// <summary>
		/// The type to read: the type attribute, else the existing object's type, else the expected
		/// type when it can be created, else (for an unnamed element) the type the element names.
		/// </summary>
		public static Type ExtractXmlType(XPathNavigator reader, object existingObject, string name, Type expectedType)
		{
			string typeName = reader.GetAttribute(TypeAttributeName, String.Empty);
			if (!String.IsNullOrEmpty(typeName))
			{
				Type type = ResolveXmlType(typeName);
				if (type == null)
				{
					throw new SerializationException(String.Format("Unknown type \"{0}\" in element <{1}>", typeName, reader.LocalName));
				}
				return type;
			}
			if (existingObject != null)
			{
				return existingObject.GetType();
			}
			if (expectedType != null && !expectedType.IsAbstract && !expectedType.IsInterface || name != null)
			{
				return expectedType;
			}
			string elementName = XmlConvert.DecodeName(reader.LocalName);
			Type elementType = elementName.StartsWith("ArrayOf") ? ResolveXmlType(elementName.Substring(7) + "[]") : null;
			elementType = elementType ?? ResolveXmlType(elementName);
			if (elementType == null)
			{
				throw new SerializationException(String.Format("No type for element <{0}>", reader.LocalName));
			}
			return elementType;
		}

		public static void SerializeObject(XmlWriter writer, object data, string name, Type expectedType)
		{
			if (data == null)
			{
				return;
			}
			Type type = data.GetType();
			GetRootSerializer(type, data).Serialize(writer, data, name, expectedType, GetSerializers(type, data));
		}

		/// <summary>
		/// Reads the element into the existing object when it fits the element's type, else into a
		/// new one; returns the object read, or null when there is no element.
		/// </summary>
		public static object DeserializeObject(XPathNavigator reader, object existingObject, string name, Type expectedType)
		{
			if (reader == null)
			{
				return null;
			}
			Type type = ExtractXmlType(reader, existingObject, name, expectedType);
			if (existingObject != null && (type.IsArray || !type.IsInstanceOfType(existingObject)))
			{
				existingObject = null;
			}
			return GetRootSerializer(type, existingObject).Deserialize(reader, existingObject, name, type, GetSerializers);
		}

		/// <summary>
		/// Writes a list as one root array, to the official or the user store.
		/// </summary>
		public static void Serialize(ModelRoot root, ListLoader loader, string streamName, bool useOfficial, IEnumerable items)
		{
			ExecuteSerializationSession(root, loader, streamName, useOfficial, SerializationMode.HandleHeader | SerializationMode.HandleBody, () =>
			{
				// Written to memory first, so a failure does not leave a half-written file.
				MemoryStream buffer = new MemoryStream();
				using (XmlWriter writer = buffer.OpenWriteXml(CurrentContext.UseText))
				{
					SerializeObject(writer, items.Cast<object>().ToArray(), null, null);
				}
				byte[] bytes = buffer.ToArray();
				using (Stream stream = loader.StreamSource.Open(streamName, useOfficial, FileMode.Create, FileAccess.ReadWrite))
				{
					stream.Write(bytes, 0, bytes.Length);
				}
			});
		}

		/// <summary>
		/// Writes a single object to the context's stream.
		/// </summary>
		public static void Serialize(DataSerializerContext context, object data, string name, Type expectedType)
		{
			ExecuteSerializationSession(context, () =>
			{
				using (XmlWriter writer = context.ListLoader.StreamSource.OpenWriteXml(context.StreamName, context.UseOfficial, context.UseText))
				{
					SerializeObject(writer, data, name, expectedType);
				}
			});
		}

		/// <summary>
		/// Moves from a document's root node to its document element.
		/// </summary>
		public static XPathNavigator OpenForDeserialization(XPathNavigator document)
		{
			if (document == null)
			{
				return null;
			}
			if (document.NodeType == XPathNodeType.Root)
			{
				return document.SelectSingleNode("*");
			}
			return document;
		}

		#endregion
	}
}
