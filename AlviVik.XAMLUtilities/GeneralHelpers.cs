using System;
using System.Reflection;

namespace AlviVik.XAMLUtilities
{
	public static partial class GeneralHelpers
	{
		/// <summary>
		/// The Name of a named object, or of the object a reference points to; null otherwise.
		/// </summary>
		public static string GetName(this object obj)
		{
			INamedObject named = obj as INamedObject;
			if (named != null)
				return named.Name;
			IObjectReference reference = obj as IObjectReference;
			return reference != null ? GetName(reference.ReferencedObject) : null;
		}

		public static string GetDescription(this object obj)
		{
			IDescribedObject described = obj as IDescribedObject;
			if (described != null)
				return described.Description;
			INamedCommand command = obj as INamedCommand;
			return command != null ? command.Description : null;
		}

		/// <summary>
		/// The most derived public instance property of that name, so a property hidden with "new"
		/// is not ambiguous; null when there is none.
		/// </summary>
		public static PropertyInfo FindPublicProperty(this Type type, string propertyName)
		{
			for (; type != null && propertyName != null; type = type.BaseType)
			{
				var property = type.GetProperty(propertyName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
				if (property != null) return property;
			}
			return null;
		}

		public static void SetViewID(object obj, string viewID)
		{
			IViewID view = obj as IViewID;
			if (view != null)
				view.ViewID = viewID;
		}
	}
}
