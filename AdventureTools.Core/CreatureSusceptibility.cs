/*
 * A generic reference to a Keyword-derived entry that owns an amount, named and defined as
 * Resistance, and a details text. Copy brings both across from another susceptibility of the same
 * closed type.
 */
using AlviVik.XAMLUtilities;

namespace AdventureTools.Core
{
	/// <summary>
	/// TObjectType must derive from Keyword and have a parameterless constructor; Keyword is given
	/// to the base reference as its second type argument.
	/// </summary>
	public class CreatureSusceptibility<TObjectType> : ObjectReference<TObjectType, Keyword> where TObjectType : Keyword, new()
	{
		/// <summary>
		/// typeof here names the closed generic type, so each TObjectType gets its own static
		/// descriptor.
		/// </summary>
		public static PropertyUpdatePropertyData AmountProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(CreatureSusceptibility<TObjectType>), "Amount");
		CalculatedNumber _Amount;
		/// <summary>
		/// The attributes give Resistance as the object name and definition name instead of using
		/// the property name Amount.
		/// </summary>
		[Serialize]
		[NameObject("Resistance")]
		[OwnedObject]
		[DefinedCalculatedNumber(DefinitionName = "Resistance")]
		public CalculatedNumber Amount
		{
			get
			{
				return AmountProperty.GetPropertyValue(this, ref _Amount);
			}
			set
			{
				AmountProperty.UpdatePropertyValue(this, ref _Amount, value);
			}
		}

		public static PropertyUpdatePropertyData DetailsProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(CreatureSusceptibility<TObjectType>), "Details");
		string _Details;
		[Serialize]
		public string Details
		{
			get
			{
				return DetailsProperty.GetPropertyValue(this, ref _Details);
			}
			set
			{
				DetailsProperty.UpdatePropertyValue(this, ref _Details, value);
			}
		}

        /// <summary>
        /// The other object must be the same closed generic type; otherwise otherSusceptibility is null
        /// and the next line throws.
        /// </summary>
        public override void Copy(object other)
        {
            base.Copy(other);
            var otherSusceptibility = other as CreatureSusceptibility<TObjectType>;
			// The amount is copied into this instance's existing owned number instead of replacing
			// the reference.
			Amount.Copy(otherSusceptibility.Amount);
			Details = otherSusceptibility.Details;
        }

        public CreatureSusceptibility()
		{
		}

		public CreatureSusceptibility(TObjectType keyword) : base(keyword) { }
    }
}
