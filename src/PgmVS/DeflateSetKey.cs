/*
 * Stores Value in the string field named Name, found by binary search in the sorted Recs, and
 * marks that field used; an unknown name or a too-long value throws.
 */
namespace Teltavan
{
	using System;

	public partial class DeflateResource
	{
		private void SetKeyValue(string Name, string Value)
		{
			int i = this.Recs.BinarySearch(new WalkClassFields.Record(Name));

			if (i < 0 || Value.Length > StringMaxLengthData)
			{
				throw new InternalException(string.Format(TeltavanRes.IllegalDeflateResourceKey, Name));
			}

			this.Recs[i].Field.SetValue(this.Recs[i].Parent, Value);
			this.Recs[i].Used = true;
		}
	}
}
