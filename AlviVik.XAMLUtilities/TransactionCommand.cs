/*
 * Declares a flags object for transaction commands and shorthand bases that fix
 * TransactionCommand's type arguments to object; the non-generic base also holds resource keys for
 * save and cancel icons.
 */
namespace AlviVik.XAMLUtilities
{
	using System.Windows;

	public class TransactionParameter
	{
		public bool EndTransaction { get; set; }
		public bool ShowPrompt { get; set; }
		public bool Save { get; set; }
	}

	public abstract class TransactionCommand<TParameterType> : TransactionCommand<TParameterType, object>
		where TParameterType : class
	{
	}

	public abstract class TransactionCommand : TransactionCommand<object, object>
	{
		public static ResourceKey SaveIconKey = new ComponentResourceKey(typeof(TransactionCommand), 0);
		public static ResourceKey CancelIconKey = new ComponentResourceKey(typeof(TransactionCommand), 1);
	}
}
