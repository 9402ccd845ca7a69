namespace com.torvinex.wolf.commands
{
	using des=raksha;
	using gldr=global::System.Collections.Generic;
	using sr=System.Reflection;

	/// <summary>Defines the structure ReqAlliancePointsEventLeaderboard</summary>
	public class ReqAlliancePointsEventLeaderboard : des::ProtoItem
	{
		/// <summary>Defines the field offset: 1</summary>
		public int offset;
		/// <summary>Defines the field count: 2</summary>
		public int count;
		/// <summary>Defines the field returnMyPosition: 4</summary>
		public bool returnMyPosition;
		/// <summary>Add this annotation to specify the original proto name if it needed to be changed: eventId</summary>
		public string eventId = string.Empty;

		/// <summary>Defines the constructor of ReqAlliancePointsEventLeaderboard</summary>
		public ReqAlliancePointsEventLeaderboard() : base()
		{
		}

		///
		/// <summary>Defines the function which reads the keys during deserialization</summary>
		///
		
		protected override void ReadKey(int _key, des::ProtoInput _input)
		{
			int key=_key;
			
		{

			
			// eventId is field 3 and returnMyPosition is field 4, even though they are declared in
			// the opposite order.
			switch(key)
			{
				
				case 1:
					this.offset=(int)_input.ReadInt();
					break;
				case 2:
					this.count=(int)_input.ReadInt();
					break;
				case 3:
					this.eventId=_input.ReadString();
					break;
				case 4:
					this.returnMyPosition=_input.ReadBool();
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
			
			// All four fields are written unconditionally. An offset of 0, a count of 0, an empty
			// eventId and a false flag are sent explicitly rather than left out.
			_output.Write(1, (int)this.offset);
			
			_output.Write(2, (int)this.count);
			
			_output.Write(3, (string)this.eventId);
			
			_output.Write(4, (bool)this.returnMyPosition);

		}
		}
	}
}
