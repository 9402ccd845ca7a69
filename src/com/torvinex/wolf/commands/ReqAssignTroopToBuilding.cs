namespace com.torvinex.wolf.commands
{
	using System.ComponentModel;
	using des=raksha;
	using gldr=global::System.Collections.Generic;
	using sr=System.Reflection;

	/// <summary>Defines the structure ReqAssignTroopToBuilding</summary>
	public class ReqAssignTroopToBuilding : des::ProtoItem
	{
		/// <summary>Defines the field buildingId: 1</summary>
		public int buildingId;
		/// <summary>Defines the field troopId: 2</summary>
		[DefaultValue("")]
		public string troopId = string.Empty;

		/// <summary>Defines the constructor of ReqAssignTroopToBuilding</summary>
		public ReqAssignTroopToBuilding() : base()
		{
		}

		///
		/// <summary>Defines the function which reads the keys during deserialization</summary>
		///
		
		protected override void ReadKey(int _key, des::ProtoInput _input)
		{
			int key=_key;
			
		{

			
			// Field 1 is an int and field 2 a string, and the reader types must match Write. Other
			// numbers are skipped.
			switch(key)
			{
				
				case 1:
					this.buildingId=(int)_input.ReadInt();
					break;
				case 2:
					this.troopId=_input.ReadString();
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
			
			// buildingId is sent even when zero, so the receiver always gets field 1. troopId is
			// dropped when null or empty.
			_output.Write(1, (int)this.buildingId);
			
			if(!string.IsNullOrEmpty(this.troopId))
			{
				_output.Write(2, (string)this.troopId);
			}

		}
		}
	}
}
