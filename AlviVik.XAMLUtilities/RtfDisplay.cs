/*
 * Renders an RTF string in a FlowDocumentScrollViewer taken from the control template. LoadSource
 * runs both when Rtf changes and when the template is applied. It does nothing until the viewer
 * part and a non-null Rtf both exist, so the two can arrive in either order. Each load replaces
 * the viewer's document with a fresh FlowDocument. A class handler catches Hyperlink clicks inside
 * the control and passes only absolute http, https or mailto URIs to Process.Start.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.TextFormatting;

namespace AlviVik.XAMLUtilities
{
	/// <summary>
	/// Represents a control that displays <see cref="FlowDocumentScrollViewer">rich text</see>.
	/// </summary>
	[TemplatePart(Name = "PART_DocumentViewer", Type = typeof(FlowDocumentScrollViewer))]
	public class RtfDisplay : Control
	{
		/// <summary>
		/// Identifies the <see cref="Rtf"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty RtfProperty = DependencyProperty.Register("Rtf",
			typeof(string), typeof(RtfDisplay), new UIPropertyMetadata(null, RtfChanged));

		private FlowDocumentScrollViewer viewer;

		static RtfDisplay()
		{
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(RtfDisplay), new FrameworkPropertyMetadata(typeof(RtfDisplay)));
			// A class handler is registered once for the type, so Hyperlink clicks in every
			// instance route here without per-instance subscriptions.
			EventManager.RegisterClassHandler(typeof(RtfDisplay), Hyperlink.ClickEvent, new RoutedEventHandler(Hyperlink_Click));
		}

		/// <summary>
		/// Gets or sets the Rtf data displayed in the control.
		/// </summary>
		public string Rtf
		{
			get { return (string)GetValue(RtfProperty); }
			set { SetValue(RtfProperty, value); }
		}

		private static void RtfChanged(Object sender, DependencyPropertyChangedEventArgs e)
		{
			var c = (RtfDisplay)sender;
			c.LoadSource();
		}

		private static void Hyperlink_Click(object sender, RoutedEventArgs e)
		{
			Hyperlink link = e.OriginalSource as Hyperlink;

			if (link != null && link.NavigateUri != null && IsWebLink(link.NavigateUri))
			{
				Process.Start(link.NavigateUri.ToString());
			}
		}

		private static bool IsWebLink(Uri uri)
		{
			// Reading Scheme on a relative Uri throws, so relative URIs are rejected before the
			// scheme is read.
			if (!uri.IsAbsoluteUri) return false;

			string scheme = uri.Scheme;
			return string.Equals(scheme, Uri.UriSchemeHttp, StringComparison.OrdinalIgnoreCase)
				|| string.Equals(scheme, Uri.UriSchemeHttps, StringComparison.OrdinalIgnoreCase)
				|| string.Equals(scheme, Uri.UriSchemeMailto, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>Finds the document viewer in the template and loads the Rtf data into it.</summary>
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			// If the template has no such part, or it is not a FlowDocumentScrollViewer, viewer
			// stays null and LoadSource returns early.
			this.viewer = Template.FindName("PART_DocumentViewer", this) as FlowDocumentScrollViewer;

			LoadSource();
		}

		private void LoadSource()
		{
			if (this.viewer == null) return;
			if (this.Rtf == null) return;

			FlowDocument document = new FlowDocument();

			// TextRange.Load reads from a stream, so the string is encoded to UTF-8 bytes.
			using (Stream stream = new MemoryStream(UTF8Encoding.UTF8.GetBytes(this.Rtf)))
			{
				// A range from the empty document's start to its end makes the loaded content fill
				// the whole document.
				TextRange textRange = new TextRange(document.ContentStart, document.ContentEnd);
				textRange.Load(stream, DataFormats.Rtf);
			}

			this.viewer.Document = document;
		}
	}
}
