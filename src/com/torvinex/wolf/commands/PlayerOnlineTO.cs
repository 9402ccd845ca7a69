namespace com.torvinex.wolf.commands
{
	using System.ComponentModel;
	using des=raksha;
	using gldr=global::System.Collections.Generic;
	using sr=System.Reflection;

	/// <summary>Defines the structure PlayerOnlineTO</summary>
	public class PlayerOnlineTO : des::ProtoItem
	{
		/// <summary>Defines the field timestamp: 2</summary>
		[DefaultValue(0L)]
		public long timestamp;
		/// <summary>Add this annotation to specify the original proto name if it needed to be changed: clide</summary>
		[DefaultValue("")]
		public string clide = string.Empty;

		/// <summary>Defines the constructor of PlayerOnlineTO</summary>
		public PlayerOnlineTO() : base()
		{
		}

		///
		/// <summary>Defines the function which reads the keys during deserialization</summary>
		///
		
		protected override void ReadKey(int _key, des::ProtoInput _input)
		{
			int key=_key;
			
		{

			
			// clide is declared after timestamp but is field 1; only these case numbers fix the
			// wire layout.
			switch(key)
			{
				
				case 1:
					this.clide=_input.ReadString();
					break;
				case 2:
					this.timestamp=_input.ReadLong();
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
			
			// An empty or null clide and a zero timestamp are left out and come back as the
			// defaults, empty string and 0.
			if(!string.IsNullOrEmpty(this.clide))
			{
				_output.Write(1, (string)this.clide);
			}
			
			if(this.timestamp != 0)
			{
				_output.Write(2, (long)this.timestamp);
			}

		}
		}
	}
}
