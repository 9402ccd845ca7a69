namespace com.torvinex.wolf.commands
{
	using System.ComponentModel;
	using des=raksha;
	using gldr=global::System.Collections.Generic;
	using sr=System.Reflection;

	/// <summary>Defines the structure ReqApproveMembership</summary>
	public class ReqApproveMembership : des::ProtoItem
	{
		/// <summary>Defines the field approved: 2</summary>
		public bool approved;
		/// <summary>Defines the field comment: 1</summary>
		[DefaultValue("")]
		public string comment = string.Empty;
		/// <summary>Add this annotation to specify the original proto name if it needed to be changed: clide</summary>
		public string clide = string.Empty;

		/// <summary>Defines the constructor of ReqApproveMembership</summary>
		public ReqApproveMembership() : base()
		{
		}

		///
		/// <summary>Defines the function which reads the keys during deserialization</summary>
		///
		
		protected override void ReadKey(int _key, des::ProtoInput _input)
		{
			int key=_key;
			
		{

			
			// comment is field 1 and approved is field 2, the reverse of their declaration order.
			switch(key)
			{
				
				case 1:
					this.comment=_input.ReadString();
					break;
				case 2:
					this.approved=_input.ReadBool();
					break;
				case 3:
					this.clide=_input.ReadString();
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
			
			// Only comment is optional. approved is sent even when false and clide even when
			// empty, so a rejection is explicit on the wire.
			if(!string.IsNullOrEmpty(this.comment))
			{
				_output.Write(1, (string)this.comment);
			}
			
			_output.Write(2, (bool)this.approved);
			
			_output.Write(3, (string)this.clide);

		}
		}
	}
}
