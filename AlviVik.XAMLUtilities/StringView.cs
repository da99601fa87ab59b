/*
 * Wraps a string for display with text alignment, font weight and font size. Until set, these are
 * TextAlignment.Left (the enum's zero value), FontWeights.Normal and 12.0 device-independent
 * units.
 */
using System.Windows;

namespace AlviVik.XAMLUtilities
{
    public class StringView : ViewModelBase<string>
    {
        #region Constructors

        public StringView()
            : base()
        {
        }

        /// <summary>
        /// The string becomes the view's model; the string overloads of ShowPrompt build their
        /// prompt this way.
        /// </summary>
        public StringView(string model)
            : base(model)
        {
        }
        #endregion

        #region Direct Access Properties

        private TextAlignment alignment;
        public TextAlignment Alignment
        {
            get { return alignment; }
            set { UpdatePropertyValue("Alignment", ref alignment, value); }
        }

        private FontWeight fontWeight = FontWeights.Normal;
        public FontWeight FontWeight
        {
            get { return fontWeight; }
            set { UpdatePropertyValue("FontWeight", ref fontWeight, value); }
        }

        private double fontSize = 12.0;
        public double FontSize
        {
            get { return fontSize; }
            set { UpdatePropertyValue("FontSize", ref fontSize, value); }
        }

        #endregion
    }
}
