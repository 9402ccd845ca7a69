namespace com.torvinex.wolf.commands
{
	using des=raksha;
	using gldr=global::System.Collections.Generic;
	using sr=System.Reflection;

	/// <summary>Defines the structure ReqAbdicate</summary>
	public class ReqAbdicate : des::ProtoItem
	{
		/// <summary>Add this annotation to specify the original proto name if it needed to be changed: newKingClide</summary>
		public string newKingClide = string.Empty;

		/// <summary>Defines the constructor of ReqAbdicate</summary>
		public ReqAbdicate() : base()
		{
		}

		///
		/// <summary>Defines the function which reads the keys during deserialization</summary>
		///
		
		protected override void ReadKey(int _key, des::ProtoInput _input)
		{
			int key=_key;
			
		{

			
			// Only field 1 is known; any other number is skipped.
			switch(key)
			{
				
				case 1:
					this.newKingClide=_input.ReadString();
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
			
			// newKingClide is written with no condition, so field 1 is emitted even when the
			// string is empty.
			_output.Write(1, (string)this.newKingClide);

		}
		}
	}
}
