/*
 * Adjustable number that also carries a serialized Details text.
 */
using System.Runtime.Serialization;
using AlviVik.XAMLUtilities;

namespace AdventureTools.Core
{
	[DataContract(Namespace = "http://schemas.datacontract.org/2004/07/AdventureTools.Monsters")]
	public class DetailedCalculatedNumber : SimpleAdjustableNumber
	{
		private string details;

		[Serialize]
		public string Details { get => details; set => this.UpdatePropertyValue<DetailedCalculatedNumber, string>(nameof(Details), ref details, value); }

		public override void Copy(object other)
		{
			base.Copy(other);

			var otherDCN = other as DetailedCalculatedNumber;

			// Details is copied after the base state.
			Details = otherDCN.Details;
		}
	}
}
