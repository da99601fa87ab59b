namespace AlviVik.XAMLUtilities
{
	/// <summary>
	/// The settings of one serialization session: where the data comes from or goes to, and which
	/// members take part.
	/// </summary>
	public class DataSerializerContext
	{
		public ModelRoot ModelRoot { get; set; }

		public ListLoader ListLoader { get; set; }

		public string StreamName { get; set; }

		public bool UseOfficial { get; set; }

		public SerializationMode Mode { get; set; }

		public bool UseText { get; set; }

		/// <summary>
		/// The top-level object whose body is being read.
		/// </summary>
		public IIndexable CurrentIndexable { get; set; }

		public bool IsModeActive(SerializationMode mode)
		{
			return (Mode & mode) != 0;
		}

		public DataSerializerContext Clone()
		{
			return (DataSerializerContext)MemberwiseClone();
		}
	}
}
