namespace AlviVik.XAMLUtilities
{
	/// <summary>
	/// Marks a referenced type whose references are written as the id only.
	/// </summary>
	public interface IDoNotWriteReferenceInformation
	{
	}
}
