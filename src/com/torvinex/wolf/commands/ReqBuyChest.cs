namespace com.torvinex.wolf.commands
{
	using System.ComponentModel;
	using des=raksha;
	using gldr=global::System.Collections.Generic;
	using sr=System.Reflection;

	/// <summary>Defines the structure ReqBuyChest</summary>
	public class ReqBuyChest : des::ProtoItem
	{
		/// <summary>Defines the field shopChestId: 1</summary>
		[DefaultValue("")]
		public string shopChestId = string.Empty;
		/// <summary>Add this annotation to specify the original proto name if it needed to be changed: costs</summary>
		public com.torvinex.wolf.config.Resource[] costs = new com.torvinex.wolf.config.Resource[0];
		/// <summary>Defines the field buyAtTime: 3</summary>
		[DefaultValue(0L)]
		public long buyAtTime;
		/// <summary>Add this annotation to specify the original proto name if it needed to be changed: itemId</summary>
		[DefaultValue("")]
		public string itemId = string.Empty;

		/// <summary>Defines the constructor of ReqBuyChest</summary>
		public ReqBuyChest() : base()
		{
		}

		///
		/// <summary>Defines the function which reads the keys during deserialization</summary>
		///
		
		protected override void ReadKey(int _key, des::ProtoInput _input)
		{
			int key=_key;
			
		{

			
			// The costs array read here replaces the previous value as a whole.
			switch(key)
			{
				
				case 1:
					this.shopChestId=_input.ReadString();
					break;
				case 2:
					this.costs=(com.torvinex.wolf.config.Resource[])_input.ReadObjects(typeof(com.torvinex.wolf.config.Resource));
					break;
				case 3:
					this.buyAtTime=_input.ReadLong();
					break;
				case 4:
					this.itemId=_input.ReadString();
					break;

				default:
					
					_input.Skip();
					break;
			}
		}
		
			 }

		///
		/// <summary>Defines the function which writes the structure</summary>
		///
		
		public override void Write(des::ProtoOutput _output)
		{
		{ 
			
			// Every field here is optional. Empty ids, a null costs array and a buyAtTime of 0 are
			// left out, and the reader fills them with its defaults. As a result, a buy time of 0
			// cannot be told from a missing one.
			if(!string.IsNullOrEmpty(this.shopChestId))
			{
				_output.Write(1, (string)this.shopChestId);
			}
			
			if(this.costs != null)
			{
				_output.Write(2, (des::ProtoItem[])this.costs);
			}
			
			if(this.buyAtTime != 0)
			{
				_output.Write(3, (long)this.buyAtTime);
			}
			
			if(!string.IsNullOrEmpty(this.itemId))
			{
				_output.Write(4, (string)this.itemId);
			}

		}
		}
	}
}
