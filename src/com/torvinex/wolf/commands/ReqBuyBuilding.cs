namespace com.torvinex.wolf.commands
{
	using des=raksha;
	using gldr=global::System.Collections.Generic;
	using sr=System.Reflection;

	/// <summary>Defines the structure ReqBuyBuilding</summary>
	public class ReqBuyBuilding : des::ProtoItem
	{
		/// <summary>Defines the field buildingId: 1</summary>
		public int buildingId;
		/// <summary>Defines the field x: 2</summary>
		public float x;
		/// <summary>Defines the field y: 3</summary>
		public float y;
		/// <summary>Add this annotation to specify the original proto name if it needed to be changed: targetTemplateId</summary>
		public string targetTemplateId = string.Empty;
		/// <summary>Defines the field startTime: 5</summary>
		public long startTime;
		/// <summary>Add this annotation to specify the original proto name if it needed to be changed: costs</summary>
		public com.torvinex.wolf.config.Resource[] costs = new com.torvinex.wolf.config.Resource[0];

		/// <summary>Defines the constructor of ReqBuyBuilding</summary>
		public ReqBuyBuilding() : base()
		{
		}

		///
		/// <summary>Defines the function which reads the keys during deserialization</summary>
		///
		
		protected override void ReadKey(int _key, des::ProtoInput _input)
		{
			int key=_key;
			
		{

			
			// Field numbers and reader types must stay paired with Write; x and y are floats on
			// both sides. The costs array read here replaces any earlier one.
			switch(key)
			{
				
				case 1:
					this.buildingId=(int)_input.ReadInt();
					break;
				case 2:
					this.x=(float)_input.ReadFloat();
					break;
				case 3:
					this.y=(float)_input.ReadFloat();
					break;
				case 4:
					this.targetTemplateId=_input.ReadString();
					break;
				case 5:
					this.startTime=_input.ReadLong();
					break;
				case 6:
					this.costs=(com.torvinex.wolf.config.Resource[])_input.ReadObjects(typeof(com.torvinex.wolf.config.Resource));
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
			
			// Every scalar is written unconditionally. A zero buildingId, a position of (0, 0), an
			// empty targetTemplateId and a startTime of 0 all appear on the wire. Only costs can
			// be skipped, and only when the array is null.
			_output.Write(1, (int)this.buildingId);
			
			_output.Write(2, (float)this.x);
			
			_output.Write(3, (float)this.y);
			
			_output.Write(4, (string)this.targetTemplateId);
			
			_output.Write(5, (long)this.startTime);
			
			if(this.costs != null)
			{
				_output.Write(6, (des::ProtoItem[])this.costs);
			}

		}
		}
	}
}
