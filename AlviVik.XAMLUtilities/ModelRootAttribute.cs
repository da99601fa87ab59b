using System;

namespace AlviVik.XAMLUtilities
{
	/// <summary>
	/// Names the model root, and the list in it (by default the type's name), that holds objects
	/// of this type.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, Inherited = true, AllowMultiple = false)]
	public class ModelRootAttribute : Attribute
	{
		public ModelRootAttribute(Type modelRootType)
		{
			ModelRootType = modelRootType;
		}

		public Type ModelRootType { get; private set; }
		public string ListName { get; set; }
	}
}
