/*
 * Creates StringViews for string models and stamps each with the factory's Alignment, which
 * defaults to Left.
 */
using System.Windows;

namespace AlviVik.XAMLUtilities
{
    public class StringViewFactory : ViewModelFactoryBase<string>
    {
        #region Public Properties

        public TextAlignment Alignment { get; set; }
        #endregion

        #region Constructors

        public StringViewFactory()
        {
            Alignment = TextAlignment.Left;
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// Only Alignment is copied; font weight and size keep StringView's defaults.
        /// </summary>
        protected override object CreateViewModel(IViewModelOwnershipContext context, string model)
        {
            return new StringView(model)
            {
                Alignment = Alignment,
            };
        }

        /// <summary>
        /// Recognises a view only if it is a StringView with this factory's Alignment; the context
        /// is ignored.
        /// </summary>
        public override bool IsViewModel(object model, IViewModelOwnershipContext context)
        {
            StringView view = model as StringView;
            if (view == null || view.Alignment != Alignment) return false;
            return true;
        }
        #endregion
    }
}
