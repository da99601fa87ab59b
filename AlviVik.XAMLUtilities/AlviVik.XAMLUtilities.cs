/*
 * Shared declarations for the XAML utilities: a typed wrapper view-model contract, several option
 * enums and a window placement record.
 */
using System;
using System.Windows;

namespace AlviVik.XAMLUtilities
{
	/// <summary>
	/// Adds a typed, settable Model to the inherited view-model interfaces.
	/// </summary>
	public interface IWrapperViewModel<TModelType> : IWrapperViewModel, IViewModel, IViewID, IViewModelOwnershipContext, IOwnedObject, System.ComponentModel.INotifyPropertyChanged
	{
		TModelType Model { get; set; }
	}
	public enum PropertyStoragePriority
	{
		Initialization	= 0,
		High			= 1,
		Medium			= 2,
		Low				= 3,
	}
	public enum ResizeWindowMode
	{
		None = 0,
		W,
		E,
		N,
		NW,
		NE,
		S,
		SW,
		SE,
	}
	public enum RtfScope
	{
		Normal,
		Group,
		Table,
		TableRow,
		TableCell,
	}
	[Flags]
	public enum SerializationMode
	{
		None			= 0,
		HandleHeader	= 0x1,
		HandleBody		= 0x2,
		Export			= 0x4,
		/// <summary>
		/// ExportAll is 0x7, and File, declared equal to it, is also 0x7.
		/// </summary>
		ExportAll		= HandleHeader | HandleBody | Export,
		Information		= 0x8,
		Clipboard		= 0x10,
		Internal_Input	= 0x20,
		Internal_Output	= 0x40,
		QuickBuild		= 0x80,
		XAMLLogFile		= 0x100,
		XAMLDatastore	= 0x200,
		File			= ExportAll,
		/// <summary>
		/// 0x7 | 0x40 gives 0x47.
		/// </summary>
		FileAndInternal_Output = File | Internal_Output,
		/// <summary>
		/// AllowRead is 0x5 and AllowWrite 0x6; they share only the Export bit.
		/// </summary>
		AllowRead		= HandleHeader | Export,
		AllowWrite		= HandleBody | Export,
	}
	public enum SummaryMode
	{
		Summary,
		DetailedSummary,
		Export,
		Document,
		Smaller,
	};
	public enum TextAttributeType
	{
		Simple,
		Css
	}
	public struct WINDOWPLACEMENT
	{
		public int length;
		public int flags;
		public int showCmd;
		public Point minPosition;
		public Point maxPosition;
		public Rect normalPosition;
	}
}
