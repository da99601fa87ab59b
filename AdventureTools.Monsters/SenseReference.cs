using AlviVik.XAMLUtilities;

namespace AdventureTools.Monsters
{
    public class SenseReference : ObjectReference<Sense>
    {
        public override void Copy(object other)
        {
            // The base copies the reference, and then the range is taken from the other reference.
            base.Copy(other);
            SenseReference otherSense = other as SenseReference;
            Range = otherSense.Range;
        }

        /// <summary>
        /// Range is stored per reference, so each monster can differ from the sense's default.
        /// </summary>
        public static PropertyUpdatePropertyData RangeProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(SenseReference), "Range");

        private int _Range;
        [Serialize]
        public int Range
        {
            get { return RangeProperty.GetPropertyValue(this, ref _Range); }
            set { RangeProperty.UpdatePropertyValue(this, ref _Range, value); }
        }

        #region Constructors
        public SenseReference()
            : base(null)
        {
        }

        public SenseReference(Sense sense)
            : base(sense)
        {
        }

        #endregion
        #region Events

        protected override void OnReferencedObjectChanged(Sense oldvalue)
        {
            base.OnReferencedObjectChanged(oldvalue);
            // A new sense's default replaces the range only when no range is set or the new
            // default is zero. For example, a range of 0 with a default of 60 becomes 60, a range
            // of 30 keeps 30, and a default of 0 resets the range to 0. Clearing the sense keeps
            // the range.
            if (this.ReferencedObject != null && (Range == 0 || this.ReferencedObject.DefaultRange == 0))
                Range = this.ReferencedObject.DefaultRange;
        }
        #endregion
    }
}
