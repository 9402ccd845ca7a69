namespace com.torvinex.wolf.commands
{
	using des=raksha;
	using gldr=global::System.Collections.Generic;
	using sr=System.Reflection;

	/// <summary>Defines the structure PointsEventRewardRecord</summary>
	public class PointsEventRewardRecord : des::ProtoItem
	{
		/// <summary>Add this annotation to specify the original proto name if it needed to be changed: eventId</summary>
		public string eventId = string.Empty;
		/// <summary>Add this annotation to specify the original proto name if it needed to be changed: rewards</summary>
		public PointsEventRewardCount[] rewards = new PointsEventRewardCount[0];

		/// <summary>Defines the constructor of PointsEventRewardRecord</summary>
		public PointsEventRewardRecord() : base()
		{
		}

		///
		/// <summary>Defines the function which reads the keys during deserialization</summary>
		///
		
		protected override void ReadKey(int _key, des::ProtoInput _input)
		{
			int key=_key;
			
		{

			
			switch(key)
			{
				
				case 1:
					this.eventId=_input.ReadString();
					break;
				case 2:
					// The rewards array read here replaces any earlier one rather than merging
					// entries.
					this.rewards=(PointsEventRewardCount[])_input.ReadObjects(typeof(PointsEventRewardCount));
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
			
			// eventId is always written, with no empty check. rewards is written only when the
			// array is not null; otherwise a fresh reader keeps its initial empty array.
			_output.Write(1, (string)this.eventId);
			
			if(this.rewards != null)
			{
				_output.Write(2, (des::ProtoItem[])this.rewards);
			}

		}
		}
	}
}
