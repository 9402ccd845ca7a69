/*
 * Wraps an array of inventory items under key 1. Other keys are skipped on read, and a null array
 * is not written.
 */
using raksha;

namespace com.torvinex.wolf.model
{
	public class InventoryCollectionTO : ProtoItem
	{
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			if (_key != 1)
			{
				_input.Skip();
			}
			else
			{
				items = (InventoryItemTO[])_input.ReadObjects(typeof(InventoryItemTO));
			}
		}

		public InventoryCollectionTO()
		{
		}

		public override void Write(ProtoOutput _output)
		{
			if (this.items != null)
			{
				_output.Write(1u, this.items);
			}
		}

		public InventoryItemTO[] items = new InventoryItemTO[0];
	}
}
