namespace AlviVik.XAMLUtilities
{
    /// <summary>
    /// Wraps a state holder (usually a ListViewModel) and keeps its own CurrentState in step with
    /// the wrapped one in both directions.
    /// </summary>
    public class ListViewModelWrapper : BaseHaveState<IHaveState>
    {
        static ListViewModelWrapper()
        {
            ModelProperty.AddPropertyStores(typeof(ListViewModelWrapper), new ListenForPropertyChangedAttribute("CurrentState"));
        }

        public ListViewModelWrapper()
        {
        }

        public ListViewModelWrapper(IHaveState model)
            : base(model)
        {
        }

        protected void Model_CurrentStateChanged()
        {
            CurrentState = Model.CurrentState;
        }

        public override void OnCurrentStateChanged()
        {
            base.OnCurrentStateChanged();
            if (Model != null)
                Model.CurrentState = CurrentState;
        }
    }
}
