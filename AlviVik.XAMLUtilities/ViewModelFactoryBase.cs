/*
 * Lets a factory handle one model type. The sealed override passes matching models to the typed
 * overload and returns null otherwise, including for a null model, since the is test fails on
 * null.
 */
namespace AlviVik.XAMLUtilities
{
    public abstract class ViewModelFactoryBase<TModelType> : ViewModelFactoryBase
    {
        #region Public Methods

        public sealed override object CreateViewModel(object model, IViewModelOwnershipContext context)
        {
            if (model is TModelType)
                return CreateViewModel(context, (TModelType)model);
            else return null;
        }
        #endregion

        #region Protected Methods

        protected abstract object CreateViewModel(IViewModelOwnershipContext context, TModelType model);

        #endregion
    }
}
