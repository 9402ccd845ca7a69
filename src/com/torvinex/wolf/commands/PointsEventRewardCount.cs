namespace com.torvinex.wolf.commands
{
	using System.ComponentModel;
	using des=raksha;
	using gldr=global::System.Collections.Generic;
	using sr=System.Reflection;

	/// <summary>Defines the structure PointsEventRewardCount</summary>
	public class PointsEventRewardCount : des::ProtoItem
	{
		/// <summary>Defines the field count: 2</summary>
		[DefaultValue(0)]
		public int count;
		/// <summary>Add this annotation to specify the original proto name if it needed to be changed: rewardId</summary>
		[DefaultValue("")]
		public string rewardId = string.Empty;

		/// <summary>Defines the constructor of PointsEventRewardCount</summary>
		public PointsEventRewardCount() : base()
		{
		}

		///
		/// <summary>Defines the function which reads the keys during deserialization</summary>
		///
		
		protected override void ReadKey(int _key, des::ProtoInput _input)
		{
			int key=_key;
			
		{

			
			// rewardId is field 1 despite being declared second. Unknown numbers are skipped.
			switch(key)
			{
				
				case 1:
					this.rewardId=_input.ReadString();
					break;
				case 2:
					this.count=(int)_input.ReadInt();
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
			
			if(!string.IsNullOrEmpty(this.rewardId))
			{
				_output.Write(1, (string)this.rewardId);
			}
			
			// A count of zero is not sent, so the reader gets 0 either way. An entry with count 0
			// still carries its rewardId when that is non-empty.
			if(this.count != 0)
			{
				_output.Write(2, (int)this.count);
			}

		}
		}
	}
}
