namespace AlviVik.XAMLUtilities
{
    /// <summary>
    /// Base of the view model factories; by default anything that already is a view model is left
    /// as it is.
    /// </summary>
    public abstract class ViewModelFactoryBase : NotifyPropertyChangedBase, IViewModelFactory
    {
        public abstract object CreateViewModel(object model, IViewModelOwnershipContext context);

        public virtual bool IsViewModel(object model, IViewModelOwnershipContext context)
        {
            return model is IViewModel;
        }
    }
}
