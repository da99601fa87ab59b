/*
 * Fits text into the control's padded area. It widens the inner textBlock in fixed steps until its
 * width-to-height ratio reaches the area's ratio, then gives alignmentGrid that same ratio. The
 * Loaded handler does the first pass and sets _loaded. After that, both size changes and Text
 * changes rerun CalculateSize. MinScale limits how far the width may grow, and the requested
 * TextTrimming is applied only when that limit stops the growth.
 */
using System.Windows;
using System.Windows.Controls;

namespace AlviVik.XAMLUtilities
{
	public partial class ScalingTextBlock
	{
		const int WIDTH_INCREMENT = 10;

		public static readonly DependencyProperty TextProperty = DependencyProperty.Register( "Text", typeof ( string ), typeof ( ScalingTextBlock ) );
		public string Text
		{
			get { return (string)GetValue( TextProperty ); }
			set { SetValue( TextProperty, value ); }
		}

		public static readonly DependencyProperty TextTrimmingProperty = DependencyProperty.Register( "TextTrimming", typeof ( TextTrimming ), typeof ( ScalingTextBlock ) );
		public TextTrimming TextTrimming
		{
			get { return (TextTrimming)GetValue( TextTrimmingProperty ); }
			set { SetValue( TextTrimmingProperty, value ); }
		}

		public static readonly DependencyProperty MinScaleProperty = DependencyProperty.Register( "MinScale", typeof ( float ), typeof ( ScalingTextBlock ) );
		public float MinScale
		{
			get { return (float)GetValue( MinScaleProperty ); }
			set { SetValue( MinScaleProperty, value ); }
		}

		public static readonly DependencyProperty TextAlignmentProperty = DependencyProperty.Register( "TextAlignment", typeof ( TextAlignment ), typeof ( ScalingTextBlock ) );
		public TextAlignment TextAlignment
		{
			get { return (TextAlignment)GetValue( TextAlignmentProperty ); }
			set { SetValue( TextAlignmentProperty, value ); }
		}

		public TextBlock TextBlock
		{
			get { return textBlock; }
		}

		public ScalingTextBlock()
		{
			InitializeComponent();
			Loaded += ScalingTextBlockLoaded;
		}

		/// <summary>
		/// Stays false until a Loaded pass sees a nonzero size, so Text changes made earlier are
		/// not copied to textBlock.
		/// </summary>
		bool _loaded;

		protected override void OnRenderSizeChanged( SizeChangedInfo sizeInfo )
		{
			base.OnRenderSizeChanged( sizeInfo );
			CalculateSize();
		}

		protected override void OnPropertyChanged( DependencyPropertyChangedEventArgs e )
		{
			base.OnPropertyChanged( e );
			if( !_loaded )
				return;
			if( e.Property != TextProperty )
				return;
			if( Text == null )
				return;
			textBlock.Text = Text;
			CalculateSize();
		}

		public void CalculateSize()
		{
			var totalWidth = ( ActualWidth - ( Padding.Left + Padding.Right ) );
			var totalHeight = ( ActualHeight - ( Padding.Top + Padding.Bottom ) );

			// Trimming is cleared first so that the full, untrimmed text height is measured at
			// this width.
			textBlock.TextTrimming = TextTrimming.None;
			textBlock.Width = totalWidth;
			alignmentGrid.Width = textBlock.Width;
			// Forces a synchronous layout pass so that ActualHeight reflects the new width before
			// it is compared.
			textBlock.UpdateLayout();

			var aspect = totalWidth / totalHeight;
			// Widening starts only when the wrapped text is taller than the available height.
			if( totalHeight > 0 && textBlock.ActualHeight > totalHeight )
			{
				textBlock.UpdateLayout(); //this fixes an overflow problem.
				while( true )
				{
					// With totalWidth 200 and MinScale 0.5, the width may reach at most 400. If
					// the next 10-unit step would pass that limit, trimming is restored and the
					// loop stops.
					if( textBlock.Width + WIDTH_INCREMENT > totalWidth / MinScale )
					{
						textBlock.TextTrimming = TextTrimming;
						break;
					}
					textBlock.Width += WIDTH_INCREMENT;
					alignmentGrid.Width = textBlock.Width;
					textBlock.UpdateLayout();
					var aspect2 = textBlock.ActualWidth / textBlock.ActualHeight;
					if( aspect2 >= aspect ) //if these two aspects are the same (e.g. totalheight is blank) or if aspect 2 is larger, we need to break.
						break;
				}
			}

			// Height is derived from the final width and the target ratio; for example, width 300
			// with aspect 2 gives 150.
			alignmentGrid.Height = alignmentGrid.Width / aspect;
		}

		void ScalingTextBlockLoaded(object sender, RoutedEventArgs e)
		{
			// Waits until the control has a real size and runs the setup only once.
			if( ActualWidth == 0 || ActualHeight == 0 || _loaded ) return;

			textBlock.Width = ( ActualWidth - ( Padding.Left + Padding.Right ) );
			if( Text != null )
				textBlock.Text = Text;
			CalculateSize();
			_loaded = true;
		}
	}
}
