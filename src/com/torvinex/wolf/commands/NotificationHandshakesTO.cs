namespace com.torvinex.wolf.commands
{
	using System.ComponentModel;
	using des=raksha;
	using gldr=global::System.Collections.Generic;
	using sr=System.Reflection;

	/// <summary>Defines the structure NotificationHandshakesTO</summary>
	public class NotificationHandshakesTO : des::ProtoItem
	{
		/// <summary>Defines the field lastGlobalChatId: 1</summary>
		[DefaultValue("")]
		public string lastGlobalChatId = string.Empty;
		/// <summary>Defines the field lastFactionGlobalChatId: 2</summary>
		[DefaultValue("")]
		public string lastFactionGlobalChatId = string.Empty;

		/// <summary>Defines the constructor of NotificationHandshakesTO</summary>
		public NotificationHandshakesTO() : base()
		{
		}

		///
		/// <summary>Defines the function which reads the keys during deserialization</summary>
		///
		
		protected override void ReadKey(int _key, des::ProtoInput _input)
		{
			int key=_key;
			
		{

			
			// Fields 1 and 2 are read by number, and any other number is skipped below, so extra
			// fields from a peer do not break parsing.
			switch(key)
			{
				
				case 1:
					this.lastGlobalChatId=_input.ReadString();
					break;
				case 2:
					this.lastFactionGlobalChatId=_input.ReadString();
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
			
			// Both strings are left out when null or empty. A fresh reader then keeps its initial
			// empty string, so null and empty arrive the same way.
			if(!string.IsNullOrEmpty(this.lastGlobalChatId))
			{
				_output.Write(1, (string)this.lastGlobalChatId);
			}
			
			if(!string.IsNullOrEmpty(this.lastFactionGlobalChatId))
			{
				_output.Write(2, (string)this.lastFactionGlobalChatId);
			}

		}
		}
	}
}
