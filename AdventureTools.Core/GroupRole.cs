/*
 * A reference-data entry for a group role, holding a hit point multiplier, saving throws and
 * action points as integers. Its static IDs are compared against reference IDs in this code:
 * DamageValue checks for Minion, and ExperienceTable falls back to Standard.
 */
using AlviVik.XAMLUtilities;

namespace AdventureTools.Core
{
	[ModelRoot(typeof(CoreData))]
	public class GroupRole : BaseDataObject, IDoNotWriteReferenceInformation
	{
		/// <summary>
		/// These strings are entry IDs that are matched against ObjectReference.ReferencedID and
		/// against experience-table keys.
		/// </summary>
		public static readonly string Standard = "GR1";
		public static readonly string Minion = "GR2";
		public static readonly string Elite = "GR3";
		public static readonly string Solo = "GR4";

        /// <summary>
        /// Each descriptor is found by its property's name string, so a renamed property needs its
        /// string changed as well.
        /// </summary>
        public static PropertyUpdatePropertyData HitPointMultiplierProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(GroupRole), "HitPointMultiplier");
        int _HitPointMultiplier;
        [Serialize]
        public int HitPointMultiplier
        {
            get
            {
                return HitPointMultiplierProperty.GetPropertyValue(this, ref _HitPointMultiplier);
            }
            set
            {
                HitPointMultiplierProperty.UpdatePropertyValue(this, ref _HitPointMultiplier, value);
            }
        }

        public static PropertyUpdatePropertyData SavingThrowsProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(GroupRole), "SavingThrows");
        int _SavingThrows;
        [Serialize]
        public int SavingThrows
        {
            get
            {
                return SavingThrowsProperty.GetPropertyValue(this, ref _SavingThrows);
            }
            set
            {
                SavingThrowsProperty.UpdatePropertyValue(this, ref _SavingThrows, value);
            }
        }

        public static PropertyUpdatePropertyData ActionPointsProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(GroupRole), "ActionPoints");
        int _ActionPoints;
        [Serialize]
        public int ActionPoints
        {
            get
            {
                return ActionPointsProperty.GetPropertyValue(this, ref _ActionPoints);
            }
            set
            {
                ActionPointsProperty.UpdatePropertyValue(this, ref _ActionPoints, value);
            }
        }
    }
}
