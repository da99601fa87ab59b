using System;

namespace AlviVik.XAMLUtilities
{
	/// <summary>
	/// Marks a member for the data serializer. Members are written when their Modes meet the
	/// session mode, in ascending Order.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Method, Inherited = true)]
	public class SerializeAttribute : Attribute
	{
		public SerializeAttribute()
		{
			Modes = SerializationMode.File;
		}

		public SerializationMode Modes { get; set; }

		public int Order { get; set; }

		/// <summary>
		/// When true, ShouldSerialize&lt;Name&gt;() decides whether the member is written.
		/// </summary>
		public bool CallShouldSerialize { get; set; }
	}
}
