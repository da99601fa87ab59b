/*
 * Writes and reads an IObjectReference either as an id attribute or as the full referenced object.
 * When there is an id, Serialize writes it and, depending on the current context's official and
 * export settings, may also nest the referenced object under a temporary mode. With no id,
 * Serialize writes the object itself. Deserialize uses the id when it resolves to an object.
 * Otherwise it reads a child element as a full object, or text content as a name looked up among
 * the reference's choices.
 */
using System;
using System.Linq;
using System.Xml;
using System.Xml.XPath;
using AlviVik.XAMLUtilities;

namespace AlviVik.XAMLUtilities
{
	public class ObjectReferenceSerializer : IDataSerializer
	{
		#region IDataSerializer Members

		public void Serialize(XmlWriter writer, object data)
		{
			IObjectReference reference = data as IObjectReference;
			if (reference.ReferencedID != null)
			{
				writer.WriteAttributeString("id", reference.ReferencedID);
				SerializationMode mode = SerializationMode.None;
				// Non-official output keeps the whole current mode unless the object opts out.
				// Otherwise the object is nested only when exporting, and then only in information
				// mode.
				if (!DataSerializer.CurrentContext.UseOfficial && !(reference.ReferencedObject is IDoNotWriteReferenceInformation))
				{
					//if this is not official, then write reference information for things such as custom prerequisites
					mode = DataSerializer.CurrentContext.Mode;
				}
				else if (DataSerializer.CurrentContext.IsModeActive(SerializationMode.Export))
				{
					mode = SerializationMode.Information;
				}
				if (mode != SerializationMode.None)
				{
					DataSerializerContext newContext = DataSerializer.CurrentContext.Clone();
					//temporarily set the mode to the appropriate value for this serialization
					DataSerializer.ExecuteSerializationSession(newContext, () =>
					{
						DataSerializer.CurrentContext.Mode = mode;
						DataSerializer.SerializeObject(writer, reference.ReferencedObject, "ReferencedObject", reference.ReferencedObjectType);
					});
				}
			}
			else
			{
				DataSerializer.SerializeObject(writer, reference.ReferencedObject, "ReferencedObject", reference.ReferencedObjectType);
			}
		}

		public void Deserialize(XPathNavigator reader, object data)
		{
			IObjectReference reference = data as IObjectReference;
			object previous = reference.ReferencedObject;
			string id = reader.GetAttribute("id", String.Empty);
			if (!String.IsNullOrEmpty(id))
			{
				reference.ReferencedID = id;
				// Setting the ID should resolve ReferencedObject. If it stays null, the ID is
				// cleared and the body is read instead.
				if (reference.ReferencedObject != null)
				{
					return;
				}
				else
				{
					reference.ReferencedID = null;
				}
			}
			if (reader.MoveToFirstChild())
			{
				if (reader.NodeType == XPathNodeType.Element)
				{
					reference.ReferencedObject = DataSerializer.DeserializeObject(
						reader, previous, "ReferencedObject", reference.ReferencedObjectType);
					IOwnedObject ownedReference = reference.ReferencedObject as IOwnedObject;
					if (ownedReference != null)
					{
						ownedReference.Owner = ModelRoots.GetModelRoot(reference.ModelRootType);
					}
				}
				else if (reader.NodeType == XPathNodeType.Text)
				{
					reference.ReferencedObject = ListHelpers.FindByName<INamedObject>(reference.Choices.OfType<INamedObject>(), reader.Value.Trim());
					if (reference.ReferencedObject == null)
					{
						INamedObject newInstance = Activator.CreateInstance(reference.ReferencedObjectType) as INamedObject;
						if (newInstance != null)
						{
							// Uses the trimmed text, as the lookup did.
							newInstance.Name = reader.Value.Trim();
							reference.ReferencedObject = newInstance;
						}
					}
				}
			}
		}

		#endregion
	}
}
