/*
 * A reference to a Speed entry that also owns an adjustable speed number and a details text, both
 * read and written through shared property-update descriptors.
 */
using AlviVik.XAMLUtilities;

namespace AdventureTools.Core
{
	public class CreatureSpeed : ObjectReference<Speed>
	{
		/// <summary>
		/// The descriptor is looked up by the string "Speed", so renaming the property also means
		/// changing this string.
		/// </summary>
		public static PropertyUpdatePropertyData SpeedProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(CreatureSpeed), "Speed");
		SimpleAdjustableNumber _Speed;
		[Serialize]
		[NameObject]
		[OwnedObject]
		[DefinedCalculatedNumber]
		public SimpleAdjustableNumber Speed
		{
			get
			{
				return SpeedProperty.GetPropertyValue(this, ref _Speed);
			}
			set
			{
				SpeedProperty.UpdatePropertyValue(this, ref _Speed, value);
			}
		}

		public static PropertyUpdatePropertyData DetailsProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(CreatureSpeed), "Details");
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
        /// The other speed's number is copied into this instance's existing owned Speed object
        /// instead of replacing it; other must be a CreatureSpeed, or the cast gives null and the
        /// next line throws.
        /// </summary>
        public override void Copy(object other)
        {
            base.Copy(other);
            var otherSpeed = other as CreatureSpeed;
            Speed.Copy(otherSpeed.Speed);
            Details = otherSpeed.Details;
        }

        public CreatureSpeed()
		{
		}

		/// <summary>
		/// The referenced speed is passed to the base reference constructor.
		/// </summary>
		public CreatureSpeed(Speed speed) : base(speed) { }
    }
}
